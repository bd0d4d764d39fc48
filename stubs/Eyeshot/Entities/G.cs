// Stand-in for the Eyeshot CAD library (devDept.*), which no registry serves: internal plain
// coordinate arithmetic shared by the entity stand-ins (transformations applied through the
// 4x4 matrix of devDept.Geometry.Transformation, points on planes, tessellation).

namespace devDept.Eyeshot
{
    using System;
    using devDept.Geometry;

    internal static class G
    {
        public static Point3D Copy(Point3D p) => p == null ? null : new Point3D(p.X, p.Y, p.Z);
        public static Point3D P(double x, double y, double z) => new Point3D(x, y, z);
        public static Vector3D V(double x, double y, double z) => new Vector3D(x, y, z);
        public static Vector3D Sub(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3D Add(Point3D p, Vector3D v, double k = 1) => new Point3D(p.X + v.X * k, p.Y + v.Y * k, p.Z + v.Z * k);
        public static double Dot(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3D Cross(Vector3D a, Vector3D b) => new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static double Len(Vector3D v) => Math.Sqrt(Dot(v, v));
        public static double Dist(Point3D a, Point3D b) => Len(Sub(a, b));
        public static Vector3D Unit(Vector3D v) { var l = Len(v); return l == 0 ? new Vector3D(v.X, v.Y, v.Z) : new Vector3D(v.X / l, v.Y / l, v.Z / l); }
        public static Vector3D Mul(Vector3D v, double k) => new Vector3D(v.X * k, v.Y * k, v.Z * k);
        public static Point3D Lerp(Point3D a, Point3D b, double t) => new Point3D(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);

        /// <summary>Point at local coordinates (u, v) of a plane.</summary>
        public static Point3D On(Plane pl, double u, double v)
        {
            var o = pl.Origin; var x = pl.AxisX; var y = pl.AxisY;
            return new Point3D(o.X + x.X * u + y.X * v, o.Y + x.Y * u + y.Y * v, o.Z + x.Z * u + y.Z * v);
        }

        /// <summary>Local coordinates of a point on a plane (x, y) and its height (z).</summary>
        public static void Local(Plane pl, Point3D p, out double u, out double v, out double w)
        {
            var d = Sub(p, pl.Origin);
            u = Dot(d, pl.AxisX); v = Dot(d, pl.AxisY); w = Dot(d, pl.AxisZ);
        }

        public static Transformation Identity() => Matrix(new double[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } });

        public static Transformation Matrix(double[,] m)
        {
            var t = new Transformation();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    t[i, j] = m[i, j];
            return t;
        }

        public static Point3D Tr(Transformation t, Point3D p)
        {
            if (p == null) return null;
            double x = t[0, 0] * p.X + t[0, 1] * p.Y + t[0, 2] * p.Z + t[0, 3];
            double y = t[1, 0] * p.X + t[1, 1] * p.Y + t[1, 2] * p.Z + t[1, 3];
            double z = t[2, 0] * p.X + t[2, 1] * p.Y + t[2, 2] * p.Z + t[2, 3];
            double w = t[3, 0] * p.X + t[3, 1] * p.Y + t[3, 2] * p.Z + t[3, 3];
            if (w != 0 && w != 1) { x /= w; y /= w; z /= w; }
            return new Point3D(x, y, z);
        }

        public static Vector3D TrV(Transformation t, Vector3D v) =>
            new Vector3D(t[0, 0] * v.X + t[0, 1] * v.Y + t[0, 2] * v.Z,
                         t[1, 0] * v.X + t[1, 1] * v.Y + t[1, 2] * v.Z,
                         t[2, 0] * v.X + t[2, 1] * v.Y + t[2, 2] * v.Z);

        /// <summary>Transforms a plane: origin as a point, axes as directions (re-normalised).</summary>
        public static Plane TrPlane(Transformation t, Plane pl)
        {
            var o = Tr(t, pl.Origin);
            var x = TrV(t, pl.AxisX); var y = TrV(t, pl.AxisY);
            var z = Unit(Cross(x, y));
            x = Unit(x); y = Cross(z, x);
            return new Plane(o, x, y);
        }

        /// <summary>Uniform scale factor a transformation applies to lengths in a plane.</summary>
        public static double Scale(Transformation t, Plane pl) => Len(TrV(t, pl.AxisX));

        public static Transformation Move(double dx, double dy, double dz) =>
            Matrix(new double[,] { { 1, 0, 0, dx }, { 0, 1, 0, dy }, { 0, 0, 1, dz }, { 0, 0, 0, 1 } });

        public static Transformation Stretch(Point3D c, double sx, double sy, double sz) =>
            Matrix(new double[,] { { sx, 0, 0, c.X * (1 - sx) }, { 0, sy, 0, c.Y * (1 - sy) }, { 0, 0, sz, c.Z * (1 - sz) }, { 0, 0, 0, 1 } });

        /// <summary>Rotation by an angle (radians) about an axis through a centre (Rodrigues).</summary>
        public static Transformation Turn(double a, Vector3D axis, Point3D c)
        {
            var u = Unit(axis);
            double cs = Math.Cos(a), sn = Math.Sin(a), k = 1 - cs;
            double[,] r =
            {
                { cs + u.X * u.X * k, u.X * u.Y * k - u.Z * sn, u.X * u.Z * k + u.Y * sn, 0 },
                { u.Y * u.X * k + u.Z * sn, cs + u.Y * u.Y * k, u.Y * u.Z * k - u.X * sn, 0 },
                { u.Z * u.X * k - u.Y * sn, u.Z * u.Y * k + u.X * sn, cs + u.Z * u.Z * k, 0 },
                { 0, 0, 0, 1 }
            };
            r[0, 3] = c.X - (r[0, 0] * c.X + r[0, 1] * c.Y + r[0, 2] * c.Z);
            r[1, 3] = c.Y - (r[1, 0] * c.X + r[1, 1] * c.Y + r[1, 2] * c.Z);
            r[2, 3] = c.Z - (r[2, 0] * c.X + r[2, 1] * c.Y + r[2, 2] * c.Z);
            return Matrix(r);
        }

        /// <summary>Number of segments used to tessellate an arc of the given sweep.</summary>
        public static int Slices(double sweep) => Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 36)));
    }
}
