// Stand-in for geometry3Sharp (g3), which no registry here serves: remeshing of a flat triangle
// mesh toward a target edge length, as 001_App's quad mesher calls it. A pass splits edges longer
// than 4/3 of the target at their middle, collapses interior edges shorter than 4/5 of it where the
// mesh stays valid, and flips interior edges whose opposite angles sum to more than 180 degrees
// (toward a Delaunay mesh). Boundary vertices never move, so the outline keeps its shape.
using System;
using System.Collections.Generic;
using System.Linq;

namespace g3
{
    public class Remesher
    {
        private readonly DMesh3 mesh;
        private double targetLength = 1;

        public Remesher(DMesh3 mesh)
        {
            this.mesh = mesh;
        }

        public void SetTargetEdgeLength(double fLength)
        {
            targetLength = fLength;
        }

        public void BasicRemeshPass()
        {
            if (targetLength <= 0)
            {
                return;
            }
            SplitLongEdges(targetLength * 4 / 3);
            CollapseShortEdges(targetLength * 4 / 5);
            FlipEdges();
        }

        private void SplitLongEdges(double maxLength)
        {
            foreach (var edge in mesh.Edges.ToList())
            {
                if (!mesh.EdgeTriangles.TryGetValue(edge, out List<int> tris) || (mesh.GetVertex(edge.a) - mesh.GetVertex(edge.b)).Length <= maxLength)
                {
                    continue;
                }
                int middle = mesh.AppendVertex((mesh.GetVertex(edge.a) + mesh.GetVertex(edge.b)) / 2);
                foreach (int tid in tris.ToList())
                {
                    // The triangle p, q, r with the edge as p-q becomes p, m, r and m, q, r.
                    int[] t = mesh.GetTriangle(tid).array;
                    int i = Enumerable.Range(0, 3).First(k => DMesh3.Key(t[k], t[(k + 1) % 3]) == edge);
                    int p = t[i], q = t[(i + 1) % 3], r = t[(i + 2) % 3];
                    mesh.SetTriangle(tid, new Index3i(p, middle, r));
                    mesh.AppendTriangle(middle, q, r);
                }
            }
        }

        private void CollapseShortEdges(double minLength)
        {
            foreach (var edge in mesh.Edges.ToList())
            {
                if (!mesh.EdgeTriangles.TryGetValue(edge, out List<int> tris) || tris.Count != 2
                    || mesh.IsBoundaryVertex(edge.a) || mesh.IsBoundaryVertex(edge.b)
                    || (mesh.GetVertex(edge.a) - mesh.GetVertex(edge.b)).Length >= minLength)
                {
                    continue;
                }
                // Link condition: the two ends share exactly the two opposite vertices.
                var around = new HashSet<int>(mesh.VtxVerticesItr(edge.a));
                if (mesh.VtxVerticesItr(edge.b).Count(around.Contains) != 2)
                {
                    continue;
                }
                Vector3d middle = (mesh.GetVertex(edge.a) + mesh.GetVertex(edge.b)) / 2;
                List<int> moved = mesh.TriangleIndices().Where(t => !tris.Contains(t) && mesh.GetTriangle(t).array.Any(v => v == edge.a || v == edge.b)).ToList();
                // No remaining triangle may turn over or become flat.
                bool valid = moved.All(t =>
                {
                    Vector3d[] p = mesh.GetTriangle(t).array.Select(v => v == edge.a || v == edge.b ? middle : mesh.GetVertex(v)).ToArray();
                    return Math.Sign(Area(p[0], p[1], p[2])) == Math.Sign(Area(mesh.GetTriangle(t))) && Math.Abs(Area(p[0], p[1], p[2])) > 1e-12;
                });
                if (!valid)
                {
                    continue;
                }
                mesh.SetVertex(edge.a, middle);
                foreach (int t in moved)
                {
                    int[] v = mesh.GetTriangle(t).array.Select(x => x == edge.b ? edge.a : x).ToArray();
                    mesh.SetTriangle(t, new Index3i(v[0], v[1], v[2]));
                }
                foreach (int t in tris)
                {
                    mesh.RemoveTriangle(t);
                }
                mesh.RemoveVertex(edge.b);
            }
        }

        private void FlipEdges()
        {
            foreach (var edge in mesh.Edges.ToList())
            {
                if (!mesh.EdgeTriangles.TryGetValue(edge, out List<int> tris) || tris.Count != 2)
                {
                    continue;
                }
                int c = Opposite(tris[0], edge), d = Opposite(tris[1], edge);
                if (c == d || mesh.VtxVerticesItr(c).Contains(d))
                {
                    continue;
                }
                Vector3d pa = mesh.GetVertex(edge.a), pb = mesh.GetVertex(edge.b), pc = mesh.GetVertex(c), pd = mesh.GetVertex(d);
                if (Angle(pa - pc, pb - pc) + Angle(pa - pd, pb - pd) <= Math.PI + 1e-9)
                {
                    continue;
                }
                // The new triangles keep the orientation of the old ones; a non-convex pair is left alone.
                double sign = Math.Sign(Area(mesh.GetTriangle(tris[0])));
                int[] t0 = mesh.GetTriangle(tris[0]).array;
                int i = Array.IndexOf(t0, c);
                int next = t0[(i + 1) % 3], prev = t0[(i + 2) % 3];
                var first = new Index3i(c, next, d);
                var second = new Index3i(d, prev, c);
                if (Math.Sign(Area(first)) != sign || Math.Sign(Area(second)) != sign)
                {
                    continue;
                }
                mesh.SetTriangle(tris[0], first);
                mesh.SetTriangle(tris[1], second);
            }
        }

        private int Opposite(int tid, (int a, int b) edge) => mesh.GetTriangle(tid).array.First(v => v != edge.a && v != edge.b);

        private double Area(Index3i t) => Area(mesh.GetVertex(t.a), mesh.GetVertex(t.b), mesh.GetVertex(t.c));

        // Signed area in the XY plane.
        private static double Area(Vector3d a, Vector3d b, Vector3d c) => ((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;

        private static double Angle(Vector3d u, Vector3d v) => Math.Acos(Math.Max(-1, Math.Min(1, u.Normalized.Dot(v.Normalized))));
    }
}
