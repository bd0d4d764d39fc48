// Stand-in for devDept.Geometry.Point2D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the arithmetic is real.
using System;
using System.Globalization;

namespace devDept.Geometry
{
    /// <summary>
    /// A point of the plane. Equality is exact equality of the coordinates; a plane point never
    /// equals a space point (Point3D and the types derived from it compare by X, Y, Z).
    /// </summary>
    [Serializable]
    public class Point2D : ICloneable, IEquatable<Point2D>
    {
        private double x;
        private double y;

        public Point2D()
        {
        }

        public Point2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public Point2D(double[] xy)
        {
            this.x = xy.Length > 0 ? xy[0] : 0;
            this.y = xy.Length > 1 ? xy[1] : 0;
        }

        /// <summary>A new point at (0, 0) on every call, so callers may change it.</summary>
        public static Point2D Origin => new Point2D(0, 0);

        public virtual double X { get => x; set => x = value; }
        public virtual double Y { get => y; set => y = value; }

        public virtual double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>Plane distance between this point and another.</summary>
        public double DistanceTo(Point2D other)
        {
            double dx = other.X - X, dy = other.Y - Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Distance to the nearest point of a segment.</summary>
        public double DistanceTo(Segment2D segment)
        {
            return segment.DistanceTo(this);
        }

        /// <summary>
        /// The intersection of the line through this point and <paramref name="end"/> with the
        /// line through <paramref name="otherStart"/> and <paramref name="otherEnd"/>: the
        /// parameter along the first line (0 at this point, 1 at end) and the point. Null when the
        /// lines are parallel (or a line is degenerate), and, unless <paramref name="asLines"/>,
        /// when the point lies outside either segment.
        /// </summary>
        public (double, Point2D)? GetIntersection(Point2D end, Point2D otherStart, Point2D otherEnd, bool asLines)
        {
            double rx = end.X - X, ry = end.Y - Y;
            double sx = otherEnd.X - otherStart.X, sy = otherEnd.Y - otherStart.Y;
            double denominator = rx * sy - ry * sx;
            double scale = Math.Sqrt(rx * rx + ry * ry) * Math.Sqrt(sx * sx + sy * sy);
            if (scale == 0 || Math.Abs(denominator) <= 1e-12 * scale)
            {
                return null;
            }
            double qx = otherStart.X - X, qy = otherStart.Y - Y;
            double t = (qx * sy - qy * sx) / denominator;
            double u = (qx * ry - qy * rx) / denominator;
            const double eps = 1e-9;
            if (!asLines && (t < -eps || t > 1 + eps || u < -eps || u > 1 + eps))
            {
                return null;
            }
            return (t, new Point2D(X + t * rx, Y + t * ry));
        }

        /// <summary>Moves this point by the transformation (its Z taken as 0).</summary>
        public virtual void TransformBy(Transformation transformation)
        {
            transformation.Apply(X, Y, 0, 1, out double tx, out double ty, out _);
            X = tx;
            Y = ty;
        }

        public virtual double[] ToArray() => new[] { X, Y };

        public virtual object Clone() => new Point2D(X, Y);

        public static bool operator ==(Point2D a, Point2D b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(Point2D a, Point2D b) => !(a == b);

        public virtual bool Equals(Point2D other)
        {
            return !(other is null) && !(other is Point3D) && X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj) => Equals(obj as Point2D);

        /// <summary>True when each coordinate differs by at most the tolerance.</summary>
        public virtual bool Equals(Point2D other, double tolerance)
        {
            return !(other is null) && Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (X.GetHashCode() * 397) ^ Y.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
        }
    }
}
