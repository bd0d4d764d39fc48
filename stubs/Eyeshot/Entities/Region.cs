// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// planar regions bounded by closed curves (first the outer contour, then holes). Area, point
// containment, offsets, triangulation and Boolean operations are computed for real; the
// polygon work in the region's plane is handed on to NetTopologySuite.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;
    using Nts = NetTopologySuite.Geometries;

    /// <summary>How offset corners are joined.</summary>
    public enum cornerType { Sharp, Round, Chamfer }

    /// <summary>Where a point lies with respect to a region.</summary>
    public enum RegionContainment { Outside, Inside, OnBoundary }

    /// <summary>An entity that lies in a plane (the program reads a region's plane through it).</summary>
    [Serializable]
    public abstract class PlanarEntity : Entity
    {
        public abstract Plane Plane { get; set; }
    }

    [Serializable]
    public class Region : PlanarEntity
    {
        private Plane plane;

        public Region(params ICurve[] contours) : this(contours, null) { }
        public Region(IEnumerable<ICurve> contours) : this(contours.ToArray(), null) { }
        public Region(ICurve contour, Plane plane) : this(new[] { contour }, plane) { }
        /// <summary>A copy of another region (contours copied, attributes kept).</summary>
        public Region(Region other) : this(other.ContourList.Select(c => (ICurve)c.Clone()).ToArray(), (Plane)other.Plane.Clone()) { CopyAttributes(other); }
        public Region(ICurve[] contours, Plane plane)
        {
            ContourList = contours.ToList();
            if (plane == null)
                LinearPath.PlaneOf(ContourList.Count == 0 ? new List<Point3D>() : CurveEntity.Poly(ContourList[0]).ToList(), 1e-6, out plane);
            this.plane = plane ?? Plane.XY;
            // a plane facing down is turned up, so that XY regions read counter-clockwise from +Z
            if (this.plane.AxisZ.Z < -1e-9) this.plane = new Plane(this.plane.Origin, this.plane.AxisX, G.Mul(this.plane.AxisY, -1));
        }

        /// <summary>The closed contours: the outer one first, then the holes.</summary>
        public List<ICurve> ContourList { get; set; }
        public override Plane Plane { get => plane; set => plane = value; }

        public override Point3D[] Vertices { get => GetPointsForBb(); set { } }
        public override Point3D[] GetPointsForBb() => ContourList.SelectMany(CurveEntity.Poly).ToArray();

        /// <summary>The triangles of the region's face (indices into Vertices of ConvertToMesh).</summary>
        public IndexTriangle[] Triangles => ConvertToMesh(0, Mesh.natureType.Plain).Triangles;

        public double Area => ToNts().Area;
        public bool HasHoles => ContourList.Count > 1;

        public Point3D Centroid { get { var c = ToNts().Centroid; return G.On(plane, c.X, c.Y); } }

        public bool IsPointInside(Point3D point)
        {
            G.Local(plane, point, out var u, out var v, out _);
            bool inside = false;
            foreach (var c in ContourList)
            {
                var p = Loop(c);
                for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
                    if ((p[i][1] > v) != (p[j][1] > v) && u < (p[j][0] - p[i][0]) * (v - p[i][1]) / (p[j][1] - p[i][1]) + p[i][0])
                        inside = !inside;
            }
            return inside;
        }

        /// <summary>Inside, outside or on the boundary (within 1e-9 of the region's size).</summary>
        public RegionContainment Contains(Point2D point)
        {
            var p = new Point3D(point.X, point.Y, point is Point3D q ? q.Z : plane.Origin.Z);
            var box = GetPointsForBb(); double size = box.Length == 0 ? 1 : Math.Max(1, G.Dist(box[0], box[box.Length - 1]));
            if (IsPointOnContour(p, 1e-9 * size)) return RegionContainment.OnBoundary;
            return IsPointInside(p) ? RegionContainment.Inside : RegionContainment.Outside;
        }

        public bool IsPointInside(Point2D point) => IsPointInside(new Point3D(point.X, point.Y, plane.Origin.Z));

        /// <summary>True when this region and the entity overlap or touch in the region's plane
        /// (a region by its face, any other entity by its points and outline).</summary>
        protected bool Intersects2D(Entity other, bool includeTouching, object unused1, object unused2)
        {
            Nts.Geometry g;
            if (other is Region r) g = r.In(this);
            else
            {
                var pts = other.GetPointsForBb().Select(p => { G.Local(plane, p, out var u, out var v, out _); return new Nts.Coordinate(u, v); }).ToArray();
                if (pts.Length == 0) return false;
                g = pts.Length == 1 ? (Nts.Geometry)Factory.CreatePoint(pts[0]) : Factory.CreateLineString(pts);
            }
            var me = ToNts();
            return includeTouching ? me.Intersects(g) : me.Intersects(g) && !me.Touches(g);
        }

        public bool IsPointOnContour(Point3D point, double tolerance) => ContourList.Any(c => G.Dist(c.ClosestPointTo(point), point) <= tolerance);

        public override void TransformBy(Transformation xform)
        {
            foreach (var c in ContourList) c.TransformBy(xform);
            plane = G.TrPlane(xform, plane);
        }

        protected override void CopyGeometryFrom(Entity source)
        {
            ContourList = ContourList.Select(c => (ICurve)c.Clone()).ToList();
            plane = (Plane)plane.Clone();
        }

        // ----- plane coordinates and NetTopologySuite -----

        private static readonly Nts.GeometryFactory Factory = new Nts.GeometryFactory();

        private List<double[]> Loop(ICurve c)
        {
            var res = new List<double[]>();
            foreach (var p in CurveEntity.Poly(c)) { G.Local(plane, p, out var u, out var v, out _); res.Add(new[] { u, v }); }
            return res;
        }

        private Nts.LinearRing Ring(ICurve c)
        {
            var pts = Loop(c).Select(a => new Nts.Coordinate(a[0], a[1])).ToList();
            if (pts.Count > 0 && !pts[0].Equals2D(pts[pts.Count - 1])) pts.Add(pts[0].Copy());
            while (pts.Count < 4) pts.Add(pts[0].Copy());
            return Factory.CreateLinearRing(pts.ToArray());
        }

        /// <summary>The region as polygons in its plane; contours inside others are holes (even-odd).</summary>
        internal Nts.Geometry ToNts()
        {
            Nts.Geometry g = null;
            foreach (var c in ContourList)
            {
                var poly = Factory.CreatePolygon(Ring(c)).Buffer(0);
                g = g == null ? poly : g.SymmetricDifference(poly);
            }
            return g ?? Factory.CreatePolygon();
        }

        internal static Region[] FromNts(Nts.Geometry g, Region model)
        {
            var res = new List<Region>();
            for (int i = 0; i < g.NumGeometries; i++)
            {
                if (!(g.GetGeometryN(i) is Nts.Polygon p) || p.IsEmpty || p.Area <= 0) continue;
                var pl = model.plane;
                Func<Nts.LineString, bool, ICurve> path = (ls, ccw) =>
                {
                    var cs = ls.Coordinates;
                    if (NetTopologySuite.Algorithm.Orientation.IsCCW(cs) != ccw) cs = Enumerable.Reverse(cs).ToArray();
                    return new LinearPath(cs.Select(c => G.On(pl, c.X, c.Y)));
                };
                var contours = new List<ICurve> { path(p.ExteriorRing, true) };
                contours.AddRange(p.InteriorRings.Select(h => path(h, false)));
                var r = new Region(contours.ToArray(), (Plane)pl.Clone());
                r.CopyAttributes(model);
                res.Add(r);
            }
            return res.ToArray();
        }

        public static Region[] Union(Region first, Region second) => FromNts(first.ToNts().Union(second.In(first)), first);
        public static Region[] Difference(Region first, Region second) => FromNts(first.ToNts().Difference(second.In(first)), first);
        public static Region[] Intersection(Region first, Region second) => FromNts(first.ToNts().Intersection(second.In(first)), first);
        public static T[] Intersection<T>(T first, T second) where T : Region => Intersection((Region)first, (Region)second).Cast<T>().ToArray();

        /// <summary>This region in the plane coordinates of another.</summary>
        private Nts.Geometry In(Region other)
        {
            var r = (Region)Clone(); r.plane = other.plane; return r.ToNts();
        }

        /// <summary>Offsets the contours (positive: outwards); the tolerance is unused.</summary>
        public ICurve[] QuickOffset(double amount, double tolerance) => Offset(amount, cornerType.Sharp);
        public ICurve[] QuickOffset(double amount, Plane plane, cornerType corner) => Offset(amount, corner);

        private ICurve[] Offset(double amount, cornerType corner)
        {
            var prm = new NetTopologySuite.Operation.Buffer.BufferParameters
            {
                JoinStyle = corner == cornerType.Round ? NetTopologySuite.Operation.Buffer.JoinStyle.Round
                          : corner == cornerType.Chamfer ? NetTopologySuite.Operation.Buffer.JoinStyle.Bevel
                          : NetTopologySuite.Operation.Buffer.JoinStyle.Mitre,
                MitreLimit = 100
            };
            var g = amount == 0 ? ToNts() : NetTopologySuite.Operation.Buffer.BufferOp.Buffer(ToNts(), amount, prm);
            return FromNts(g, this).SelectMany(r => r.ContourList).ToArray();
        }

        /// <summary>The region's face as triangles (the chordal tolerance is unused).</summary>
        public Mesh ConvertToMesh(double tolerance = 0, Mesh.natureType nature = Mesh.natureType.Plain)
        {
            var tris = NetTopologySuite.Triangulate.Polygon.PolygonTriangulator.Triangulate(ToNts());
            var v = new List<Point3D>(); var t = new List<IndexTriangle>();
            for (int i = 0; i < tris.NumGeometries; i++)
            {
                var c = tris.GetGeometryN(i).Coordinates;
                if (c.Length < 3) continue;
                int o = v.Count;
                for (int k = 0; k < 3; k++) v.Add(G.On(plane, c[k].X, c[k].Y));
                if (NetTopologySuite.Algorithm.Orientation.IsCCW(new[] { c[0], c[1], c[2], c[0] })) t.Add(new IndexTriangle(o, o + 1, o + 2));
                else t.Add(new IndexTriangle(o, o + 2, o + 1));
            }
            var m = new Mesh(v, t, nature); m.CopyAttributes(this); return m;
        }

        /// <summary>A closed solid mesh: the face swept along a vector, with both caps.</summary>
        public Mesh ExtrudeAsMesh(Vector3D amount, double tolerance, Mesh.natureType nature)
        {
            var cap = ConvertToMesh(tolerance, nature);
            var v = cap.Vertices.ToList(); int n = v.Count;
            var t = cap.Triangles.Select(x => new IndexTriangle(x.V1, x.V3, x.V2)).ToList();
            v.AddRange(cap.Vertices.Select(p => G.Add(p, amount)));
            t.AddRange(cap.Triangles.Select(x => new IndexTriangle(x.V1 + n, x.V2 + n, x.V3 + n)));
            foreach (var c in ContourList)
            {
                var side = Mesh.Extrude(CurveEntity.Poly(c), amount, nature);
                int o = v.Count; v.AddRange(side.Vertices);
                t.AddRange(side.Triangles.Select(x => new IndexTriangle(x.V1 + o, x.V2 + o, x.V3 + o)));
            }
            var m = new Mesh(v, t, nature); m.CopyAttributes(this); return m;
        }

        /// <summary>Sweeps the face along its plane's normal by the given amount.</summary>
        public Mesh ExtrudeAsMesh(double amount, double tolerance, Mesh.natureType nature) => ExtrudeAsMesh(G.Mul(plane.AxisZ, amount), tolerance, nature);

        // ----- factories -----

        public static Region CreateRectangle(double width, double height, bool centered = false) => CreateRectangle(Plane.XY, 0, 0, width, height, 0, centered);
        public static Region CreateRectangle(double x, double y, double width, double height, double rotation = 0, bool centered = false) => CreateRectangle(Plane.XY, x, y, width, height, rotation, centered);
        public static Region CreateRectangle(Plane plane, double width, double height, bool centered = false) => CreateRectangle(plane, 0, 0, width, height, 0, centered);

        /// <summary>A rectangle at (x, y) of the plane, turned by rotation (radians) about that corner or centre.</summary>
        public static Region CreateRectangle(Plane plane, double x, double y, double width, double height, double rotation, bool centered)
        {
            double x0 = centered ? -width / 2 : 0, y0 = centered ? -height / 2 : 0;
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            var local = new[] { new[] { x0, y0 }, new[] { x0 + width, y0 }, new[] { x0 + width, y0 + height }, new[] { x0, y0 + height }, new[] { x0, y0 } };
            var pts = local.Select(p => G.On(plane, x + p[0] * c - p[1] * s, y + p[0] * s + p[1] * c)).ToArray();
            return new Region(new LinearPath(pts), plane);
        }

        /// <summary>A rectangle with rounded corners of the given radius at (x, y), turned by rotation (radians).</summary>
        public static Region CreateRoundedRectangle(double x, double y, double width, double height, double radius, double rotation, bool centered)
        {
            double x0 = centered ? -width / 2 : 0, y0 = centered ? -height / 2 : 0;
            double r = Math.Max(0, Math.Min(radius, Math.Min(width, height) / 2));
            var pl = Plane.XY; var curves = new List<ICurve>();
            double[][] c = { new[] { x0 + width - r, y0 + r }, new[] { x0 + width - r, y0 + height - r }, new[] { x0 + r, y0 + height - r }, new[] { x0 + r, y0 + r } };
            for (int k = 0; k < 4; k++)
            {
                double a0 = -Math.PI / 2 + k * Math.PI / 2;
                var arc = new Arc(pl, new Point2D(c[k][0], c[k][1]), r, a0, a0 + Math.PI / 2);
                var next = c[(k + 1) % 4]; double a1 = a0 + Math.PI / 2;
                if (r > 0) curves.Add(arc);
                var from = new Point3D(c[k][0] + r * Math.Cos(a1), c[k][1] + r * Math.Sin(a1), 0);
                var to = new Point3D(next[0] + r * Math.Cos(a1), next[1] + r * Math.Sin(a1), 0);
                if (G.Dist(from, to) > 0) curves.Add(new Line(from, to));
            }
            var region = new Region(new CompositeCurve(curves), pl);
            region.TransformBy(G.Move(x, y, 0) * G.Turn(rotation, new Vector3D(0, 0, 1), new Point3D(0, 0, 0)));
            return region;
        }

        public static Region CreateCircle(double radius) => CreateCircle(Plane.XY, 0, 0, radius);
        public static Region CreateCircle(double x, double y, double radius) => CreateCircle(Plane.XY, x, y, radius);
        public static Region CreateCircle(Plane plane, double x, double y, double radius) => new Region(new Circle(plane, new Point2D(x, y), radius), plane);
        public static Region CreateCircle(Plane plane, Point2D center, double radius) => CreateCircle(plane, center.X, center.Y, radius);

        public static Region CreatePolygon(params Point2D[] points) => CreatePolygon(Plane.XY, points);
        public static Region CreatePolygon(Plane plane, params Point2D[] points)
        {
            var pts = points.Select(p => G.On(plane, p.X, p.Y)).ToList();
            if (pts.Count > 0 && G.Dist(pts[0], pts[pts.Count - 1]) > 1e-12) pts.Add(G.Copy(pts[0]));
            return new Region(new LinearPath(pts), plane);
        }

        /// <summary>A slot: two half circles of the given radius joined, centres the given length apart along X.</summary>
        public static Region CreateSlot(Plane plane, double length, double radius)
        {
            var a = new Arc(plane, new Point2D(length / 2, 0), radius, -Math.PI / 2, Math.PI / 2);
            var b = new Arc(plane, new Point2D(-length / 2, 0), radius, Math.PI / 2, 3 * Math.PI / 2);
            return new Region(new CompositeCurve(a, new Line(a.EndPoint, b.StartPoint), b, new Line(b.EndPoint, a.StartPoint)), plane);
        }

        /// <summary>The slot on XY with its middle (centered) or its lower-left extent corner at (x, y), turned by rotation (radians) about that point.</summary>
        public static Region CreateSlot(double x, double y, double length, double radius, double rotation, bool centered)
        {
            var region = CreateSlot(Plane.XY, length, radius);
            double dx = centered ? 0 : length / 2 + radius, dy = centered ? 0 : radius;
            region.TransformBy(G.Move(x, y, 0) * G.Turn(rotation, new Vector3D(0, 0, 1), new Point3D(0, 0, 0)) * G.Move(dx, dy, 0));
            return region;
        }
    }
}
