// Stand-in for the Eyeshot CAD library's screen labels (devDept.Eyeshot.Labels), which no
// registry serves: labels anchored at model points. They keep their data; nothing is drawn.

namespace devDept.Eyeshot.Labels
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using devDept.Geometry;

    /// <summary>A label shown at a model point.</summary>
    public abstract class Label
    {
        protected Label(Point3D anchorPoint) { AnchorPoint = anchorPoint; }
        public Point3D AnchorPoint { get; set; }
        public bool Visible { get; set; } = true;
        public object LabelData { get; set; }
        public string LayerName { get; set; }
    }

    /// <summary>A label made of a text only.</summary>
    public class TextOnly : Label
    {
        public TextOnly(Point3D anchorPoint, string text, Font font, Color color, ContentAlignment alignment = ContentAlignment.MiddleCenter) : base(anchorPoint)
        { Text = text; Font = font; Color = color; Alignment = alignment; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color Color { get; set; }
        public Color FillColor { get; set; } = Color.Transparent;
        public ContentAlignment Alignment { get; set; }
    }

    /// <summary>The labels of a view.</summary>
    public class LabelList : List<Label>
    {
    }
}
