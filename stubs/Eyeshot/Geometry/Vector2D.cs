// Stand-in for devDept.Geometry.Vector2D of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the arithmetic is real.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Vector2D : ICloneable
    {
        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>The vector from one point to another.</summary>
        public Vector2D(Point2D from, Point2D to) : this(to.X - from.X, to.Y - from.Y)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }

        public double Length => Math.Sqrt(X * X + Y * Y);

        /// <summary>Direction angle measured from the X axis, counter-clockwise, in [0, 2π).</summary>
        public double Angle
        {
            get
            {
                double a = Math.Atan2(Y, X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        /// <summary>Scales this vector to unit length (a zero vector stays zero).</summary>
        public void Normalize()
        {
            double l = Length;
            if (l > 0)
            {
                X /= l;
                Y /= l;
            }
        }

        /// <summary>Turns this vector around.</summary>
        public void Reverse()
        {
            X = -X;
            Y = -Y;
        }

        /// <summary>Unsigned angle between two vectors, in [0, π].</summary>
        public static double AngleBetween(Vector2D a, Vector2D b)
        {
            return Math.Abs(SignedAngleBetween(a, b));
        }

        /// <summary>Angle turning a onto b, counter-clockwise positive, in (-π, π].</summary>
        public static double SignedAngleBetween(Vector2D a, Vector2D b)
        {
            double cross = a.X * b.Y - a.Y * b.X;
            double dot = a.X * b.X + a.Y * b.Y;
            return Math.Atan2(cross, dot);
        }

        public object Clone() => new Vector2D(X, Y);

        public static Vector2D operator +(Vector2D a, Vector2D b) => new Vector2D(a.X + b.X, a.Y + b.Y);
        public static Vector2D operator *(Vector2D a, double s) => new Vector2D(a.X * s, a.Y * s);
    }
}
