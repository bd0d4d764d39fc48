// Stand-in for devDept.Geometry.Transformation of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the matrix algebra is real.
// A 4x4 matrix acting on column vectors: p' = M * p, so (A * B) applies B first, then A.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Transformation : ICloneable
    {
        private double[,] matrix = new double[4, 4];

        /// <summary>The identity.</summary>
        public Transformation()
        {
            Identity();
        }

        /// <summary>The frame with the given origin and axes, mapping local coordinates to world ones.</summary>
        public Transformation(Point3D origin, Vector3D axisX, Vector3D axisY, Vector3D axisZ)
        {
            SetFrame(origin, axisX, axisY, axisZ);
        }

        private Transformation(double[,] values)
        {
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    matrix[i, j] = values[i, j];
        }

        public double this[int row, int column]
        {
            get => matrix[row, column];
            set => matrix[row, column] = value;
        }

        private void Identity()
        {
            matrix = new double[4, 4];
            for (int i = 0; i < 4; i++)
                matrix[i, i] = 1;
        }

        internal void SetFrame(Point3D origin, Vector3D axisX, Vector3D axisY, Vector3D axisZ)
        {
            Identity();
            double[] o = { origin.X, origin.Y, origin.Z };
            double[] x = { axisX.X, axisX.Y, axisX.Z };
            double[] y = { axisY.X, axisY.Y, axisY.Z };
            double[] z = { axisZ.X, axisZ.Y, axisZ.Z };
            for (int i = 0; i < 3; i++)
            {
                matrix[i, 0] = x[i];
                matrix[i, 1] = y[i];
                matrix[i, 2] = z[i];
                matrix[i, 3] = o[i];
            }
        }

        /// <summary>
        /// Makes this the rigid move that carries the frame of one plane onto the frame of another:
        /// a point given in the first plane's frame lands at the same coordinates in the second.
        /// </summary>
        public void Rotation(Plane from, Plane to)
        {
            var fromFrame = new Transformation(from.Origin, from.AxisX, from.AxisY, from.AxisZ);
            var toFrame = new Transformation(to.Origin, to.AxisX, to.AxisY, to.AxisZ);
            fromFrame.Invert();
            matrix = (toFrame * fromFrame).matrix;
        }

        /// <summary>
        /// The arbitrary axis rule of the DXF format: the X axis of the object coordinate system
        /// of a normal is WorldY x N when N is close to the world Z axis (|Nx| and |Ny| below 1/64),
        /// otherwise WorldZ x N; Y is N x X.
        /// </summary>
        public static void AutocadOCS(Vector3D normal, out Vector3D axisX, out Vector3D axisY)
        {
            var n = (Vector3D)normal.Clone();
            n.Normalize();
            const double limit = 1.0 / 64.0;
            axisX = Math.Abs(n.X) < limit && Math.Abs(n.Y) < limit
                ? Vector3D.Cross(Vector3D.AxisY, n)
                : Vector3D.Cross(Vector3D.AxisZ, n);
            axisX.Normalize();
            axisY = Vector3D.Cross(n, axisX);
            axisY.Normalize();
        }

        /// <summary>Replaces this by its inverse (Gauss-Jordan elimination with partial pivoting).</summary>
        public void Invert()
        {
            var a = (double[,])matrix.Clone();
            var inv = new double[4, 4];
            for (int i = 0; i < 4; i++)
                inv[i, i] = 1;
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++)
                    if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
                        pivot = r;
                if (a[pivot, c] == 0)
                    throw new InvalidOperationException("The transformation cannot be inverted.");
                if (pivot != c)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        (a[c, k], a[pivot, k]) = (a[pivot, k], a[c, k]);
                        (inv[c, k], inv[pivot, k]) = (inv[pivot, k], inv[c, k]);
                    }
                }
                double d = a[c, c];
                for (int k = 0; k < 4; k++)
                {
                    a[c, k] /= d;
                    inv[c, k] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    if (f == 0) continue;
                    for (int k = 0; k < 4; k++)
                    {
                        a[r, k] -= f * a[c, k];
                        inv[r, k] -= f * inv[c, k];
                    }
                }
            }
            matrix = inv;
        }

        /// <summary>Makes this act about a center instead of the origin: T(c) * M * T(-c).</summary>
        internal void AroundCenter(Point3D center)
        {
            double[] c = { center.X, center.Y, center.Z };
            for (int i = 0; i < 3; i++)
            {
                double moved = matrix[i, 0] * c[0] + matrix[i, 1] * c[1] + matrix[i, 2] * c[2];
                matrix[i, 3] += c[i] - moved;
            }
        }

        /// <summary>Applies the matrix to (x, y, z, w); w = 1 for a point, 0 for a direction.</summary>
        internal void Apply(double x, double y, double z, double w, out double tx, out double ty, out double tz)
        {
            tx = matrix[0, 0] * x + matrix[0, 1] * y + matrix[0, 2] * z + matrix[0, 3] * w;
            ty = matrix[1, 0] * x + matrix[1, 1] * y + matrix[1, 2] * z + matrix[1, 3] * w;
            tz = matrix[2, 0] * x + matrix[2, 1] * y + matrix[2, 2] * z + matrix[2, 3] * w;
            if (w != 0)
            {
                double tw = matrix[3, 0] * x + matrix[3, 1] * y + matrix[3, 2] * z + matrix[3, 3] * w;
                if (tw != 0 && tw != 1)
                {
                    tx /= tw;
                    ty /= tw;
                    tz /= tw;
                }
            }
        }

        public virtual object Clone() => new Transformation(matrix);

        public static Transformation operator *(Transformation a, Transformation b)
        {
            var m = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++)
                        s += a.matrix[i, k] * b.matrix[k, j];
                    m[i, j] = s;
                }
            return new Transformation(m);
        }

        public static Point3D operator *(Transformation t, Point3D p)
        {
            t.Apply(p.X, p.Y, p.Z, 1, out double x, out double y, out double z);
            return new Point3D(x, y, z);
        }

        public static Vector3D operator *(Transformation t, Vector3D v)
        {
            t.Apply(v.X, v.Y, v.Z, 0, out double x, out double y, out double z);
            return new Vector3D(x, y, z);
        }
    }
}
