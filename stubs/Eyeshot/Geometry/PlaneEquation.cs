// Stand-in for devDept.Geometry.PlaneEquation of the Eyeshot CAD library, which no registry serves.
// Written from the callers: the implicit form a x + b y + c z + d = 0 of a plane.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class PlaneEquation
    {
        /// <summary>The plane through a point square to a normal (the normal is made unit).</summary>
        public PlaneEquation(Point3D point, Vector3D normal)
        {
            var n = (Vector3D)normal.Clone();
            n.Normalize();
            A = n.X;
            B = n.Y;
            C = n.Z;
            D = -(A * point.X + B * point.Y + C * point.Z);
        }

        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }

        /// <summary>Value of a x + b y + c z + d at a point: the signed distance when (a, b, c) is unit.</summary>
        internal double Evaluate(Point3D p) => A * p.X + B * p.Y + C * p.Z + D;
    }
}
