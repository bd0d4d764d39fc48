// Stand-in for devDept.Geometry.Vector3D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the arithmetic is real.
// A Vector3D is also a Point3D (callers pass a vector where a point is wanted and cast one to the other).
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Vector3D : Point3D
    {
        /// <summary>Tolerance on the angle, in radians, under which two directions count as the same.</summary>
        private const double AngularTolerance = 1e-9;

        public Vector3D()
        {
        }

        public Vector3D(double x, double y) : base(x, y)
        {
        }

        public Vector3D(double x, double y, double z) : base(x, y, z)
        {
        }

        public Vector3D(double[] xyz) : base(xyz)
        {
        }

        /// <summary>The vector from one point to another.</summary>
        public Vector3D(Point3D from, Point3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
        {
        }

        /// <summary>New unit vectors on every call, so callers may change them.</summary>
        public static Vector3D AxisX => new Vector3D(1, 0, 0);
        public static Vector3D AxisY => new Vector3D(0, 1, 0);
        public static Vector3D AxisZ => new Vector3D(0, 0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>The length, read as the diagonal of a box whose sides are this vector's components.</summary>
        public double Diagonal => Length;

        /// <summary>Angle between the vector and the XY plane, in [-π/2, π/2] (positive when Z is).</summary>
        public double AngleFromXY
        {
            get
            {
                double l = Length;
                return l == 0 ? 0 : Math.Asin(Math.Max(-1, Math.Min(1, Z / l)));
            }
        }

        /// <summary>Angle of the vector's projection on the XY plane, from the X axis, in (-π, π].</summary>
        public double AngleInXY => Math.Atan2(Y, X);

        /// <summary>Scales this vector to unit length (a zero vector stays zero).</summary>
        public void Normalize()
        {
            double l = Length;
            if (l > 0)
            {
                X /= l;
                Y /= l;
                Z /= l;
            }
        }

        /// <summary>Turns this vector around.</summary>
        public void Negate()
        {
            X = -X;
            Y = -Y;
            Z = -Z;
        }

        public static Vector3D Cross(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double Dot(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>The vector from b to a.</summary>
        public static Vector3D Subtract(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        /// <summary>Unsigned angle between two vectors, in [0, π].</summary>
        public static double AngleBetween(Vector3D a, Vector3D b)
        {
            return Math.Atan2(Cross(a, b).Length, Dot(a, b));
        }

        /// <summary>
        /// True when the two vectors run the same way within an angle in radians (callers test
        /// AreOpposite separately for the reverse way).
        /// </summary>
        public static bool AreParallel(Vector3D a, Vector3D b, double tolerance) => AngleBetween(a, b) <= tolerance;

        /// <summary>True when the two directions are the same.</summary>
        public static bool AreCoincident(Vector3D a, Vector3D b) => AreCoincident(a, b, AngularTolerance);

        public static bool AreCoincident(Vector3D a, Vector3D b, double tolerance) => AngleBetween(a, b) <= tolerance;

        /// <summary>True when the two directions are opposite.</summary>
        public static bool AreOpposite(Vector3D a, Vector3D b) => AreOpposite(a, b, AngularTolerance);

        public static bool AreOpposite(Vector3D a, Vector3D b, double tolerance) => Math.PI - AngleBetween(a, b) <= tolerance;

        /// <summary>Turns this vector by the transformation (translation left out).</summary>
        public override void TransformBy(Transformation transformation)
        {
            transformation.Apply(X, Y, Z, 0, out double tx, out double ty, out double tz);
            X = tx;
            Y = ty;
            Z = tz;
        }

        public override object Clone() => new Vector3D(X, Y, Z);

        public static Vector3D operator *(Vector3D a, double s) => new Vector3D(a.X * s, a.Y * s, a.Z * s);
        public static Vector3D operator *(double s, Vector3D a) => new Vector3D(a.X * s, a.Y * s, a.Z * s);
    }
}
