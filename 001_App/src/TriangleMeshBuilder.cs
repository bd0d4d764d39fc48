/*
 * Turns one 2D outline, or several patch outlines, into a quad mesh. NetTopologySuite builds a
 * conforming Delaunay triangulation, and only triangles whose centroid lies inside the input
 * polygons are kept. These are loaded into a g3 DMesh3 with shared vertices, remeshed toward the
 * average edge length, and adjacent triangles are greedily paired into quads. Interior vertices
 * are then Laplacian-smoothed, and in the single-outline path boundary vertices are snapped back
 * onto the outline. Quads hold DMesh3 vertex ids that are later used as indices into the extracted
 * vertex list, which works because remeshing compacts ids before pairing and the later steps only
 * move positions.
 */
using g3;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using System;
using System.Collections.Generic;
using System.Linq;

public static class TriangleMeshBuilder
{
    // ─────────────────────────────────────────────────────────
    // PUBLIC ENTRY POINT
    // ─────────────────────────────────────────────────────────
    public static (List<Vector2d> vertices, List<Quad> quads) BuildQuadMesh(List<Vector2d> outlineVertices)
    {
        // ToPolygon closes the ring if needed, so the caller may pass the outline open or closed.
        var polygon = ToPolygon(outlineVertices);
        var dMesh = BuildMesh(Triangulate(polygon));
        // Remeshing changes topology and renumbers vertices, so it must run before pairing;
        // running it afterwards would leave the quad ids stale.
        Remesh(dMesh);
        var quads = PairTrianglesIntoQuads(dMesh);
        // Smoothing leaves boundary vertices fixed, and snapping then projects every boundary
        // vertex onto its nearest outline segment.
        SmoothInterior(dMesh);
        SnapBoundary(dMesh, outlineVertices);

        return (ExtractVertices(dMesh), quads);
    }

    public static (List<Vector2d> vertices, List<Quad> quads, List<int[]> modelPatches) BuildQuadMeshFromPolygons(List<List<Vector2d>> patchesVertices)
    {
        // 1) TOTAL MESH
        var polysList = patchesVertices.Select(ToPolygon).ToList();
        var gf = new GeometryFactory();

        // The collection of all patch polygons serves as both sites and constraints, so patch
        // edges survive as triangle edges, possibly split by inserted points.
        var uGeom = gf.BuildGeometry(polysList.Cast<Geometry>().ToArray());
        var triBuilder = new ConformingDelaunayTriangulationBuilder();
        triBuilder.SetSites(uGeom);
        triBuilder.Constraints = uGeom;

        var triangles = triBuilder.GetTriangles(gf);
        var validTris = new List<(Vector2d, Vector2d, Vector2d)>();

        foreach (Geometry geom in triangles.Geometries)
        {
            var poly = (Polygon)geom;
            var c = poly.Coordinates;
            var centroid = new Point((c[0].X + c[1].X + c[2].X) / 3.0, (c[0].Y + c[1].Y + c[2].Y) / 3.0);
            // A triangle is kept when its centroid is strictly inside any patch; triangles in gaps
            // between patches or in concave notches are discarded.
            if (polysList.Any(p => p.Contains(centroid)))
                validTris.Add((new Vector2d(c[0].X, c[0].Y), new Vector2d(c[1].X, c[1].Y), new Vector2d(c[2].X, c[2].Y)));
        }

        var dMesh = BuildMesh(validTris);
        Remesh(dMesh);
        var quads = PairTrianglesIntoQuads(dMesh);
        SmoothInterior(dMesh);
        // Unlike the single-outline path, boundary vertices are not snapped here; they keep their
        // remeshed and smoothed positions.
        var verts = ExtractVertices(dMesh);

        // 2) ASSOCIATE INDICES TO PATCHES
        // Now that quads are generated on the total mesh, we pull data back per patch
        var modelPatches = new List<int[]>();
        // Each patch lists the indices of quads whose centroid lies strictly inside it, so a quad
        // whose centroid falls in no patch appears in no list, and overlapping patches can list
        // the same quad twice.
        foreach (var poly in polysList)
        {
            var indices = new List<int>();
            for (int i = 0; i < quads.Count; i++)
            {
                var q = quads[i];
                var c = QuadCentroid(verts, q);
                // Point-in-Polygon check: Does the quad belong to this specific patch?
                if (poly.Contains(new Point(c.x, c.y)))
                    indices.Add(i);
            }
            modelPatches.Add(indices.ToArray());
        }

        return (verts, quads, modelPatches);
    }

    // ─────────────────────────────────────────────────────────
    // INTERNAL PIPELINE HELPERS
    // ─────────────────────────────────────────────────────────

    // 1) Outline -> JTS Triangles
    private static Polygon ToPolygon(List<Vector2d> raw)
    {
        var closed = raw.Select(p => new Coordinate(p.x, p.y)).ToList();
        // Example: four square corners become five coordinates, the first repeated at the end. An
        // empty input throws at First.
        if (!closed.First().Equals2D(closed.Last())) closed.Add(closed.First());
        return new Polygon(new LinearRing(closed.ToArray()));
    }

