// Stand-in for the Eyeshot CAD library (devDept.Eyeshot, .Entities), which no registry serves: helper
// functions the project calls (convex hull, unused block names, outer trimming loop, knot
// vector shifting and scaling), computing for real.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using devDept.Graphics;

    public static class UtilityEx
    {
        /// <summary>The convex hull (counter-clockwise, monotone chain); closed repeats the first point at the end.</summary>
        public static Point2D[] ConvexHull2D(IList<Point2D> points, bool closed)
        {
            var p = points.OrderBy(a => a.X).ThenBy(a => a.Y).ToList();
            if (p.Count < 3) return closed && p.Count > 0 ? p.Concat(new[] { p[0] }).ToArray() : p.ToArray();
            Func<Point2D, Point2D, Point2D, double> cross = (o, a, b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
            var h = new List<Point2D>();
            foreach (var q in p) { while (h.Count >= 2 && cross(h[h.Count - 2], h[h.Count - 1], q) <= 0) h.RemoveAt(h.Count - 1); h.Add(q); }
            int lower = h.Count + 1;
            for (int i = p.Count - 2; i >= 0; i--) { var q = p[i]; while (h.Count >= lower && cross(h[h.Count - 2], h[h.Count - 1], q) <= 0) h.RemoveAt(h.Count - 1); h.Add(q); }
            h.RemoveAt(h.Count - 1);
            if (closed) h.Add(h[0]);
            return h.ToArray();
        }

        /// <summary>The name itself when no item has it, otherwise the name followed by the first free number.</summary>
        public static string GetUnusedBlockName<T>(string name, IList<T> items) where T : Block
        {
            var used = new HashSet<string>(items.Select(b => b.Name), StringComparer.OrdinalIgnoreCase);
            if (!used.Contains(name)) return name;
            for (int i = 1; ; i++) if (!used.Contains(name + i)) return name + i;
        }

        /// <summary>Index of the loop whose bounding box is largest (the outer one); the tolerance is unused.</summary>
        public static int GetOuterIndex(IList<ICurve> loops, double tolerance)
        {
            int best = 0; double area = -1;
            for (int i = 0; i < loops.Count; i++)
            {
                var e = loops[i] as Entity; if (e == null) continue;
                var a = e.BoxMin; var b = e.BoxMax; if (a == null) continue;
                double d = G.Dist(a, b);
                if (d > area) { area = d; best = i; }
            }
            return best;
        }

        /// <summary>Brings every edge's link to its faces up to date (edges crossing periodic seams are kept whole).</summary>
        public static void SplitEdgeOnSurfaceSeams(Brep brep) => brep.Rebuild(0, false);
    }
}

namespace devDept.Eyeshot
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using devDept.Graphics;

    public static class KnotVectorExtender
    {
        public static void Offset(double[] knots, double amount) { for (int i = 0; i < knots.Length; i++) knots[i] += amount; }
        public static void Scale(double[] knots, double factor) { for (int i = 0; i < knots.Length; i++) knots[i] *= factor; }
    }
}
