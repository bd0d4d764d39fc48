// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// ellipses and elliptical arcs in a plane, parametrised by the eccentric angle, computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using devDept.Geometry;

    [Serializable]
    public class Ellipse : CurveEntity
    {
        private Plane plane;

        public Ellipse(Plane plane, Point3D center, double radiusX, double radiusY) { this.plane = new Plane(G.Copy(center), plane.AxisX, plane.AxisY); RadiusX = radiusX; RadiusY = radiusY; }
        public Ellipse(Plane plane, Point2D center, double radiusX, double radiusY) : this(plane, G.On(plane, center.X, center.Y), radiusX, radiusY) { }

        public Plane Plane { get => plane; set => plane = value; }
        public Point3D Center => plane.Origin;
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }

        public override Interval Domain => new Interval(0, 2 * Math.PI);
        public override Point3D PointAt(double t) => G.On(plane, RadiusX * Math.Cos(t), RadiusY * Math.Sin(t));
        protected override int Pieces => 2 * G.Slices(Domain.Length);
        public override bool IsClosed => true;

        public override void TransformBy(Transformation xform)
        {
            RadiusX *= G.Len(G.TrV(xform, plane.AxisX));
            RadiusY *= G.Len(G.TrV(xform, plane.AxisY));
            plane = G.TrPlane(xform, plane);
        }

        public override void Reverse() => plane = new Plane(plane.Origin, plane.AxisX, G.Mul(plane.AxisY, -1));
        protected override void CopyGeometryFrom(Entity source) => plane = new Plane(G.Copy(plane.Origin), plane.AxisX, plane.AxisY);

        /// <summary>The surfaces swept by moving the curve along a vector.</summary>
        public Surface[] ExtrudeAsSurface(Vector3D amount) => new[] { Surface.Extrude(this, amount) };
    }

    [Serializable]
    public class EllipticalArc : Ellipse
    {
        private double start, end;

        public EllipticalArc(Plane plane, Point3D center, double radiusX, double radiusY, double startAngle, double endAngle) : base(plane, center, radiusX, radiusY) { start = startAngle; end = endAngle; }
        public EllipticalArc(Plane plane, Point2D center, double radiusX, double radiusY, double startAngle, double endAngle) : this(plane, G.On(plane, center.X, center.Y), radiusX, radiusY, startAngle, endAngle) { }

        public override Interval Domain => new Interval(start, end);
        public override bool IsClosed => Math.Abs(end - start) >= 2 * Math.PI - 1e-12;
        public double AngleInRadians => end - start;
        public double AngleInDegrees => (end - start) * 180 / Math.PI;
        public bool IsCircle => Math.Abs(RadiusX - RadiusY) <= 1e-9 * Math.Max(RadiusX, RadiusY);

        public override void Reverse() { base.Reverse(); double s = -end, e = -start; start = s; end = e; }

        /// <summary>Turns polar angles of the end points into eccentric-angle parameters of the ellipse.</summary>
        public static void GetIntervalOfAngles(double radiusX, double radiusY, double startAngle, double endAngle, out double start, out double end)
        {
            start = Math.Atan2(Math.Sin(startAngle) / radiusY, Math.Cos(startAngle) / radiusX);
            end = Math.Atan2(Math.Sin(endAngle) / radiusY, Math.Cos(endAngle) / radiusX);
            while (end < start) end += 2 * Math.PI;
        }
    }
}