    private static List<(Vector2d, Vector2d, Vector2d)> Triangulate(Polygon polygon)
    {
        var builder = new ConformingDelaunayTriangulationBuilder();
        builder.SetSites(polygon);
        builder.Constraints = polygon;
        var triangles = builder.GetTriangles(new GeometryFactory());

        var list = new List<(Vector2d, Vector2d, Vector2d)>();
        foreach (Geometry geom in triangles.Geometries)
        {
            var p = ((Polygon)geom).Coordinates;
            var centroid = new Point((p[0].X + p[1].X + p[2].X) / 3.0, (p[0].Y + p[1].Y + p[2].Y) / 3.0);
            // The triangulation fills the convex hull of the sites, so this centroid test removes
            // triangles outside concave parts of the outline.
            if (!polygon.Contains(centroid)) continue;
            list.Add((new Vector2d(p[0].X, p[0].Y), new Vector2d(p[1].X, p[1].Y), new Vector2d(p[2].X, p[2].Y)));
        }
        return list;
    }

    // 2) Triangles -> Remeshed DMesh3
    private static DMesh3 BuildMesh(List<(Vector2d, Vector2d, Vector2d)> tris)
    {
        var mesh = new DMesh3(true, false, false, false);
        // The tolerant comparer merges coordinates that repeat across triangles into one vertex
        // id, giving the shared edges that neighbour lookup and boundary detection depend on.
        var vertMap = new Dictionary<Vector2d, int>(new Vector2dComparer());

        foreach (var t in tris)
        {
            mesh.AppendTriangle(GetOrAddVertex(t.Item1, ref mesh, vertMap),
                                GetOrAddVertex(t.Item2, ref mesh, vertMap),
                                GetOrAddVertex(t.Item3, ref mesh, vertMap));
        }
        return mesh;
    }

    private static void Remesh(DMesh3 mesh)
    {
        var remesher = new Remesher(mesh);
        // The target edge length is the current average, so the passes mainly even out triangle
        // sizes; five basic passes are run.
        remesher.SetTargetEdgeLength(ComputeAverageEdgeLength(mesh));
        for (int i = 0; i < 5; ++i) remesher.BasicRemeshPass();
        // Compaction makes vertex and triangle ids dense, so vertex id i becomes position i in the
        // extracted list.
        mesh.CompactInPlace();
    }

    private static double ComputeAverageEdgeLength(DMesh3 mesh)
    {
        double sum = 0; int cnt = 0;
        foreach (int id in mesh.EdgeIndices()) { var ev = mesh.GetEdgeV(id); sum += mesh.GetVertex(ev.a).Distance(mesh.GetVertex(ev.b)); cnt++; }
        // Math.Max guards against division by zero: a mesh with no edges yields 0.
        return sum / Math.Max(cnt, 1);
    }

    // 3) Quad Shaping (Optimal Quad Pairing)
    private static List<Quad> PairTrianglesIntoQuads(DMesh3 mesh)
    {
        var used = new HashSet<int>();
        var quads = new List<Quad>();

        // Pairing is greedy in triangle-id order. A triangle with no free neighbour produces no
        // quad, and its area is missing from the quad output.
        foreach (int tid in mesh.TriangleIndices())
        {
            if (used.Contains(tid)) continue;

            int bestMate = -1;
            double bestQuality = double.MinValue;
            Quad merged;

            // Boundary edges report -1 as the neighbour, which the nid >= 0 test skips.
            var neighbors = mesh.GetTriNeighbourTris(tid).array as IEnumerable<int>;
            foreach (int nid in neighbors)
            {
                if (nid >= 0 && !used.Contains(nid) && TryMergeTriangles(mesh, tid, nid, out merged, out double quality))
                {
                    if (quality > bestQuality)
                    {
                        bestQuality = quality;
                        bestMate = nid;
                    }
                }
            }

            // TryMergeTriangles is called again because merged still holds the last neighbour
            // tried, which may not be the best one.
            if (bestMate >= 0 && TryMergeTriangles(mesh, tid, bestMate, out merged, out _))
            {
                quads.Add(merged);
                used.Add(tid);
                used.Add(bestMate);
            }
        }
        return quads;
    }

    private static bool TryMergeTriangles(DMesh3 mesh, int tA, int tB, out Quad quad, out double quality)
    {
        quad = default; quality = 0;
        var triA = mesh.GetTriangle(tA).array;
        var triB = mesh.GetTriangle(tB).array;
        // Exactly two shared vertex ids means the triangles share an edge; that edge becomes the
        // quad's diagonal.
        var shared = triA.Intersect(triB).ToList();
        if (shared.Count != 2) return false;

        int unA = triA.First(v => !shared.Contains(v));
        int unB = triB.First(v => !shared.Contains(v));

        // The vertex order alternates unshared and shared vertices, so the quad goes around its
        // perimeter with shared[0]–shared[1] as the internal diagonal.
        var ids = new[] { unA, shared[0], unB, shared[1] };
        var pts = ids.Select(id => mesh.GetVertex(id)).ToArray();

        // Quality is the smallest interior angle in degrees, so a square scores 90 and a thin
        // sliver-shaped quad scores near 0.
        quality = MinQuadAngle(pts);
        quad = new Quad(ids[0], ids[1], ids[2], ids[3]);
        return true;
    }

