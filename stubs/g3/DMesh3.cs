// Stand-in for geometry3Sharp (g3), which no registry here serves: a triangle mesh with the members
// 001_App's quad mesher calls (add and move vertices, add triangles, walk edges and neighbours,
// find boundary vertices, compact), computing for real. Removed vertices and triangles leave gaps
// in the ids until CompactInPlace.
using System.Collections.Generic;
using System.Linq;

namespace g3
{
    public class DMesh3
    {
        private readonly List<Vector3d> vertices = new List<Vector3d>();
        private readonly List<bool> vertexAlive = new List<bool>();
        private readonly List<Index3i> triangles = new List<Index3i>();
        private readonly List<bool> triangleAlive = new List<bool>();

        // Edges, made again from the triangles after each change: the vertex pair (smaller first)
        // and the one or two triangles on it.
        private List<(int a, int b)> edges;
        private Dictionary<(int a, int b), List<int>> edgeTriangles;
        private Dictionary<int, List<(int a, int b)>> vertexEdges;

        /// <summary>The flags ask for normals, colours, UVs and groups per vertex or triangle; this mesh keeps none of them.</summary>
        public DMesh3(bool bWantNormals, bool bWantColors, bool bWantUVs, bool bWantTriGroups)
        {
        }

        public int AppendVertex(Vector3d v)
        {
            vertices.Add(v);
            vertexAlive.Add(true);
            return vertices.Count - 1;
        }

        /// <summary>Adds the triangle a, b, c and gives its id, or -1 when two corners are the same vertex.</summary>
        public int AppendTriangle(int a, int b, int c)
        {
            if (a == b || b == c || a == c)
            {
                return -1;
            }
            triangles.Add(new Index3i(a, b, c));
            triangleAlive.Add(true);
            edges = null;
            return triangles.Count - 1;
        }

        public Vector3d GetVertex(int vid) => vertices[vid];

        public void SetVertex(int vid, Vector3d v)
        {
            vertices[vid] = v;
        }

        public Index3i GetTriangle(int tid) => triangles[tid];

        public IEnumerable<int> VertexIndices() => Enumerable.Range(0, vertices.Count).Where(i => vertexAlive[i]).ToList();

        public IEnumerable<int> TriangleIndices() => Enumerable.Range(0, triangles.Count).Where(i => triangleAlive[i]).ToList();

        public IEnumerable<int> EdgeIndices() => Enumerable.Range(0, Edges.Count);

        /// <summary>The edge's two vertex ids.</summary>
        public Index2i GetEdgeV(int eid) => new Index2i(Edges[eid].a, Edges[eid].b);

        /// <summary>For each side of the triangle (ab, bc, ca), the triangle across it, or -1.</summary>
        public Index3i GetTriNeighbourTris(int tid)
        {
            Index3i t = triangles[tid];
            return new Index3i(Across(t.a, t.b, tid), Across(t.b, t.c, tid), Across(t.c, t.a, tid));
        }

        /// <summary>True when the vertex lies on an edge that has a triangle on one side only.</summary>
        public bool IsBoundaryVertex(int vid) => VertexEdges(vid).Any(e => EdgeTriangles[e].Count == 1);

        /// <summary>The vertices joined to this one by an edge.</summary>
        public IEnumerable<int> VtxVerticesItr(int vid) => VertexEdges(vid).Select(e => e.a == vid ? e.b : e.a).ToList();

        /// <summary>Drops removed vertices and triangles and numbers the rest 0, 1, 2... in their order.</summary>
        public void CompactInPlace()
        {
            var used = new HashSet<int>(TriangleIndices().SelectMany(t => triangles[t].array));
            var newId = new Dictionary<int, int>();
            var keptVertices = new List<Vector3d>();
            for (int i = 0; i < vertices.Count; i++)
            {
                if (vertexAlive[i] && used.Contains(i))
                {
                    newId[i] = keptVertices.Count;
                    keptVertices.Add(vertices[i]);
                }
            }
            List<Index3i> keptTriangles = TriangleIndices().Select(t => triangles[t])
                .Select(t => new Index3i(newId[t.a], newId[t.b], newId[t.c])).ToList();
            vertices.Clear();
            vertices.AddRange(keptVertices);
            vertexAlive.Clear();
            vertexAlive.AddRange(keptVertices.Select(v => true));
            triangles.Clear();
            triangles.AddRange(keptTriangles);
            triangleAlive.Clear();
            triangleAlive.AddRange(keptTriangles.Select(t => true));
            edges = null;
        }

        internal List<(int a, int b)> Edges
        {
            get
            {
                if (edges == null)
                {
                    edgeTriangles = new Dictionary<(int, int), List<int>>();
                    foreach (int tid in TriangleIndices())
                    {
                        Index3i t = triangles[tid];
                        foreach ((int p, int q) in new[] { (t.a, t.b), (t.b, t.c), (t.c, t.a) })
                        {
                            var key = Key(p, q);
                            if (!edgeTriangles.TryGetValue(key, out List<int> list))
                            {
                                edgeTriangles[key] = list = new List<int>();
                            }
                            list.Add(tid);
                        }
                    }
                    edges = edgeTriangles.Keys.ToList();
                    vertexEdges = new Dictionary<int, List<(int, int)>>();
                    foreach (var edge in edges)
                    {
                        foreach (int v in new[] { edge.a, edge.b })
                        {
                            if (!vertexEdges.TryGetValue(v, out List<(int, int)> list))
                            {
                                vertexEdges[v] = list = new List<(int, int)>();
                            }
                            list.Add(edge);
                        }
                    }
                }
                return edges;
            }
        }

        internal Dictionary<(int a, int b), List<int>> EdgeTriangles
        {
            get
            {
                _ = Edges;
                return edgeTriangles;
            }
        }

        internal static (int a, int b) Key(int p, int q) => p < q ? (p, q) : (q, p);

        internal IEnumerable<(int a, int b)> VertexEdges(int vid)
        {
            _ = Edges;
            return vertexEdges.TryGetValue(vid, out List<(int, int)> list) ? list : Enumerable.Empty<(int, int)>();
        }

        internal void SetTriangle(int tid, Index3i t)
        {
            triangles[tid] = t;
            edges = null;
        }

        internal void RemoveTriangle(int tid)
        {
            triangleAlive[tid] = false;
            edges = null;
        }

        internal void RemoveVertex(int vid)
        {
            vertexAlive[vid] = false;
        }

        private int Across(int p, int q, int tid)
        {
            if (EdgeTriangles.TryGetValue(Key(p, q), out List<int> list))
            {
                foreach (int t in list)
                {
                    if (t != tid)
                    {
                        return t;
                    }
                }
            }
            return -1;
        }
    }
}
