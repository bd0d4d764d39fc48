// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// dimensions, leaders and tables as the drawing translators read and write them. They hold
// their defining points and measure what they dimension; nothing is drawn.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public abstract class Dimension : Text
    {
        protected Dimension(Plane plane, Point3D dimLinePosition, double textHeight) : base(plane, dimLinePosition, string.Empty, textHeight, alignmentType.MiddleCenter)
        { DimLinePosition = G.Copy(dimLinePosition); }

        public string TextPrefix { get; set; } = string.Empty;
        public string TextSuffix { get; set; } = string.Empty;
        public string TextOverride { get; set; }
        public int Precision { get; set; } = 2;
        public double ExtLineOffset { get; set; }
        public double ExtLineExt { get; set; }
        public double ArrowheadSize { get; set; } = 1;
        public arrowheadType LeftArrowhead { get; set; } = arrowheadType.ArrowFilled;
        public arrowheadType RightArrowhead { get; set; } = arrowheadType.ArrowFilled;
        public Point3D DimLinePosition { get; set; }
        /// <summary>The measured value.</summary>
        public abstract double Value { get; }

        public override Point3D[] Vertices { get => DefiningPoints().ToArray(); set { } }
        protected abstract IEnumerable<Point3D> DefiningPoints();

        public override void TransformBy(Transformation xform) { base.TransformBy(xform); DimLinePosition = G.Tr(xform, DimLinePosition); TransformPoints(xform); }
        protected abstract void TransformPoints(Transformation xform);
    }

    [Serializable]
    public class LinearDim : Dimension
    {
        public LinearDim(Plane plane, Point3D extLine1, Point3D extLine2, Point3D dimLinePosition, double textHeight) : base(plane, dimLinePosition, textHeight)
        { ExtLine1 = G.Copy(extLine1); ExtLine2 = G.Copy(extLine2); }

        public Point3D ExtLine1 { get; set; }
        public Point3D ExtLine2 { get; set; }
        public bool ShowExtLine1 { get; set; } = true;
        public bool ShowExtLine2 { get; set; } = true;
        /// <summary>Distance of the extension points measured along the plane's X axis.</summary>
        public override double Value => Math.Abs(G.Dot(G.Sub(ExtLine2, ExtLine1), Plane.AxisX));
        protected override IEnumerable<Point3D> DefiningPoints() => new[] { ExtLine1, ExtLine2, DimLinePosition };
        protected override void TransformPoints(Transformation xform) { ExtLine1 = G.Tr(xform, ExtLine1); ExtLine2 = G.Tr(xform, ExtLine2); }
    }

    [Serializable]
    public class AlignedDim : LinearDim
    {
        public AlignedDim(Plane plane, Point3D extLine1, Point3D extLine2, Point3D dimLinePosition, double textHeight) : base(plane, extLine1, extLine2, dimLinePosition, textHeight) { }
        public override double Value => G.Dist(ExtLine1, ExtLine2);
    }

    [Serializable]
    public class AngularDim : Dimension
    {
        public AngularDim(Plane plane, Point3D extLine1, Point3D extLine2, double radius, double startAngle, double endAngle, double textHeight)
            : base(plane, plane.Origin, textHeight)
        { ExtLine1 = G.Copy(extLine1); ExtLine2 = G.Copy(extLine2); Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }

        public Point3D ExtLine1 { get; set; }
        public Point3D ExtLine2 { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public override double Value => Math.Abs(EndAngle - StartAngle);
        protected override IEnumerable<Point3D> DefiningPoints() => new[] { Plane.Origin, ExtLine1, ExtLine2, DimLinePosition, G.On(Plane, Radius * Math.Cos((StartAngle + EndAngle) / 2), Radius * Math.Sin((StartAngle + EndAngle) / 2)) };
        protected override void TransformPoints(Transformation xform) { ExtLine1 = G.Tr(xform, ExtLine1); ExtLine2 = G.Tr(xform, ExtLine2); }
    }

    [Serializable]
    public class RadialDim : Dimension
    {
        public RadialDim(Circle circle, Point3D dimLinePosition, double textHeight) : base(circle.Plane, dimLinePosition, textHeight) { Distance = circle.Radius; }

        /// <summary>The dimensioned radius.</summary>
        public double Distance { get; set; }
        public double CenterMarkSize { get; set; }
        public arrowheadType Arrowhead { get; set; } = arrowheadType.ArrowFilled;
        public override double Value => Distance;
        protected override IEnumerable<Point3D> DefiningPoints() => new[] { Plane.Origin, DimLinePosition };
        protected override void TransformPoints(Transformation xform) => Distance *= G.Scale(xform, Plane);
    }

    [Serializable]
    public class DiametricDim : RadialDim
    {
        public DiametricDim(Circle circle, Point3D dimLinePosition, double textHeight) : base(circle, dimLinePosition, textHeight) { Distance = circle.Diameter; }
    }

    [Serializable]
    public class OrdinateDim : Dimension
    {
        public OrdinateDim(Plane plane, Point3D definingPoint, Point3D leaderEndPoint, bool isVertical, double textHeight) : base(plane, leaderEndPoint, textHeight)
        { Origin = G.Copy(plane.Origin); DefiningPoint = G.Copy(definingPoint); LeaderEndPoint = G.Copy(leaderEndPoint); IsVertical = isVertical; }

        public Point3D Origin { get; set; }
        public Point3D DefiningPoint { get; set; }
        public Point3D LeaderEndPoint { get; set; }
        public bool IsVertical { get; set; }
        public override double Value { get { var d = G.Sub(DefiningPoint, Origin); return Math.Abs(G.Dot(d, IsVertical ? Plane.AxisY : Plane.AxisX)); } }
        protected override IEnumerable<Point3D> DefiningPoints() => new[] { Origin, DefiningPoint, LeaderEndPoint };
        protected override void TransformPoints(Transformation xform) { Origin = G.Tr(xform, Origin); DefiningPoint = G.Tr(xform, DefiningPoint); LeaderEndPoint = G.Tr(xform, LeaderEndPoint); }
    }

    /// <summary>A leader: a polyline ending in an arrowhead.</summary>
    [Serializable]
    public class Leader : Entity
    {
        public Leader(Plane plane, IList<Point3D> vertices) { Plane = plane; Vertices = vertices.ToArray(); }
        public Plane Plane { get; set; }
        public arrowheadType Arrowhead { get; set; } = arrowheadType.ArrowFilled;
        public double ArrowheadSize { get; set; } = 1;
        public double Scale { get; set; } = 1;
        public override void TransformBy(Transformation xform) { base.TransformBy(xform); Plane = G.TrPlane(xform, Plane); }
    }

    /// <summary>A table of text cells.</summary>
    [Serializable]
    public class Table : Entity
    {
        public enum flowDirection { Down, Up }

        private readonly string[,] texts;
        private readonly Dictionary<(int, int), (int, int, int, int)> merged = new Dictionary<(int, int), (int, int, int, int)>();

        public Table(Plane plane, int rows, int columns, double rowHeight, double columnWidth)
        {
            Plane = plane; texts = new string[rows, columns];
            RowsHeights = Enumerable.Repeat(rowHeight, rows).ToArray();
            ColumnsWidths = Enumerable.Repeat(columnWidth, columns).ToArray();
        }

        public Plane Plane { get; set; }
        public int RowsNum => RowsHeights.Length;
        public int ColumnsNum => ColumnsWidths.Length;
        public double[] RowsHeights { get; set; }
        public double[] ColumnsWidths { get; set; }
        public double HorzCellMargin { get; set; }
        public double VertCellMargin { get; set; }
        public flowDirection Direction { get; set; }
        public double TextHeight { get; set; } = 1;
        public string StyleName { get; set; }
        public Text.alignmentType Alignment { get; set; } = Text.alignmentType.MiddleCenter;

        public void SetTextString(int row, int column, string text) => texts[row, column] = text;
        public string GetTextString(int row, int column) => texts[row, column];
        public double GetTextHeight(int row, int column) => TextHeight;
        public string GetStyleName(int row, int column) => StyleName;
        public Text.alignmentType GetAlignment(int row, int column) => Alignment;

        public void Merge(int minRow, int maxRow, int minCol, int maxCol)
        {
            for (int r = minRow; r <= maxRow; r++) for (int c = minCol; c <= maxCol; c++) merged[(r, c)] = (minRow, maxRow, minCol, maxCol);
        }
        public bool IsMerged(int row, int column) => merged.ContainsKey((row, column));
        public void MergeRange(int row, int column, out int minRow, out int maxRow, out int minCol, out int maxCol)
        {
            if (!merged.TryGetValue((row, column), out var m)) m = (row, row, column, column);
            (minRow, maxRow, minCol, maxCol) = m;
        }

        public override Point3D[] Vertices
        {
            get { double w = ColumnsWidths.Sum(), h = RowsHeights.Sum(), s = Direction == flowDirection.Down ? -1 : 1; return new[] { Plane.Origin, G.On(Plane, w, 0), G.On(Plane, w, s * h), G.On(Plane, 0, s * h) }; }
            set { }
        }
        public override void TransformBy(Transformation xform) => Plane = G.TrPlane(xform, Plane);
    }
}
