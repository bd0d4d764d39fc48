// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// the curve interface and a shared base that computes lengths, points along the curve,
// projections, intersections and offsets from each curve's own parametrisation.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    /// <summary>A curve: lines, arcs, circles, ellipses, polylines, composite and NURBS curves.</summary>
    public interface ICurve
    {
        Point3D StartPoint { get; }
        Point3D EndPoint { get; }
        Vector3D StartTangent { get; }
        Vector3D EndTangent { get; }
        bool IsClosed { get; }
        bool IsPoint { get; }
        Interval Domain { get; }
        int EdgeIndex { get; set; }
        double Length();
        Point3D PointAt(double t);
        Vector3D TangentAt(double t);
        bool Project(Point3D point, out double t);
        Point3D ClosestPointTo(Point3D point);
        bool ClosestPointTo(Point3D point, out double t);
        bool GetLengthFromParam(double t, out double length);
        Point3D[] GetPointsByLength(double segmentLength);
        Point3D[] GetPointsByLengthPerSegment(double segmentLength);
        ICurve[] GetIndividualCurves();
        bool SubCurve(Point3D p0, Point3D p1, out ICurve subCurve);
        Curve GetNurbsForm();
        ICurve Offset(double amount, Vector3D planeNormal);
        Point3D[] IntersectWith(ICurve other);
        void Reverse();
        void TransformBy(Transformation xform);
        void Translate(Vector3D v);
        Mesh ExtrudeAsMesh(Vector3D amount, double tol, Mesh.natureType nature);
        object Clone();
    }

    /// <summary>The stand-in's shared base of curve entities (not a type the project names).</summary>
    [Serializable]
    public abstract class CurveEntity : Entity, ICurve
    {
        [NonSerialized] private int edgeIndex = -1;

        public abstract Interval Domain { get; }
        public abstract Point3D PointAt(double t);

        public virtual Point3D StartPoint => PointAt(Domain.t0);
        public virtual Point3D EndPoint => PointAt(Domain.t1);
        public Vector3D StartTangent => TangentAt(Domain.t0);
        public Vector3D EndTangent => TangentAt(Domain.t1);
        public virtual bool IsClosed => G.Dist(StartPoint, EndPoint) < 1e-9 * Math.Max(1, Length());
        public bool IsPoint => Length() < 1e-12;
        public int EdgeIndex { get => edgeIndex; set => edgeIndex = value; }

        /// <summary>Number of pieces used to approximate the curve.</summary>
        protected virtual int Pieces => 64;

        /// <summary>Points approximating the curve, from start to end.</summary>
        public virtual Point3D[] Tessellate()
        {
            var d = Domain; int n = Pieces;
            var pts = new Point3D[n + 1];
            for (int i = 0; i <= n; i++) pts[i] = PointAt(d.t0 + (d.t1 - d.t0) * i / n);
            return pts;
        }

        public override Point3D[] Vertices { get => Tessellate(); set { } }

        public virtual double Length()
        {
            var p = Tessellate(); double s = 0;
            for (int i = 1; i < p.Length; i++) s += G.Dist(p[i - 1], p[i]);
            return s;
        }

        public virtual Vector3D TangentAt(double t)
        {
            var d = Domain; double h = Math.Max(d.Length, 1e-9) * 1e-6;
            double a = Math.Max(d.Low, t - h), b = Math.Min(d.High, t + h);
            if (d.t1 < d.t0) { var c = a; a = b; b = c; }
            return G.Unit(G.Sub(PointAt(b), PointAt(a)));
        }

        /// <summary>Finds the parameter of the nearest point; true when it falls inside the domain.</summary>
        public virtual bool Project(Point3D point, out double t)
        {
            var d = Domain; int n = Pieces * 4; double best = double.MaxValue; t = d.t0;
            for (int i = 0; i <= n; i++)
            {
                double ti = d.t0 + (d.t1 - d.t0) * i / n, di = G.Dist(PointAt(ti), point);
                if (di < best) { best = di; t = ti; }
            }
            double step = (d.t1 - d.t0) / n;
            for (int k = 0; k < 60 && Math.Abs(step) > 1e-14; k++)
            {
                double l = t - step, r = t + step;
                if (d.Includes(l) && G.Dist(PointAt(l), point) < best) { t = l; best = G.Dist(PointAt(l), point); }
                else if (d.Includes(r) && G.Dist(PointAt(r), point) < best) { t = r; best = G.Dist(PointAt(r), point); }
                else step /= 2;
            }
            return d.Includes(t);
        }

        public Point3D ClosestPointTo(Point3D point) { Project(point, out var t); return PointAt(t); }
        /// <summary>Parameter of the nearest point; true when it falls inside the domain.</summary>
        public bool ClosestPointTo(Point3D point, out double t) => Project(point, out t);

        /// <summary>Length along the curve from its start to the parameter; false outside the domain.</summary>
        public virtual bool GetLengthFromParam(double t, out double length)
        {
            var d = Domain; int n = Pieces; length = 0;
            var prev = PointAt(d.t0);
            for (int i = 1; i <= n; i++)
            {
                var p = PointAt(d.t0 + (t - d.t0) * i / n);
                length += G.Dist(prev, p); prev = p;
            }
            return d.Includes(t);
        }

        /// <summary>Points spaced by the given length along the curve, ends included.</summary>
        public virtual Point3D[] GetPointsByLength(double segmentLength)
        {
            var poly = Tessellate(); var res = new List<Point3D> { poly[0] };
            double total = Length();
            if (segmentLength <= 0 || total <= 0) return new[] { poly[0], poly[poly.Length - 1] };
            int count = Math.Max(1, (int)Math.Round(total / segmentLength));
            for (int k = 1; k < count; k++) res.Add(PointAtLength(poly, total * k / count));
            res.Add(poly[poly.Length - 1]);
            return res.ToArray();
        }

        public Point3D[] GetPointsByLengthPerSegment(double segmentLength) =>
            GetIndividualCurves().SelectMany((c, i) => c.GetPointsByLength(segmentLength).Skip(i == 0 ? 0 : 1)).ToArray();

        internal static Point3D PointAtLength(Point3D[] poly, double s)
        {
            for (int i = 1; i < poly.Length; i++)
            {
                double l = G.Dist(poly[i - 1], poly[i]);
                if (s <= l || i == poly.Length - 1) return G.Lerp(poly[i - 1], poly[i], l == 0 ? 0 : Math.Min(1, s / l));
                s -= l;
            }
            return G.Copy(poly[0]);
        }

        public virtual ICurve[] GetIndividualCurves() => new ICurve[] { this };

        public virtual bool SubCurve(Point3D p0, Point3D p1, out ICurve subCurve)
        {
            subCurve = null;
            if (!Project(p0, out var a) || !Project(p1, out var b)) return false;
            subCurve = SubCurve(a, b);
            return subCurve != null;
        }

        /// <summary>The piece between two parameters; a polyline unless a curve knows better.</summary>
        protected virtual ICurve SubCurve(double a, double b)
        {
            int n = Pieces; var pts = new Point3D[n + 1];
            for (int i = 0; i <= n; i++) pts[i] = PointAt(a + (b - a) * i / n);
            var lp = new LinearPath(pts); lp.CopyAttributes(this); return lp;
        }

        public virtual Curve GetNurbsForm() => Curve.Polyline(Tessellate());

        /// <summary>Offsets the curve in the plane with the given normal (positive: to the right of travel).</summary>
        public virtual ICurve Offset(double amount, Vector3D planeNormal)
        {
            var lp = new LinearPath(LinearPath.OffsetPolyline(Tessellate(), amount, planeNormal, IsClosed));
            lp.CopyAttributes(this); return lp;
        }

        public Point3D[] IntersectWith(ICurve other) => Intersections(this, other).ToArray();

        /// <summary>Crossings of two curves, found on their approximating polylines.</summary>
        internal static List<Point3D> Intersections(ICurve a, ICurve b) => Intersections(a, b, 1e-7 * Math.Max(1, Math.Max(a.Length(), b.Length())));

        /// <summary>Crossings of two curves where they pass within the given tolerance of each other.</summary>
        internal static List<Point3D> Intersections(ICurve a, ICurve b, double tol)
        {
            var pa = Poly(a); var pb = Poly(b); var res = new List<Point3D>();
            for (int i = 1; i < pa.Length; i++)
                for (int j = 1; j < pb.Length; j++)
                    if (SegSeg(pa[i - 1], pa[i], pb[j - 1], pb[j], tol, out var p) && !res.Any(q => G.Dist(q, p) < tol * 10))
                        res.Add(p);
            return res;
        }

        internal static Point3D[] Poly(ICurve c) => c is CurveEntity ce ? ce.Tessellate() : ((Entity)c).Vertices;

        /// <summary>Meeting point of two 3D segments (closest approach within tolerance).</summary>
        internal static bool SegSeg(Point3D p1, Point3D p2, Point3D q1, Point3D q2, double tol, out Point3D p)
        {
            p = null;
            var d1 = G.Sub(p2, p1); var d2 = G.Sub(q2, q1); var r = G.Sub(p1, q1);
            double a = G.Dot(d1, d1), e = G.Dot(d2, d2), f = G.Dot(d2, r), c = G.Dot(d1, r), b = G.Dot(d1, d2);
            double den = a * e - b * b;
            if (a == 0 || e == 0 || Math.Abs(den) < 1e-18 * a * e) return false;
            double s = (b * f - c * e) / den, t = (a * f - b * c) / den;
            double eps = 1e-9;
            if (s < -eps || s > 1 + eps || t < -eps || t > 1 + eps) return false;
            var x = G.Add(p1, d1, s); var y = G.Add(q1, d2, t);
            if (G.Dist(x, y) > tol) return false;
            p = x; return true;
        }

        public abstract void Reverse();

        public Mesh ExtrudeAsMesh(Vector3D amount, double tol, Mesh.natureType nature) => Mesh.Extrude(Tessellate(), amount, nature);
    }
}
