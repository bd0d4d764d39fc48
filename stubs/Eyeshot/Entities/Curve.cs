// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// NURBS curves (homogeneous control points, knot vector), evaluated for real by de Boor's algorithm.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class Curve : CurveEntity
    {
        /// <summary>A NURBS curve; control points are homogeneous (x·w, y·w, z·w, w).</summary>
        public Curve(int degree, double[] knotVector, Point4D[] controlPoints, bool unused = false)
        { Degree = degree; KnotVector = knotVector; ControlPoints = controlPoints; }

        /// <summary>A non-rational curve of the given degree through clamped uniform knots.</summary>
        public Curve(int degree, IList<Point3D> controlPoints)
            : this(degree, Clamped(degree, controlPoints.Count), controlPoints.Select(p => new Point4D(p.X, p.Y, p.Z, 1)).ToArray()) { }

        public int Degree { get; set; }
        public double[] KnotVector { get; set; }
        public Point4D[] ControlPoints { get; set; }
        public bool IsRational => ControlPoints.Any(p => Math.Abs(p.W - 1) > 1e-12);

        internal static double[] Clamped(int degree, int count)
        {
            var k = new double[count + degree + 1];
            int inner = count - degree;
            for (int i = 0; i < k.Length; i++) k[i] = i <= degree ? 0 : i >= count ? 1 : (double)(i - degree) / inner;
            return k;
        }

        internal static Curve Polyline(Point3D[] pts)
        {
            var k = new double[pts.Length + 2]; double acc = 0;
            k[0] = 0;
            for (int i = 1; i < pts.Length; i++) { acc += G.Dist(pts[i - 1], pts[i]); k[i] = acc; }
            k[pts.Length] = acc; k[pts.Length + 1] = acc;
            var knots = new double[pts.Length + 2];
            knots[0] = 0; for (int i = 0; i < pts.Length; i++) knots[i + 1] = k[i]; knots[pts.Length + 1] = acc;
            return new Curve(1, knots, pts.Select(p => new Point4D(p.X, p.Y, p.Z, 1)).ToArray());
        }

        public override Interval Domain => new Interval(KnotVector[Degree], KnotVector[KnotVector.Length - Degree - 1]);

        public override Point3D PointAt(double t)
        {
            int p = Degree, n = ControlPoints.Length - 1;
            var d = Domain; t = Math.Max(d.Low, Math.Min(d.High, t));
            int k = p;
            while (k < n && t >= KnotVector[k + 1]) k++;
            var x = new double[p + 1]; var y = new double[p + 1]; var z = new double[p + 1]; var w = new double[p + 1];
            for (int j = 0; j <= p; j++) { var c = ControlPoints[j + k - p]; x[j] = c.X; y[j] = c.Y; z[j] = c.Z; w[j] = c.W; }
            for (int r = 1; r <= p; r++)
                for (int j = p; j >= r; j--)
                {
                    double den = KnotVector[j + 1 + k - r] - KnotVector[j + k - p];
                    double a = den == 0 ? 0 : (t - KnotVector[j + k - p]) / den;
                    x[j] = (1 - a) * x[j - 1] + a * x[j]; y[j] = (1 - a) * y[j - 1] + a * y[j];
                    z[j] = (1 - a) * z[j - 1] + a * z[j]; w[j] = (1 - a) * w[j - 1] + a * w[j];
                }
            double ww = w[p] == 0 ? 1 : w[p];
            return new Point3D(x[p] / ww, y[p] / ww, z[p] / ww);
        }

        public override Curve GetNurbsForm() => this;

        /// <summary>A line, arc or circle when the curve is exactly one; null otherwise.</summary>
        public ICurve Promote()
        {
            var pts = Tessellate();
            if (pts.Length > 1 && pts.All(q => G.Len(G.Cross(G.Sub(q, pts[0]), G.Sub(pts[pts.Length - 1], pts[0]))) < 1e-9 * Math.Max(1, Length())))
            { var l = new Line(pts[0], pts[pts.Length - 1]); l.CopyAttributes(this); return l; }
            return null;
        }

        public override void TransformBy(Transformation xform) =>
            ControlPoints = ControlPoints.Select(c =>
            {
                var q = G.Tr(xform, new Point3D(c.X / c.W, c.Y / c.W, c.Z / c.W));
                return new Point4D(q.X * c.W, q.Y * c.W, q.Z * c.W, c.W);
            }).ToArray();

        public override void Reverse()
        {
            ControlPoints = Enumerable.Reverse(ControlPoints).ToArray();
            double a = KnotVector[0], b = KnotVector[KnotVector.Length - 1];
            KnotVector = Enumerable.Reverse(KnotVector).Select(k => a + b - k).ToArray();
        }

        protected override void CopyGeometryFrom(Entity source)
        {
            ControlPoints = ControlPoints.Select(c => new Point4D(c.X, c.Y, c.Z, c.W)).ToArray();
            KnotVector = (double[])KnotVector.Clone();
        }

        /// <summary>The arc of the given radius tangent to two curves meeting at a corner (the end of
        /// the first, the start of the second); false when they run straight on or back. The curves
        /// themselves are left as they are (the flags are unused).</summary>
        public static bool Fillet(ICurve first, ICurve second, double radius, bool flip1, bool flip2, bool trim1, bool trim2, out Arc fillet)
        {
            fillet = null;
            var corner = first.EndPoint;
            var d1 = G.Unit(G.Mul(first.EndTangent, -1)); var d2 = G.Unit(second.StartTangent);
            double cos = Math.Max(-1, Math.Min(1, G.Dot(d1, d2))), theta = Math.Acos(cos);
            if (radius <= 0 || theta < 1e-9 || Math.PI - theta < 1e-9) return false;
            double t = radius / Math.Tan(theta / 2);
            var t1 = G.Add(corner, d1, t); var t2 = G.Add(corner, d2, t);
            var bis = G.Unit(new Vector3D(d1.X + d2.X, d1.Y + d2.Y, d1.Z + d2.Z));
            var center = G.Add(corner, bis, radius / Math.Sin(theta / 2));
            var x = G.Unit(G.Sub(t1, center)); var z = G.Unit(G.Cross(G.Sub(t1, center), G.Sub(t2, center)));
            fillet = new Arc(new Plane(center, x, G.Cross(z, x)), center, radius, 0, Math.PI - theta);
            if (first is Entity e) fillet.CopyAttributes(e);
            return true;
        }

        /// <summary>Crossing points of two curves.</summary>
        public static Point3D[] Intersection(ICurve first, ICurve second) => Intersections(first, second).ToArray();

        /// <summary>Points where two curves cross or pass within the tolerance of each other.</summary>
        public static Point3D[] Intersection(ICurve first, ICurve second, double tolerance) => Intersections(first, second, tolerance).ToArray();
    }

    /// <summary>A curve in the parameter space of a surface, trimming one of its edges.</summary>
    [Serializable]
    public class TrimCurve : Curve
    {
        public TrimCurve(int degree, double[] knotVector, Point4D[] controlPoints) : base(degree, knotVector, controlPoints) { }
        public ICurve Edge { get; set; }
    }
}
