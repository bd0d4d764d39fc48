// Stand-in for geometry3Sharp (g3), which no registry here serves: the small vector, index and
// segment types 001_App's quad mesher (TriangleMeshBuilder) uses, computing for real.
using System;

namespace g3
{
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.x + b.x, a.y + b.y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);
        public static Vector2d operator *(Vector2d a, double f) => new Vector2d(a.x * f, a.y * f);
        public static Vector2d operator /(Vector2d a, double f) => new Vector2d(a.x / f, a.y / f);

        public double Dot(Vector2d b) => x * b.x + y * b.y;

        public override string ToString() => $"{x}, {y}";
    }

    public struct Vector3d
    {
        public double x;
        public double y;
        public double z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly Vector3d Zero = new Vector3d(0, 0, 0);

        public double Length => Math.Sqrt(x * x + y * y + z * z);

        /// <summary>This vector scaled to length 1 (the zero vector stays zero).</summary>
        public Vector3d Normalized => Length > 0 ? this / Length : Zero;

        public double Dot(Vector3d b) => x * b.x + y * b.y + z * b.z;

        public double Distance(Vector3d b) => (this - b).Length;

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3d operator *(Vector3d a, double f) => new Vector3d(a.x * f, a.y * f, a.z * f);
        public static Vector3d operator /(Vector3d a, double f) => new Vector3d(a.x / f, a.y / f, a.z / f);

        public override string ToString() => $"{x}, {y}, {z}";
    }

    /// <summary>Two indices: an edge's vertices.</summary>
    public struct Index2i
    {
        public int a;
        public int b;

        public Index2i(int a, int b)
        {
            this.a = a;
            this.b = b;
        }
    }

    /// <summary>Three indices: a triangle's vertices, or its three neighbouring triangles.</summary>
    public struct Index3i
    {
        public int a;
        public int b;
        public int c;

        public Index3i(int a, int b, int c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public int[] array => new[] { a, b, c };
    }

    public struct Segment2d
    {
        public Vector2d P0;
        public Vector2d P1;

        public Segment2d(Vector2d p0, Vector2d p1)
        {
            P0 = p0;
            P1 = p1;
        }

        /// <summary>The point at t along the segment, 0 at P0 and 1 at P1.</summary>
        public Vector2d PointAt(double t) => P0 + (P1 - P0) * t;

        /// <summary>The squared distance from pt to the segment; t is where its nearest point lies (0 to 1).</summary>
        public double DistanceSquared(Vector2d pt, out double t)
        {
            Vector2d d = P1 - P0;
            double lengthSquared = d.Dot(d);
            t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, (pt - P0).Dot(d) / lengthSquared)) : 0;
            Vector2d offset = pt - PointAt(t);
            return offset.Dot(offset);
        }
    }
}
