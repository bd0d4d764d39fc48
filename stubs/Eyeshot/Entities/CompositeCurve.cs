// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// a chain of curves, parametrised by length along the chain, computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class CompositeCurve : CurveEntity
    {
        public CompositeCurve(IEnumerable<ICurve> curves) { CurveList = curves.ToList(); }
        public CompositeCurve(params ICurve[] curves) : this((IEnumerable<ICurve>)curves) { }
        public CompositeCurve(IEnumerable<ICurve> curves, bool sort) : this(curves) { }

        public List<ICurve> CurveList { get; set; }

        public override Interval Domain => new Interval(0, Length());
        public override double Length() => CurveList.Sum(c => c.Length());
        public override Point3D StartPoint => CurveList.Count == 0 ? null : CurveList[0].StartPoint;
        public override Point3D EndPoint => CurveList.Count == 0 ? null : CurveList[CurveList.Count - 1].EndPoint;
        public override bool IsClosed => CurveList.Count > 0 && G.Dist(StartPoint, EndPoint) < 1e-9 * Math.Max(1, Length());

        public override Point3D PointAt(double t)
        {
            foreach (var c in CurveList)
            {
                double l = c.Length();
                if (t <= l || c == CurveList[CurveList.Count - 1])
                {
                    var d = c.Domain;
                    return c.PointAt(d.t0 + (d.t1 - d.t0) * (l == 0 ? 0 : Math.Max(0, Math.Min(1, t / l))));
                }
                t -= l;
            }
            return null;
        }

        public override Point3D[] Tessellate()
        {
            var res = new List<Point3D>();
            foreach (var c in CurveList)
                foreach (var p in Poly(c))
                    if (res.Count == 0 || G.Dist(res[res.Count - 1], p) > 1e-12) res.Add(p);
            return res.ToArray();
        }

        public override bool Project(Point3D point, out double t)
        {
            double best = double.MaxValue, acc = 0; t = 0;
            foreach (var c in CurveList)
            {
                c.Project(point, out var ti);
                var d = c.Domain; double l = c.Length();
                double dist = G.Dist(c.PointAt(ti), point);
                if (dist < best) { best = dist; t = acc + (d.Length == 0 ? 0 : Math.Abs(ti - d.t0) / d.Length * l); }
                acc += l;
            }
            return true;
        }

        public override ICurve[] GetIndividualCurves() => CurveList.SelectMany(c => c.GetIndividualCurves()).ToArray();

        public bool IsPlanar(double tolerance, out Plane plane) => LinearPath.PlaneOf(Tessellate(), tolerance, out plane);

        /// <summary>A closed rectangle with its lower-left corner at the origin (or centred).</summary>
        public static CompositeCurve CreateRectangle(double width, double height, bool centered = false)
        {
            double x0 = centered ? -width / 2 : 0, y0 = centered ? -height / 2 : 0;
            var p = new[] { new Point3D(x0, y0, 0), new Point3D(x0 + width, y0, 0), new Point3D(x0 + width, y0 + height, 0), new Point3D(x0, y0 + height, 0) };
            return new CompositeCurve(new Line(p[0], p[1]), new Line(p[1], p[2]), new Line(p[2], p[3]), new Line(p[3], p[0]));
        }

        /// <summary>The same rectangle placed with its corner (or centre) at (x, y) and turned by rotation (radians) about it.</summary>
        public static CompositeCurve CreateRectangle(double x, double y, double width, double height, double rotation, bool centered)
        {
            var r = CreateRectangle(width, height, centered);
            r.TransformBy(G.Move(x, y, 0) * G.Turn(rotation, new Vector3D(0, 0, 1), new Point3D(0, 0, 0)));
            return r;
        }

        public override void TransformBy(Transformation xform) { foreach (var c in CurveList) c.TransformBy(xform); }
        public override void Reverse() { CurveList.Reverse(); foreach (var c in CurveList) c.Reverse(); }
        protected override void CopyGeometryFrom(Entity source) => CurveList = CurveList.Select(c => (ICurve)c.Clone()).ToList();
    }
}
