// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// texts (single and multi-line, block attributes) placed on a plane. No font is rendered: the
// text's box is estimated from its height, width factor and number of characters.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class Text : Entity
    {
        public enum alignmentType
        {
            TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight,
            BaselineLeft, BaselineCenter, BaselineRight, BottomLeft, BottomCenter, BottomRight
        }

        private Plane plane;

        public Text(Plane plane, Point3D insertionPoint, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
        {
            this.plane = new Plane(G.Copy(insertionPoint), plane.AxisX, plane.AxisY);
            TextString = textString; Height = height; Alignment = alignment;
        }
        public Text(Plane plane, Point3D insertionPoint, string textString, double height, alignmentType alignment, string styleName)
            : this(plane, insertionPoint, textString, height, alignment) { StyleName = styleName; }
        public Text(Plane plane, Point2D insertionPoint, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(plane, G.On(plane, insertionPoint.X, insertionPoint.Y), textString, height, alignment) { }
        public Text(Plane plane, Point2D insertionPoint, string textString, double height, alignmentType alignment, string styleName)
            : this(plane, G.On(plane, insertionPoint.X, insertionPoint.Y), textString, height, alignment) { StyleName = styleName; }
        public Text(Point3D insertionPoint, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(Plane.XY, insertionPoint, textString, height, alignment) { }
        public Text(double x, double y, double z, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(Plane.XY, new Point3D(x, y, z), textString, height, alignment) { }
        public Text(double x, double y, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(Plane.XY, new Point3D(x, y, 0), textString, height, alignment) { }

        public string TextString { get; set; }
        public double Height { get; set; }
        /// <summary>Width factor; -1 means the text style's.</summary>
        public double WidthFactor { get; set; } = -1;
        public string StyleName { get; set; }
        public alignmentType Alignment { get; set; }
        public bool Backward { get; set; }
        public bool UpsideDown { get; set; }
        public bool Simplify { get; set; }
        public Plane Plane { get => plane; set => plane = value; }
        public Point3D InsertionPoint { get => plane.Origin; set => plane = new Plane(G.Copy(value), plane.AxisX, plane.AxisY); }

        /// <summary>Estimated box width: characters × height × 0.6 × width factor.</summary>
        protected virtual double BoxWidth => (TextString ?? string.Empty).Split('\n').Max(l => l.Length) * Height * 0.6 * (WidthFactor > 0 ? WidthFactor : 1);
        protected virtual double BoxHeight => Height;

        /// <summary>Corners of the estimated box, placed by the alignment.</summary>
        public override Point3D[] Vertices
        {
            get
            {
                double w = BoxWidth, h = BoxHeight; var n = Alignment.ToString();
                double x0 = n.EndsWith("Left") ? 0 : n.EndsWith("Right") ? -w : -w / 2;
                double y0 = n.StartsWith("Top") ? -h : n.StartsWith("Middle") ? -h / 2 : 0;
                return new[] { G.On(plane, x0, y0), G.On(plane, x0 + w, y0), G.On(plane, x0 + w, y0 + h), G.On(plane, x0, y0 + h) };
            }
            set { }
        }

        /// <summary>The text's outline as curves (its estimated box; no glyphs are drawn).</summary>
        public ICurve[] ConvertToCurves(object environment)
        {
            var v = Vertices; var lp = new LinearPath(v.Concat(new[] { G.Copy(v[0]) })); lp.CopyAttributes(this);
            return new ICurve[] { lp };
        }

        public override void TransformBy(Transformation xform) { Height *= G.Len(G.TrV(xform, plane.AxisY)); plane = G.TrPlane(xform, plane); }
        protected override void CopyGeometryFrom(Entity source) => plane = (Plane)plane.Clone();
    }

    [Serializable]
    public class MultilineText : Text
    {
        public MultilineText(Plane plane, Point3D insertionPoint, string textString, double width, double height, double lineSpaceDistance, alignmentType alignment = alignmentType.TopLeft)
            : base(plane, insertionPoint, textString, height, alignment) { RectWidth = width; LineSpaceDistance = lineSpaceDistance; }
        public MultilineText(Point3D insertionPoint, string textString, double width, double height, double lineSpaceDistance, alignmentType alignment = alignmentType.TopLeft)
            : this(Plane.XY, insertionPoint, textString, width, height, lineSpaceDistance, alignment) { }

        public double LineSpaceDistance { get; set; }
        public double RectWidth { get; set; }
        public double RectHeight { get; set; }
        public double Width { get => RectWidth; set => RectWidth = value; }
        public bool Wrap { get; set; }
        public double[] WidthFactors { get; set; }

        protected override double BoxWidth => RectWidth > 0 ? RectWidth : base.BoxWidth;
        protected override double BoxHeight => RectHeight > 0 ? RectHeight : Height + Math.Max(0, (TextString ?? string.Empty).Split('\n').Length - 1) * LineSpaceDistance;
    }

    /// <summary>An attribute definition of a block.</summary>
    [Serializable]
    public class Attribute : Text
    {
        public Attribute(Plane plane, Point3D insertionPoint, string tag, string value, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : base(plane, insertionPoint, value, height, alignment) { Tag = tag; }
        public Attribute(Point3D insertionPoint, string tag, string value, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(Plane.XY, insertionPoint, tag, value, height, alignment) { }

        public string Tag { get; set; }
        public string Value { get => TextString; set => TextString = value; }
        public string Prompt { get; set; }
        public bool Invisible { get; set; }
        public bool Constant { get; set; }
        public bool Verify { get; set; }
        public bool Preset { get; set; }
    }

    /// <summary>The value of an attribute on a block reference.</summary>
    [Serializable]
    public class AttributeReference : Text
    {
        public AttributeReference(Plane plane, Point3D insertionPoint, string value, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : base(plane, insertionPoint, value, height, alignment) { }
        public AttributeReference(string value) : this(Plane.XY, new Point3D(0, 0, 0), value, 1) { }

        public string Value { get => TextString; set => TextString = value; }
        public bool Invisible { get; set; }
    }

    /// <summary>How attribute references of a block are shown.</summary>
    public enum attributeReferenceVisibilityType { Normal, ShowAll, HideAll }

    /// <summary>Arrowhead shapes of dimensions and leaders.</summary>
    public enum arrowheadType { None, ArrowFilled, ArrowOpen, ArrowClosed, ArrowTriangle, Dot, Tick, Box }
}
