// Stand-in for the ready-made transformations of devDept.Geometry (Eyeshot CAD library, which no
// registry serves): Translation, Rotation, Scaling, Mirror. Written from the callers; real matrices.
using System;

namespace devDept.Geometry
{
    /// <summary>A move by a vector.</summary>
    [Serializable]
    public class Translation : Transformation
    {
        public Translation(double dx, double dy, double dz)
        {
            this[0, 3] = dx;
            this[1, 3] = dy;
            this[2, 3] = dz;
        }

        public Translation(Vector3D v) : this(v.X, v.Y, v.Z)
        {
        }

        public Translation(Vector2D v) : this(v.X, v.Y, 0)
        {
        }
    }

    /// <summary>A turn by an angle in radians about an axis, counter-clockwise seen from the axis tip.</summary>
    [Serializable]
    public class Rotation : Transformation
    {
        /// <summary>About an axis through the origin.</summary>
        public Rotation(double angle, Vector3D axis)
        {
            var a = (Vector3D)axis.Clone();
            a.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = a.X, y = a.Y, z = a.Z;
            // Rodrigues' rotation formula.
            this[0, 0] = t * x * x + c;
            this[0, 1] = t * x * y - s * z;
            this[0, 2] = t * x * z + s * y;
            this[1, 0] = t * x * y + s * z;
            this[1, 1] = t * y * y + c;
            this[1, 2] = t * y * z - s * x;
            this[2, 0] = t * x * z - s * y;
            this[2, 1] = t * y * z + s * x;
            this[2, 2] = t * z * z + c;
        }

        /// <summary>About an axis through the given center.</summary>
        public Rotation(double angle, Vector3D axis, Point3D center) : this(angle, axis)
        {
            AroundCenter(center);
        }
    }

    /// <summary>A scaling about a center, with one factor per axis.</summary>
    [Serializable]
    public class Scaling : Transformation
    {
        public Scaling(Point3D center, double factorX, double factorY, double factorZ)
        {
            this[0, 0] = factorX;
            this[1, 1] = factorY;
            this[2, 2] = factorZ;
            AroundCenter(center);
        }
    }

    /// <summary>A reflection through a plane.</summary>
    [Serializable]
    public class Mirror : Transformation
    {
        public Mirror(Plane plane)
        {
            var n = (Vector3D)plane.AxisZ.Clone();
            n.Normalize();
            double[] nv = { n.X, n.Y, n.Z };
            // Householder reflection I - 2 n n^T, then moved to pass through the plane's origin.
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    this[i, j] = (i == j ? 1 : 0) - 2 * nv[i] * nv[j];
            AroundCenter(plane.Origin);
        }
    }
}
