// Stand-in for devDept.Geometry.Point4D of the Eyeshot CAD library, which no registry serves.
// Written from the callers: a weighted (homogeneous) control point, X, Y, Z already multiplied by W.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Point4D
    {
        public Point4D()
        {
        }

        public Point4D(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        /// <summary>The Cartesian point: the weighted coordinates divided by the weight.</summary>
        public static explicit operator Point3D(Point4D p)
        {
            double w = p.W == 0 ? 1 : p.W;
            return new Point3D(p.X / w, p.Y / w, p.Z / w);
        }
    }
}