    private static double MinQuadAngle(Vector3d[] p)
    {
        double min = 180.0;
        for (int i = 0; i < 4; i++)
        {
            // The angle is measured at p[i+1] between its two neighbours; for example, i = 3 gives
            // the angle at p[0] between p[3] and p[1].
            var vPrev = p[i]; var vCurr = p[(i + 1) % 4]; var vNext = p[(i + 2) % 4];
            var v1 = (vPrev - vCurr).Normalized;
            var v2 = (vNext - vCurr).Normalized;
            // The dot product is clamped to [-1, 1] because rounding can push it slightly outside
            // the domain of Acos.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2)))) * (180.0 / Math.PI);
            min = Math.Min(min, angle);
        }
        return min;
    }

    // 4) Laplacian Smoothing
    private static void SmoothInterior(DMesh3 mesh, int iterations = 10)
    {
        for (int iter = 0; iter < iterations; iter++)
        {
            // New positions are collected first and applied after the scan, so every vertex in a
            // pass averages its neighbours' previous positions.
            var updates = new Dictionary<int, Vector3d>();
            foreach (int vid in mesh.VertexIndices())
            {
                if (mesh.IsBoundaryVertex(vid)) continue;
                var neighbors = mesh.VtxVerticesItr(vid).Select(id => mesh.GetVertex(id)).ToList();
                if (neighbors.Count == 0) continue;
                Vector3d avg = Vector3d.Zero;
                foreach (var n in neighbors) avg += n;
                avg /= neighbors.Count;
                // Example: neighbours at (0,0), (2,0) and (1,2) move the vertex to (1, 2/3).
                updates[vid] = avg;
            }
            foreach (var kvp in updates) mesh.SetVertex(kvp.Key, kvp.Value);
        }
    }

    // 5) Boundary Alignment
    private static void SnapBoundary(DMesh3 mesh, List<Vector2d> original)
    {
        var segments = new List<Segment2d>();
        // The modulo wraps the last point back to the first; an outline that is already closed
        // adds one zero-length segment.
        for (int i = 0; i < original.Count; i++)
            segments.Add(new Segment2d(original[i], original[(i + 1) % original.Count]));

        foreach (int vid in mesh.VertexIndices())
        {
            if (!mesh.IsBoundaryVertex(vid)) continue;
            var v = mesh.GetVertex(vid);
            var pt = new Vector2d(v.x, v.y);
            double minD = double.MaxValue;
            Vector2d closest = pt;

            foreach (var seg in segments)
            {
                double t;
                double d = seg.DistanceSquared(pt, out t);
                // The nearest point over all segments wins, so a vertex near a corner snaps to
                // whichever adjacent edge is closer.
                if (d < minD) { minD = d; closest = seg.PointAt(t); }
            }
            // The z value is reset to 0, keeping the mesh planar.
            mesh.SetVertex(vid, new Vector3d(closest.x, closest.y, 0.0));
        }
    }

    // ─────────────────────────────────────────────────────────
    // UTILS
    // ─────────────────────────────────────────────────────────
    private static Vector2d QuadCentroid(List<Vector2d> pts, Quad q) => (pts[q.A] + pts[q.B] + pts[q.C] + pts[q.D]) / 4.0;

    private static List<Vector2d> ExtractVertices(DMesh3 mesh)
    {
        var dMesh = mesh;
        // Only x and y are kept, in VertexIndices order, which matches vertex ids once the mesh
        // has been compacted.
        return dMesh.VertexIndices().Select(i => {
            var v = dMesh.GetVertex(i);
            return new Vector2d(v.x, v.y);
        }).ToList();
    }

    /// <summary>
    /// A position already in the map, within the comparer's tolerance, reuses its vertex id;
    /// otherwise a new vertex with z = 0 is appended and recorded.
    /// </summary>
    private static int GetOrAddVertex(Vector2d pos, ref DMesh3 mesh, Dictionary<Vector2d, int> map)
    {
        if (!map.TryGetValue(pos, out int id))
        {
            id = mesh.AppendVertex(new Vector3d(pos.x, pos.y, 0));
            map[pos] = id;
        }
        return id;
    }

    // ─────────────────────────────────────────────────────────
    // COMPARER CLASS
    // ─────────────────────────────────────────────────────────
    private class Vector2dComparer : IEqualityComparer<Vector2d>
    {
        /// <summary>
        /// Two positions count as equal when both coordinates differ by less than 1e-8.
        /// </summary>
        public bool Equals(Vector2d a, Vector2d b) => Math.Abs(a.x - b.x) < 1e-8 && Math.Abs(a.y - b.y) < 1e-8;
        public int GetHashCode(Vector2d v) => v.x.GetHashCode() ^ v.y.GetHashCode();
    }
}
