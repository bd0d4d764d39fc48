// Stand-in for devDept.Geometry.Quaternion of the Eyeshot CAD library, which no registry serves.
// Written from the callers (a camera's rotation, turned by axis and angle in degrees); real algebra.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Quaternion : ICloneable
    {
        public Quaternion()
        {
            W = 1;
        }

        public Quaternion(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>The turn by an angle in degrees about an axis.</summary>
        public Quaternion(Vector3D axis, double angleInDegrees)
        {
            var a = (Vector3D)axis.Clone();
            a.Normalize();
            double half = Utility.DegToRad(angleInDegrees) / 2;
            double s = Math.Sin(half);
            X = a.X * s;
            Y = a.Y * s;
            Z = a.Z * s;
            W = Math.Cos(half);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        /// <summary>Hamilton product: (a * b) turns by b first, then by a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }

        public object Clone() => new Quaternion(X, Y, Z, W);

        public override bool Equals(object obj) => obj is Quaternion q && q.X == X && q.Y == Y && q.Z == Z && q.W == W;

        public override int GetHashCode()
        {
            unchecked
            {
                return (((((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397) ^ Z.GetHashCode()) * 397) ^ W.GetHashCode();
            }
        }
    }
}
