// Stand-in for devDept.Geometry.Segment2D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the geometry is real.
// Parameters run from 0 at P0 to 1 at P1.
using System;
using System.Globalization;

namespace devDept.Geometry
{
    [Serializable]
    public class Segment2D : ICloneable
    {
        /// <summary>Below this, a cross product counts as zero (parallel lines).</summary>
        private const double ParallelTolerance = 1e-12;

        /// <summary>Keeps the given points (they are not copied).</summary>
        public Segment2D(Point2D p0, Point2D p1)
        {
            P0 = p0;
            P1 = p1;
        }

        public Segment2D(double x0, double y0, double x1, double y1) : this(new Point2D(x0, y0), new Point2D(x1, y1))
        {
        }

        public Point2D P0 { get; set; }
        public Point2D P1 { get; set; }

        public double Length => P0.DistanceTo(P1);

        public Point2D MidPoint => PointAt(0.5);

        /// <summary>Unit normal on the left of the direction P0 -> P1.</summary>
        public Vector2D Normal
        {
            get
            {
                var t = Tan();
                return new Vector2D(-t.Y, t.X);
            }
        }

        /// <summary>Unit direction from P0 to P1.</summary>
        public Vector2D Tan()
        {
            var v = new Vector2D(P0, P1);
            v.Normalize();
            return v;
        }

        /// <summary>The point at parameter t (0 at P0, 1 at P1; outside [0, 1] on the line's extension).</summary>
        public Point2D PointAt(double t)
        {
            return new Point2D(P0.X + (P1.X - P0.X) * t, P0.Y + (P1.Y - P0.Y) * t);
        }

        /// <summary>Parameter of the foot of the perpendicular from a point to the line (not clamped).</summary>
        public double Project(Point2D point)
        {
            double dx = P1.X - P0.X, dy = P1.Y - P0.Y;
            double l2 = dx * dx + dy * dy;
            if (l2 == 0) return 0;
            return ((point.X - P0.X) * dx + (point.Y - P0.Y) * dy) / l2;
        }

        /// <summary>Parameter of the point of the segment nearest to a point (clamped to [0, 1]).</summary>
        public double ClosestPointTo(Point2D point)
        {
            return Math.Max(0, Math.Min(1, Project(point)));
        }

        /// <summary>Distance from a point to the nearest point of the segment.</summary>
        public double DistanceTo(Point2D point)
        {
            return PointAt(ClosestPointTo(point)).DistanceTo(point);
        }

        /// <summary>
        /// Moves P0 back by startLength and P1 forward by endLength along the direction (negative
        /// values shorten). The end points are moved in place, so points shared with the caller move too.
        /// </summary>
        public void ExtendBy(double startLength, double endLength)
        {
            var t = Tan();
            P0.X -= t.X * startLength;
            P0.Y -= t.Y * startLength;
            P1.X += t.X * endLength;
            P1.Y += t.Y * endLength;
        }

        /// <summary>A parallel copy at a distance, positive to the left of P0 -> P1.</summary>
        public Segment2D Offset(double distance)
        {
            var n = Normal;
            return new Segment2D(new Point2D(P0.X + n.X * distance, P0.Y + n.Y * distance),
                                 new Point2D(P1.X + n.X * distance, P1.Y + n.Y * distance));
        }

        /// <summary>
        /// Crossing of the lines through two segments. t is the parameter on the first, u on the
        /// second (both unbounded). False, with NaN parameters and no point, when they are parallel.
        /// </summary>
        public static bool IntersectionLineInternal(Segment2D first, Segment2D second, out double t, out double u, out Point2D point)
        {
            double rx = first.P1.X - first.P0.X, ry = first.P1.Y - first.P0.Y;
            double sx = second.P1.X - second.P0.X, sy = second.P1.Y - second.P0.Y;
            double denominator = rx * sy - ry * sx;
            double scale = Math.Sqrt((rx * rx + ry * ry) * (sx * sx + sy * sy));
            if (Math.Abs(denominator) <= ParallelTolerance * scale || scale == 0)
            {
                t = u = double.NaN;
                point = null;
                return false;
            }
            double qx = second.P0.X - first.P0.X, qy = second.P0.Y - first.P0.Y;
            t = (qx * sy - qy * sx) / denominator;
            u = (qx * ry - qy * rx) / denominator;
            point = first.PointAt(t);
            return true;
        }

        /// <summary>True, with the crossing point, when two segments cross within both (ends included).</summary>
        public static bool IntersectionAndT(Segment2D first, Segment2D second, out Point2D point)
        {
            if (IntersectionLineInternal(first, second, out double t, out double u, out point)
                && t >= 0 && t <= 1 && u >= 0 && u <= 1)
                return true;
            point = null;
            return false;
        }

        public object Clone() => new Segment2D((Point2D)P0.Clone(), (Point2D)P1.Clone());

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", P0, P1);
    }
}
