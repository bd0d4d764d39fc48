// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// straight line entities (Line, infinite lines), computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using devDept.Geometry;

    /// <summary>A straight segment; its parameter runs from 0 to its length.</summary>
    [Serializable]
    public class Line : CurveEntity
    {
        public Line(Point3D start, Point3D end) { StartPoint = start; EndPoint = end; }
        public Line(double x1, double y1, double x2, double y2) : this(new Point3D(x1, y1, 0), new Point3D(x2, y2, 0)) { }
        public Line(double x1, double y1, double z1, double x2, double y2, double z2) : this(new Point3D(x1, y1, z1), new Point3D(x2, y2, z2)) { }
        public Line(Plane plane, Point2D start, Point2D end) : this(G.On(plane, start.X, start.Y), G.On(plane, end.X, end.Y)) { }
        public Line(Segment2D segment) : this(new Point3D(segment.P0.X, segment.P0.Y, 0), new Point3D(segment.P1.X, segment.P1.Y, 0)) { }
        public Line(Segment3D segment) : this(G.Copy(segment.P0), G.Copy(segment.P1)) { }
        public Line(Plane plane, double x1, double y1, double x2, double y2) : this(G.On(plane, x1, y1), G.On(plane, x2, y2)) { }

        public new Point3D StartPoint { get; set; }
        public new Point3D EndPoint { get; set; }

        public override Interval Domain => new Interval(0, Length());
        public override double Length() => G.Dist(StartPoint, EndPoint);
        public override Point3D PointAt(double t) { double l = Length(); return G.Lerp(StartPoint, EndPoint, l == 0 ? 0 : t / l); }
        public override Vector3D TangentAt(double t) => Tangent;
        public override Point3D[] Tessellate() => new[] { G.Copy(StartPoint), G.Copy(EndPoint) };
        public override Point3D[] Vertices
        {
            get => Tessellate();
            set { if (value != null && value.Length > 1) { StartPoint = value[0]; EndPoint = value[value.Length - 1]; } }
        }
        public override bool IsClosed => false;

        /// <summary>Unit direction from start to end.</summary>
        public Vector3D Tangent => G.Unit(G.Sub(EndPoint, StartPoint));
        /// <summary>Vector from start to end.</summary>
        public Vector3D Direction => G.Sub(EndPoint, StartPoint);
        public Point3D MidPoint => G.Lerp(StartPoint, EndPoint, 0.5);

        public override bool Project(Point3D point, out double t)
        {
            var d = Direction; double l = Length();
            t = l == 0 ? 0 : G.Dot(G.Sub(point, StartPoint), d) / l;
            return t >= 0 && t <= l;
        }

        protected override ICurve SubCurve(double a, double b) { var l = new Line(PointAt(a), PointAt(b)); l.CopyAttributes(this); return l; }

        public override ICurve Offset(double amount, Vector3D planeNormal)
        {
            var side = G.Unit(G.Cross(Tangent, planeNormal));
            var l = new Line(G.Add(StartPoint, side, amount), G.Add(EndPoint, side, amount)); l.CopyAttributes(this); return l;
        }

        public override Curve GetNurbsForm() => Curve.Polyline(Tessellate());

        public override void TransformBy(Transformation xform) { StartPoint = G.Tr(xform, StartPoint); EndPoint = G.Tr(xform, EndPoint); }
        public override void Reverse() { var p = StartPoint; StartPoint = EndPoint; EndPoint = p; }
        protected override void CopyGeometryFrom(Entity source) { StartPoint = G.Copy(StartPoint); EndPoint = G.Copy(EndPoint); }
    }

    /// <summary>A line without ends through a point along a direction.</summary>
    [Serializable]
    public class InfiniteLine : Line
    {
        public InfiniteLine(Point3D basePoint, Vector3D direction) : base(basePoint, G.Add(basePoint, G.Unit(direction))) { }
        public InfiniteLine(Point3D p0, Point3D p1) : base(p0, p1) { }
        public Point3D BasePoint => StartPoint;
    }

    /// <summary>A construction line (infinite in both directions).</summary>
    [Serializable]
    public class Xline : InfiniteLine
    {
        public Xline(Point3D basePoint, Vector3D direction) : base(basePoint, direction) { }
        public Xline(Point3D p0, Point3D p1) : base(p0, p1) { }
    }
}
