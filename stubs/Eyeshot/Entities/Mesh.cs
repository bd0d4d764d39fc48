// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// triangle meshes and the other faceted entities, holding their vertices and triangles and
// building boxes, spheres and extrusions for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    /// <summary>Three vertex indices of a mesh triangle.</summary>
    [Serializable]
    public class IndexTriangle : ICloneable
    {
        public IndexTriangle(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
        public int V1 { get; set; }
        public int V2 { get; set; }
        public int V3 { get; set; }
        public object Clone() => new IndexTriangle(V1, V2, V3);
    }

    [Serializable]
    public class Mesh : Entity
    {
        public enum natureType { Plain, Smooth, ColorPlain, ColorSmooth, MulticolorPlain, MulticolorSmooth, RichPlain, RichSmooth }
        public enum edgeStyleType { None, Free, Boundaries, Sharp, Full }

        public Mesh() : this(new Point3D[0], new IndexTriangle[0]) { }
        public Mesh(IList<Point3D> vertices, IList<IndexTriangle> triangles, natureType nature = natureType.Plain)
        { Vertices = vertices.ToArray(); Triangles = triangles.ToArray(); NatureType = nature; }

        public IndexTriangle[] Triangles { get; set; }
        public natureType NatureType { get; set; }
        public edgeStyleType EdgeStyle { get; set; } = edgeStyleType.Sharp;

        protected override void CopyGeometryFrom(Entity source)
        {
            base.CopyGeometryFrom(source);
            Triangles = Triangles?.Select(t => (IndexTriangle)t.Clone()).ToArray();
        }

        /// <summary>A box with one corner at the origin.</summary>
        public static Mesh CreateBox(double width, double depth, double height, natureType nature = natureType.Plain)
        {
            var base0 = new[] { new Point3D(0, 0, 0), new Point3D(width, 0, 0), new Point3D(width, depth, 0), new Point3D(0, depth, 0), new Point3D(0, 0, 0) };
            return Extrude(base0, new Vector3D(0, 0, height), nature);
        }

        /// <summary>A UV sphere centred at the origin.</summary>
        public static Mesh CreateSphere(double radius, int slices, int stacks, natureType nature = natureType.Smooth)
        {
            var v = new List<Point3D>(); var t = new List<IndexTriangle>();
            for (int i = 0; i <= stacks; i++)
            {
                double phi = Math.PI * i / stacks;
                for (int j = 0; j <= slices; j++)
                {
                    double th = 2 * Math.PI * j / slices;
                    v.Add(new Point3D(radius * Math.Sin(phi) * Math.Cos(th), radius * Math.Sin(phi) * Math.Sin(th), radius * Math.Cos(phi)));
                }
            }
            for (int i = 0; i < stacks; i++)
                for (int j = 0; j < slices; j++)
                {
                    int a = i * (slices + 1) + j, b = a + slices + 1;
                    t.Add(new IndexTriangle(a, b, a + 1)); t.Add(new IndexTriangle(a + 1, b, b + 1));
                }
            return new Mesh(v, t, nature);
        }

        /// <summary>An arrow along +Z from the origin: a shaft of the given radius and length and a cone head.</summary>
        public static Mesh CreateArrow(double shaftRadius, double shaftLength, double headRadius, double headLength, int slices, natureType nature = natureType.Smooth)
        {
            var v = new List<Point3D>(); var t = new List<IndexTriangle>();
            for (int j = 0; j < slices; j++)
            {
                double th = 2 * Math.PI * j / slices, c = Math.Cos(th), s = Math.Sin(th);
                v.Add(new Point3D(shaftRadius * c, shaftRadius * s, 0)); v.Add(new Point3D(shaftRadius * c, shaftRadius * s, shaftLength));
                v.Add(new Point3D(headRadius * c, headRadius * s, shaftLength));
            }
            int tip = v.Count; v.Add(new Point3D(0, 0, shaftLength + headLength));
            for (int j = 0; j < slices; j++)
            {
                int a = 3 * j, b = 3 * ((j + 1) % slices);
                t.Add(new IndexTriangle(a, b, a + 1)); t.Add(new IndexTriangle(b, b + 1, a + 1));
                t.Add(new IndexTriangle(a + 2, b + 2, tip));
            }
            return new Mesh(v, t, nature);
        }

        /// <summary>Sweeps a polyline along a vector; closed profiles are capped.</summary>
        internal static Mesh Extrude(Point3D[] profile, Vector3D amount, natureType nature)
        {
            var p = profile.ToList();
            bool closed = p.Count > 2 && G.Dist(p[0], p[p.Count - 1]) < 1e-12;
            if (closed) p.RemoveAt(p.Count - 1);
            int n = p.Count;
            var v = new List<Point3D>(p.Select(G.Copy)); v.AddRange(p.Select(q => G.Add(q, amount)));
            var t = new List<IndexTriangle>();
            int segs = closed ? n : n - 1;
            for (int i = 0; i < segs; i++)
            {
                int a = i, b = (i + 1) % n;
                t.Add(new IndexTriangle(a, b, b + n)); t.Add(new IndexTriangle(a, b + n, a + n));
            }
            if (closed)
                for (int i = 1; i + 1 < n; i++)
                {
                    t.Add(new IndexTriangle(0, i + 1, i));
                    t.Add(new IndexTriangle(n, n + i, n + i + 1));
                }
            return new Mesh(v, t, nature);
        }

        /// <summary>Turns a flat mesh into a closed one: the faces moved by the vector, joined by side walls along the free edges.</summary>
        public void ExtrudePlanar(Vector3D amount)
        {
            int n = Vertices.Length;
            var v = Vertices.ToList(); v.AddRange(Vertices.Select(p => G.Add(p, amount)));
            var t = Triangles.Select(x => new IndexTriangle(x.V1, x.V3, x.V2)).ToList();
            t.AddRange(Triangles.Select(x => new IndexTriangle(x.V1 + n, x.V2 + n, x.V3 + n)));
            var edges = new Dictionary<(int, int), int>();
            foreach (var x in Triangles)
                foreach (var e in new[] { (x.V1, x.V2), (x.V2, x.V3), (x.V3, x.V1) })
                {
                    var k = e.Item1 < e.Item2 ? e : (e.Item2, e.Item1);
                    edges[k] = edges.TryGetValue(k, out var c) ? c + 1 : 1;
                }
            foreach (var x in Triangles)
                foreach (var (a, b) in new[] { (x.V1, x.V2), (x.V2, x.V3), (x.V3, x.V1) })
                    if (edges[a < b ? (a, b) : (b, a)] == 1) { t.Add(new IndexTriangle(a, b, b + n)); t.Add(new IndexTriangle(a, b + n, a + n)); }
            Vertices = v.ToArray(); Triangles = t.ToArray();
        }
        public void ExtrudePlanar(double dx, double dy, double dz) => ExtrudePlanar(new Vector3D(dx, dy, dz));

        /// <summary>The same triangles as a solid.</summary>
        public Solid ConvertToSolid() { var s = new Solid(Vertices, Triangles); s.CopyAttributes(this); return s; }
    }

    /// <summary>A closed triangulated solid made of portions.</summary>
    [Serializable]
    public class Solid : Entity
    {
        [Serializable]
        public class Portion : Mesh
        {
            public Portion(IList<Point3D> vertices, IList<IndexTriangle> triangles) : base(vertices, triangles) { }
            /// <summary>The vertices used by the triangles, in first-use order.</summary>
            public Point3D[] PackVertices()
            {
                var used = new List<int>();
                foreach (var t in Triangles) foreach (var i in new[] { t.V1, t.V2, t.V3 }) if (!used.Contains(i)) used.Add(i);
                return used.Select(i => Vertices[i]).ToArray();
            }
        }

        public Solid(IList<Point3D> vertices, IList<IndexTriangle> triangles)
        {
            Portions = new List<Portion> { new Portion(vertices, triangles) };
            Vertices = vertices.ToArray();
        }

        public List<Portion> Portions { get; set; }

        public override void TransformBy(Transformation xform) { base.TransformBy(xform); foreach (var p in Portions) p.TransformBy(xform); }
        protected override void CopyGeometryFrom(Entity source) { base.CopyGeometryFrom(source); Portions = Portions.Select(p => (Portion)p.Clone()).ToList(); }

        public Mesh ConvertToMesh(bool regen = false)
        {
            var v = new List<Point3D>(); var t = new List<IndexTriangle>();
            foreach (var p in Portions)
            {
                int o = v.Count; v.AddRange(p.Vertices.Select(G.Copy));
                t.AddRange(p.Triangles.Select(x => new IndexTriangle(x.V1 + o, x.V2 + o, x.V3 + o)));
            }
            var m = new Mesh(v, t); m.CopyAttributes(this); return m;
        }
    }

    /// <summary>A four-sided face.</summary>
    [Serializable]
    public class Quad : Entity
    {
        public Quad(Point3D p0, Point3D p1, Point3D p2, Point3D p3) { Vertices = new[] { p0, p1, p2, p3 }; }
        public int VisibleEdgeFlag { get; set; } = 15;
    }

    /// <summary>A three-sided face.</summary>
    [Serializable]
    public class Triangle : Entity
    {
        public Triangle(Point3D p0, Point3D p1, Point3D p2) { Vertices = new[] { p0, p1, p2 }; }
        public int VisibleEdgeFlag { get; set; } = 7;
    }

    /// <summary>A finite-element bar drawn as a mesh.</summary>
    [Serializable]
    public class Bar : Mesh
    {
        public Bar(Point3D p0, Point3D p1, double radius, int slices) : base()
        {
            var m = Extrude(new Circle(new Plane(p0, G.Sub(p1, p0)), radius).Tessellate(), G.Sub(p1, p0), natureType.Smooth);
            Vertices = m.Vertices; Triangles = m.Triangles;
        }
    }

    /// <summary>A finite-element joint drawn as a sphere.</summary>
    [Serializable]
    public class Joint : Mesh
    {
        public Joint(Point3D center, double radius, int slices) : base()
        {
            var m = CreateSphere(radius, slices, slices); m.Translate(center.X, center.Y, center.Z);
            Vertices = m.Vertices; Triangles = m.Triangles;
        }
    }

    /// <summary>A finite-element mesh (its faces as triangles).</summary>
    [Serializable]
    public class FemMesh : Mesh
    {
        public FemMesh(IList<Point3D> vertices, IList<IndexTriangle> triangles) : base(vertices, triangles) { }
        public Mesh ConvertToMesh(bool colored) { var m = new Mesh(Vertices.Select(G.Copy).ToList(), Triangles); m.CopyAttributes(this); return m; }
    }

    /// <summary>An image placed on a plane.</summary>
    [Serializable]
    public class Picture : Entity
    {
        public Picture(Plane plane, double width, double height, System.Drawing.Image image)
        { Plane = plane; Width = width; Height = height; Image = image; Vertices = new[] { plane.Origin, G.On(plane, width, 0), G.On(plane, width, height), G.On(plane, 0, height) }; }
        public Plane Plane { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public System.Drawing.Image Image { get; set; }
        public override void TransformBy(Transformation xform) { base.TransformBy(xform); Plane = G.TrPlane(xform, Plane); }
    }
}
