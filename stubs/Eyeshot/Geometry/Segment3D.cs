// Stand-in for devDept.Geometry.Segment3D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the geometry is real.
// Parameters run from 0 at P0 to 1 at P1.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Segment3D : ICloneable
    {
        private const double ParallelTolerance = 1e-12;

        /// <summary>Keeps the given points (they are not copied).</summary>
        public Segment3D(Point3D p0, Point3D p1)
        {
            P0 = p0;
            P1 = p1;
        }

        public Segment3D(double x0, double y0, double z0, double x1, double y1, double z1)
            : this(new Point3D(x0, y0, z0), new Point3D(x1, y1, z1))
        {
        }

        public Point3D P0 { get; set; }
        public Point3D P1 { get; set; }

        public double Length => P0.DistanceTo(P1);

        public Point3D MidPoint => PointAt(0.5);

        /// <summary>The point at parameter t (0 at P0, 1 at P1; outside [0, 1] on the line's extension).</summary>
        public Point3D PointAt(double t)
        {
            return new Point3D(P0.X + (P1.X - P0.X) * t, P0.Y + (P1.Y - P0.Y) * t, P0.Z + (P1.Z - P0.Z) * t);
        }

        /// <summary>Parameter of the foot of the perpendicular from a point to the line (not clamped).</summary>
        public double Project(Point3D point)
        {
            var d = new Vector3D(P0, P1);
            double l2 = Vector3D.Dot(d, d);
            if (l2 == 0) return 0;
            return Vector3D.Dot(new Vector3D(P0, point), d) / l2;
        }

        /// <summary>Parameter of the point of the segment nearest to a point (clamped to [0, 1]).</summary>
        public double ClosestPointTo(Point3D point)
        {
            return Math.Max(0, Math.Min(1, Project(point)));
        }

        /// <summary>True, with the point, when the segment meets the plane between its ends (ends included).</summary>
        public bool IntersectWith(PlaneEquation plane, out Point3D point)
        {
            double f0 = plane.Evaluate(P0), f1 = plane.Evaluate(P1);
            point = null;
            if (f0 == f1)
            {
                if (f0 != 0) return false;
                point = (Point3D)P0.Clone();
                return true;
            }
            double t = f0 / (f0 - f1);
            if (t < 0 || t > 1) return false;
            point = PointAt(t);
            return true;
        }

        public bool IntersectWith(Plane plane, out Point3D point) => IntersectWith(plane.Equation, out point);

        /// <summary>
        /// Nearest points of two segments: on the lines through them when asLines is true, else
        /// within the segments. Returns false when the directions are parallel (the points are
        /// then taken from the first segment's start).
        /// </summary>
        public static bool Intersection(Segment3D first, Segment3D second, bool asLines, out Point3D onFirst, out Point3D onSecond)
        {
            var d1 = new Vector3D(first.P0, first.P1);
            var d2 = new Vector3D(second.P0, second.P1);
            var r = new Vector3D(second.P0, first.P0);
            double a = Vector3D.Dot(d1, d1), e = Vector3D.Dot(d2, d2), b = Vector3D.Dot(d1, d2);
            double c = Vector3D.Dot(d1, r), f = Vector3D.Dot(d2, r);
            double denominator = a * e - b * b;
            bool parallel = denominator <= ParallelTolerance * a * e || a == 0 || e == 0;
            double s, t;
            if (parallel)
            {
                s = 0;
                t = e == 0 ? 0 : f / e;
            }
            else
            {
                s = (b * f - c * e) / denominator;
                t = (a * f - b * c) / denominator;
            }
            if (!asLines)
            {
                // Clamp one parameter, recompute the other from it, and clamp again.
                s = Math.Max(0, Math.Min(1, s));
                t = e == 0 ? 0 : Math.Max(0, Math.Min(1, (b * s + f) / e));
                s = a == 0 ? 0 : Math.Max(0, Math.Min(1, (b * t - c) / a));
            }
            onFirst = first.PointAt(s);
            onSecond = second.PointAt(t);
            return !parallel;
        }

        public object Clone() => new Segment3D((Point3D)P0.Clone(), (Point3D)P1.Clone());

        public override bool Equals(object obj) => obj is Segment3D s && Equals(s.P0, P0) && Equals(s.P1, P1);

        public override int GetHashCode()
        {
            unchecked
            {
                return ((P0?.GetHashCode() ?? 0) * 397) ^ (P1?.GetHashCode() ?? 0);
            }
        }
    }
}
