// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// circles and circular arcs in a plane, parametrised by angle (radians), computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using devDept.Geometry;

    /// <summary>A full circle; its plane's origin is the centre.</summary>
    [Serializable]
    public class Circle : CurveEntity
    {
        private Plane plane;

        public Circle(Plane plane, double radius) : this(plane, plane.Origin, radius) { }
        public Circle(Plane plane, Point3D center, double radius) { this.plane = new Plane(G.Copy(center), plane.AxisX, plane.AxisY); Radius = radius; }
        public Circle(Plane plane, Point2D center, double radius) : this(plane, G.On(plane, center.X, center.Y), radius) { }
        public Circle(Point3D center, double radius) : this(Plane.XY, center, radius) { }
        public Circle(double x, double y, double z, double radius) : this(Plane.XY, new Point3D(x, y, z), radius) { }

        public Plane Plane { get => plane; set => plane = value; }
        public Point3D Center { get => plane.Origin; set => plane = new Plane(G.Copy(value), plane.AxisX, plane.AxisY); }
        public double Radius { get; set; }
        public double Diameter => 2 * Radius;

        public override Interval Domain => new Interval(0, 2 * Math.PI);
        public override Point3D PointAt(double t) => G.On(plane, Radius * Math.Cos(t), Radius * Math.Sin(t));
        public override Vector3D TangentAt(double t) => G.Unit(G.Sub(G.On(plane, -Math.Sin(t), Math.Cos(t)), plane.Origin));
        public override double Length() => Radius * Domain.Length;
        protected override int Pieces => G.Slices(Domain.Length);
        public override bool IsClosed => true;
        public double Area => Math.PI * Radius * Radius;

        public override bool Project(Point3D point, out double t)
        {
            G.Local(plane, point, out var u, out var v, out _);
            t = Math.Atan2(v, u);
            var d = Domain;
            while (t < d.Low) t += 2 * Math.PI;
            while (t > d.Low + 2 * Math.PI) t -= 2 * Math.PI;
            if (!d.Includes(t))
            {
                // outside an arc: keep the nearer end
                double t2 = t - 2 * Math.PI;
                t = Math.Abs(t - d.High) < Math.Abs(t2 - d.Low) ? d.High : d.Low;
                return false;
            }
            return true;
        }

        public override ICurve Offset(double amount, Vector3D planeNormal)
        {
            var c = (Circle)Clone(); c.Radius = Radius + (G.Dot(planeNormal, plane.AxisZ) >= 0 ? amount : -amount); return c;
        }

        protected override ICurve SubCurve(double a, double b) { var r = new Arc(plane, plane.Origin, Radius, a, b); r.CopyAttributes(this); return r; }

        public override void TransformBy(Transformation xform)
        {
            Radius *= G.Scale(xform, plane);
            plane = G.TrPlane(xform, plane);
        }

        public override void Reverse() => plane = new Plane(plane.Origin, plane.AxisX, G.Mul(plane.AxisY, -1));
        protected override void CopyGeometryFrom(Entity source) => plane = new Plane(G.Copy(plane.Origin), plane.AxisX, plane.AxisY);
    }

    /// <summary>A circular arc from StartAngle to EndAngle (radians, counter-clockwise in its plane).</summary>
    [Serializable]
    public class Arc : Circle
    {
        private double start, end;

        public Arc(Plane plane, Point3D center, double radius, double startAngle, double endAngle) : base(plane, center, radius) { start = startAngle; end = endAngle; }
        public Arc(Plane plane, Point2D center, double radius, double startAngle, double endAngle) : this(plane, G.On(plane, center.X, center.Y), radius, startAngle, endAngle) { }
        public Arc(Point3D center, double radius, double startAngle, double endAngle) : this(Plane.XY, center, radius, startAngle, endAngle) { }
        public Arc(double x, double y, double z, double radius, double startAngle, double endAngle) : this(new Point3D(x, y, z), radius, startAngle, endAngle) { }

        /// <summary>Arc about a centre from a start point to an end point, counter-clockwise in the plane.</summary>
        public Arc(Plane plane, Point2D center, Point2D startPoint, Point2D endPoint) : base(plane, center, Math.Sqrt(Sq(startPoint.X - center.X) + Sq(startPoint.Y - center.Y)))
        {
            start = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);
            end = Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X);
            while (end <= start) end += 2 * Math.PI;
        }

        /// <summary>Arc about a centre from a start point to an end point (counter-clockwise seen from +Z).</summary>
        public Arc(Point3D center, Point3D startPoint, Point3D endPoint) : base(PlaneOf(center, startPoint, endPoint), center, G.Dist(center, startPoint))
        {
            start = 0;
            G.Local(Plane, endPoint, out var u, out var v, out _);
            end = Math.Atan2(v, u);
            while (end <= start + 1e-12) end += 2 * Math.PI;
        }

        /// <summary>Arc through three points, from the first through the second to the third (the flag is unused).</summary>
        public Arc(Point3D first, Point3D second, Point3D third, bool flag) : base(ThroughPlane(first, second, third, out var r), r)
        {
            start = 0;
            G.Local(Plane, third, out var u, out var v, out _);
            end = Math.Atan2(v, u);
            if (end <= 1e-12) end += 2 * Math.PI;
        }

        private static Plane ThroughPlane(Point3D a, Point3D b, Point3D c, out double radius)
        {
            var ab = G.Sub(b, a); var ac = G.Sub(c, a);
            var n = G.Cross(ab, ac); double nn = G.Dot(n, n);
            if (nn < 1e-24) throw new EyeshotException("collinear points");
            // circumcentre: a + ((|ac|^2 (n x ab)) + (|ab|^2 (ac x n))) / (2 |n|^2)
            var t1 = G.Mul(G.Cross(n, ab), G.Dot(ac, ac)); var t2 = G.Mul(G.Cross(ac, n), G.Dot(ab, ab));
            var center = G.Add(a, new Vector3D((t1.X + t2.X) / (2 * nn), (t1.Y + t2.Y) / (2 * nn), (t1.Z + t2.Z) / (2 * nn)));
            radius = G.Dist(center, a);
            var x = G.Unit(G.Sub(a, center)); var z = G.Unit(n);
            return new Plane(center, x, G.Cross(z, x));
        }

        private static double Sq(double x) => x * x;

        private static Plane PlaneOf(Point3D c, Point3D s, Point3D e)
        {
            var x = G.Unit(G.Sub(s, c));
            var n = G.Cross(G.Sub(s, c), G.Sub(e, c));
            bool flat = Math.Abs(s.Z - c.Z) < 1e-12 && Math.Abs(e.Z - c.Z) < 1e-12;
            var z = flat || G.Len(n) < 1e-12 ? new Vector3D(0, 0, 1) : G.Unit(n);
            return new Plane(c, x, G.Cross(z, x));
        }

        public double StartAngle { get => start; set => start = value; }
        public double EndAngle { get => end; set => end = value; }
        public double AngleInRadians => end - start;
        public double AngleInDegrees => (end - start) * 180 / Math.PI;
        public bool IsCircle => Math.Abs(end - start) >= 2 * Math.PI - 1e-12;
        public Point3D MidPoint => PointAt((start + end) / 2);
        public override Interval Domain => new Interval(start, end);
        public override bool IsClosed => IsCircle;

        public override void Reverse()
        {
            base.Reverse();
            double s = -end, e = -start; start = s; end = e;
        }
    }
}
