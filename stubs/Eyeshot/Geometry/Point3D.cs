// Stand-in for devDept.Geometry.Point3D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the arithmetic is real.
// A Point3D is also a Point2D (callers put a Point3D where a Point2D is wanted).
using System;
using System.Globalization;

namespace devDept.Geometry
{
    /// <summary>A point of space. Equality is exact equality of the coordinates.</summary>
    [Serializable]
    public class Point3D : Point2D
    {
        private double z;

        public Point3D()
        {
        }

        public Point3D(double x, double y) : base(x, y)
        {
        }

        public Point3D(double x, double y, double z) : base(x, y)
        {
            this.z = z;
        }

        public Point3D(double[] xyz) : base(xyz)
        {
            this.z = xyz.Length > 2 ? xyz[2] : 0;
        }

        /// <summary>A new point at (0, 0, 0) on every call, so callers may change it.</summary>
        public new static Point3D Origin => new Point3D(0, 0, 0);

        public virtual double Z { get => z; set => z = value; }

        public override double this[int index]
        {
            get => index == 2 ? Z : base[index];
            set
            {
                if (index == 2) Z = value;
                else base[index] = value;
            }
        }

        public double DistanceTo(Point3D other)
        {
            double dx = other.X - X, dy = other.Y - Y, dz = other.Z - Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// The intersection of the line through this point and <paramref name="end"/> with the
        /// line through <paramref name="otherStart"/> and <paramref name="otherEnd"/>: the
        /// parameters of the common point along the first line (0 at this point, 1 at end) and
        /// along the second (0 at otherStart, 1 at otherEnd). Null when the lines are parallel (or
        /// a line is degenerate) or pass each other without meeting.
        /// </summary>
        public (double, double)? GetIntersection(Point3D end, Point3D otherStart, Point3D otherEnd)
        {
            double[] r = { end.X - X, end.Y - Y, end.Z - Z };
            double[] s = { otherEnd.X - otherStart.X, otherEnd.Y - otherStart.Y, otherEnd.Z - otherStart.Z };
            double[] w = { X - otherStart.X, Y - otherStart.Y, Z - otherStart.Z };
            double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
            double a11 = Dot(r, r), a12 = Dot(r, s), a22 = Dot(s, s);
            double denominator = a11 * a22 - a12 * a12;
            if (a11 == 0 || a22 == 0 || Math.Abs(denominator) <= 1e-12 * a11 * a22)
            {
                return null;
            }
            double b1 = Dot(r, w), b2 = Dot(s, w);
            double t = (a12 * b2 - a22 * b1) / denominator;
            double u = (a11 * b2 - a12 * b1) / denominator;
            double dx = X + t * r[0] - (otherStart.X + u * s[0]);
            double dy = Y + t * r[1] - (otherStart.Y + u * s[1]);
            double dz = Z + t * r[2] - (otherStart.Z + u * s[2]);
            double tolerance = 1e-7 * Math.Max(1, Math.Max(Math.Sqrt(a11), Math.Sqrt(a22)));
            if (Math.Sqrt(dx * dx + dy * dy + dz * dz) > tolerance)
            {
                return null;
            }
            return (t, u);
        }

        /// <summary>Distance to the nearest point of a segment.</summary>
        public double DistanceTo(Segment3D segment)
        {
            return DistanceTo(segment.PointAt(segment.ClosestPointTo(this)));
        }

        /// <summary>Foot of the perpendicular from this point on the line of the segment.</summary>
        public Point3D ProjectTo(Segment3D segment)
        {
            return segment.PointAt(segment.Project(this));
        }

        /// <summary>True when the two points lie within tolerance of each other.</summary>
        public static bool AreEqual(Point3D a, Point3D b, double tolerance)
        {
            return a.DistanceTo(b) <= tolerance;
        }

        public override void TransformBy(Transformation transformation)
        {
            transformation.Apply(X, Y, Z, 1, out double tx, out double ty, out double tz);
            X = tx;
            Y = ty;
            Z = tz;
        }

        public override double[] ToArray() => new[] { X, Y, Z };

        public override object Clone() => new Point3D(X, Y, Z);

        public static Point3D operator +(Point3D a, Vector3D v) => new Point3D(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
        public static Point3D operator -(Point3D a, Vector3D v) => new Point3D(a.X - v.X, a.Y - v.Y, a.Z - v.Z);

        public override bool Equals(Point2D other)
        {
            // Any Point3D-derived point (a vector, a B-rep vertex...) with the same coordinates is equal.
            return other is Point3D p && X == p.X && Y == p.Y && Z == p.Z;
        }

        public override bool Equals(object obj) => Equals(obj as Point2D);

        public override bool Equals(Point2D other, double tolerance)
        {
            return base.Equals(other, tolerance) && Math.Abs(Z - (other is Point3D p ? p.Z : 0)) <= tolerance;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ Z.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
        }
    }
}
