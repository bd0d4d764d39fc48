// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// polylines, parametrised by length along the path, computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class LinearPath : CurveEntity
    {
        private Point3D[] points;

        public LinearPath(params Point3D[] points) { this.points = points.ToArray(); }
        public LinearPath(IEnumerable<Point3D> points) { this.points = points.ToArray(); }
        public LinearPath(Plane plane, params Point2D[] points) { this.points = points.Select(p => G.On(plane, p.X, p.Y)).ToArray(); }
        public LinearPath(Plane plane, IEnumerable<Point2D> points) : this(plane, points.ToArray()) { }
        public LinearPath(IEnumerable<Point3D> points, Plane plane) : this(points) { }
        /// <summary>A closed rectangle of the given size with its lower-left corner at the origin.</summary>
        public LinearPath(double width, double height) : this(new Point3D(0, 0, 0), new Point3D(width, 0, 0), new Point3D(width, height, 0), new Point3D(0, height, 0), new Point3D(0, 0, 0)) { }

        public override Point3D[] Vertices { get => points; set => points = value; }
        public override Point3D[] Tessellate() => points.Select(G.Copy).ToArray();
        public double GlobalWidth { get; set; }

        public override Interval Domain => new Interval(0, Length());
        public override double Length() { double s = 0; for (int i = 1; i < points.Length; i++) s += G.Dist(points[i - 1], points[i]); return s; }
        public override Point3D PointAt(double t) => points.Length == 0 ? null : PointAtLength(points, Math.Max(0, t));
        public override Point3D StartPoint => points.Length == 0 ? null : points[0];
        public override Point3D EndPoint => points.Length == 0 ? null : points[points.Length - 1];
        public override bool IsClosed => points.Length > 2 && G.Dist(points[0], points[points.Length - 1]) < 1e-9 * Math.Max(1, Length());

        /// <summary>The parameter is the length along the path.</summary>
        public override bool GetLengthFromParam(double t, out double length) { length = t; return t >= 0 && t <= Length(); }

        public override bool Project(Point3D point, out double t)
        {
            double best = double.MaxValue, acc = 0; t = 0;
            for (int i = 1; i < points.Length; i++)
            {
                var d = G.Sub(points[i], points[i - 1]); double l = G.Len(d);
                double s = l == 0 ? 0 : Math.Max(0, Math.Min(l, G.Dot(G.Sub(point, points[i - 1]), d) / l));
                double dist = G.Dist(G.Add(points[i - 1], G.Unit(d), s), point);
                if (dist < best) { best = dist; t = acc + s; }
                acc += l;
            }
            return true;
        }

        protected override ICurve SubCurve(double a, double b)
        {
            var res = new List<Point3D> { PointAt(a) }; double acc = 0;
            for (int i = 1; i < points.Length; i++) { acc += G.Dist(points[i - 1], points[i]); if (acc > a && acc < b) res.Add(G.Copy(points[i])); }
            res.Add(PointAt(b));
            var lp = new LinearPath(res); lp.CopyAttributes(this); return lp;
        }

        public Line[] ConvertToLines()
        {
            var res = new List<Line>();
            for (int i = 1; i < points.Length; i++) { var l = new Line(G.Copy(points[i - 1]), G.Copy(points[i])); l.CopyAttributes(this); res.Add(l); }
            return res.ToArray();
        }

        public override ICurve[] GetIndividualCurves() => ConvertToLines();

        /// <summary>True when all vertices lie within the tolerance of one plane, given back.</summary>
        public bool IsPlanar(double tolerance, out Plane plane) => PlaneOf(points, tolerance, out plane);

        internal static bool PlaneOf(IList<Point3D> pts, double tolerance, out Plane plane)
        {
            plane = null;
            if (pts.Count == 0) return false;
            // Newell's normal
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var a = pts[i]; var b = pts[(i + 1) % pts.Count];
                nx += (a.Y - b.Y) * (a.Z + b.Z); ny += (a.Z - b.Z) * (a.X + b.X); nz += (a.X - b.X) * (a.Y + b.Y);
            }
            var n = new Vector3D(nx, ny, nz);
            if (G.Len(n) < 1e-14)
            {
                // collinear or degenerate: any plane holding the points
                var dir = pts.Count > 1 ? G.Sub(pts[pts.Count - 1], pts[0]) : new Vector3D(1, 0, 0);
                if (G.Len(dir) < 1e-14) dir = new Vector3D(1, 0, 0);
                var up = Math.Abs(G.Unit(dir).Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0);
                n = G.Cross(G.Cross(dir, up), dir);
                if (G.Len(n) < 1e-14) n = new Vector3D(0, 0, 1);
            }
            n = G.Unit(n);
            var ax = Math.Abs(n.Z) > 0.999999 ? new Vector3D(1, 0, 0) : G.Unit(G.Cross(new Vector3D(0, 0, 1), n));
            if (Math.Abs(n.Z) > 0.999999 && n.Z < 0) ax = new Vector3D(1, 0, 0);
            plane = new Plane(G.Copy(pts[0]), ax, G.Cross(n, ax));
            var o = pts[0];
            return pts.All(p => Math.Abs(G.Dot(G.Sub(p, o), n)) <= tolerance);
        }

        public override ICurve Offset(double amount, Vector3D planeNormal)
        {
            var lp = new LinearPath(OffsetPolyline(points, amount, planeNormal, IsClosed)); lp.CopyAttributes(this); return lp;
        }

        /// <summary>Offsets in the XY plane (positive: to the right of travel); the tolerance is unused.</summary>
        public ICurve[] QuickOffset(double amount, double tolerance) => new[] { Offset(amount, new Vector3D(0, 0, 1)) };
        /// <summary>Offsets in the given plane (positive: to the right of travel); corners are always mitred.</summary>
        public ICurve[] QuickOffset(double amount, Plane plane, cornerType corner) => new[] { Offset(amount, plane.AxisZ) };

        /// <summary>Offsets each segment sideways and joins neighbours at their meeting point (mitre).</summary>
        internal static Point3D[] OffsetPolyline(Point3D[] pts, double amount, Vector3D normal, bool closed)
        {
            var p = new List<Point3D>();
            foreach (var q in pts) if (p.Count == 0 || G.Dist(p[p.Count - 1], q) > 1e-12) p.Add(q);
            if (closed && p.Count > 1 && G.Dist(p[0], p[p.Count - 1]) < 1e-9) p.RemoveAt(p.Count - 1);
            int n = p.Count;
            if (n < 2) return pts.Select(G.Copy).ToArray();
            int segs = closed ? n : n - 1;
            var a = new Point3D[segs]; var b = new Point3D[segs];
            for (int i = 0; i < segs; i++)
            {
                var s = p[i]; var e = p[(i + 1) % n];
                var side = G.Unit(G.Cross(G.Unit(G.Sub(e, s)), normal));
                a[i] = G.Add(s, side, amount); b[i] = G.Add(e, side, amount);
            }
            var res = new List<Point3D>();
            if (!closed) res.Add(a[0]);
            for (int i = closed ? 0 : 1; i < segs; i++)
            {
                int k = (i - 1 + segs) % segs;
                res.Add(Meet(a[k], b[k], a[i], b[i]) ?? b[k]);
            }
            if (!closed) res.Add(b[segs - 1]); else res.Add(G.Copy(res[0]));
            return res.ToArray();
        }

        /// <summary>Meeting point of two infinite lines (closest point on the first), null when parallel.</summary>
        internal static Point3D Meet(Point3D p1, Point3D p2, Point3D q1, Point3D q2)
        {
            var d1 = G.Sub(p2, p1); var d2 = G.Sub(q2, q1); var r = G.Sub(p1, q1);
            double a = G.Dot(d1, d1), e = G.Dot(d2, d2), b = G.Dot(d1, d2), c = G.Dot(d1, r), f = G.Dot(d2, r);
            double den = a * e - b * b;
            if (Math.Abs(den) < 1e-12 * a * e) return null;
            return G.Add(p1, d1, (b * f - c * e) / den);
        }

        public override void TransformBy(Transformation xform) => points = points.Select(q => G.Tr(xform, q)).ToArray();
        public override void Reverse() => points = Enumerable.Reverse(points).ToArray();
        protected override void CopyGeometryFrom(Entity source) => points = points.Select(G.Copy).ToArray();
    }
}
