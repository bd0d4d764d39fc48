// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// point entities and point clouds.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class Point : Entity
    {
        public Point(Point3D position) { Vertices = new[] { G.Copy(position) }; }
        public Point(double x, double y, double z) : this(new Point3D(x, y, z)) { }
        public Point(double x, double y) : this(new Point3D(x, y, 0)) { }

        public Point3D Position { get => Vertices[0]; set => Vertices = new[] { value }; }
        public float Size { get; set; } = 1;
    }

    [Serializable]
    public class PointCloud : Entity
    {
        public enum natureType { Shaded, Multicolor }

        public PointCloud(IEnumerable<Point3D> points, float size = 1, natureType nature = natureType.Shaded) { Vertices = points.ToArray(); Size = size; Nature = nature; }

        public natureType Nature { get; set; }
        public float Size { get; set; }
    }
}

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    /// <summary>A point with a colour (the vertices of a multicolour point cloud).</summary>
    [Serializable]
    public class PointRGB : Point3D
    {
        public PointRGB(double x, double y, double z, byte r, byte g, byte b) : base(x, y, z) { R = r; G = g; B = b; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public override object Clone() => new PointRGB(X, Y, Z, R, G, B);
    }
}
