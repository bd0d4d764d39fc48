// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// NURBS surfaces, boundary representations and analytic surfaces as the drawing translators
// build and read them. They hold their data; surfaces are bilinear patches over their trims.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class Surface : Entity
    {
        public Surface(int degreeU, double[] knotVectorU, int degreeV, double[] knotVectorV, Point4D[,] controlPoints)
        { DegreeU = degreeU; KnotVectorU = knotVectorU; DegreeV = degreeV; KnotVectorV = knotVectorV; ControlPoints = controlPoints; UpdateVertices(); }

        public int DegreeU { get; set; }
        public int DegreeV { get; set; }
        public double[] KnotVectorU { get; set; }
        public double[] KnotVectorV { get; set; }
        public Point4D[,] ControlPoints { get; set; }
        /// <summary>The trimming loops, in the surface's parameter space.</summary>
        public Region Trimming { get; set; }

        private void UpdateVertices() => Vertices = ControlPoints.Cast<Point4D>().Select(c => new Point3D(c.X / c.W, c.Y / c.W, c.Z / c.W)).ToArray();

        /// <summary>The untrimmed surface.</summary>
        public Surface GetGeneric() => new Surface(DegreeU, KnotVectorU, DegreeV, KnotVectorV, ControlPoints);

        public override void TransformBy(Transformation xform)
        {
            var cp = (Point4D[,])ControlPoints.Clone();
            for (int i = 0; i < cp.GetLength(0); i++)
                for (int j = 0; j < cp.GetLength(1); j++)
                {
                    var c = cp[i, j]; var q = G.Tr(xform, new Point3D(c.X / c.W, c.Y / c.W, c.Z / c.W));
                    cp[i, j] = new Point4D(q.X * c.W, q.Y * c.W, q.Z * c.W, c.W);
                }
            ControlPoints = cp; UpdateVertices();
        }

        internal static Surface Bilinear(Point3D p00, Point3D p10, Point3D p01, Point3D p11)
        {
            var cp = new Point4D[2, 2];
            cp[0, 0] = new Point4D(p00.X, p00.Y, p00.Z, 1); cp[1, 0] = new Point4D(p10.X, p10.Y, p10.Z, 1);
            cp[0, 1] = new Point4D(p01.X, p01.Y, p01.Z, 1); cp[1, 1] = new Point4D(p11.X, p11.Y, p11.Z, 1);
            return new Surface(1, new double[] { 0, 0, 1, 1 }, 1, new double[] { 0, 0, 1, 1 }, cp);
        }

        /// <summary>The ruled surface between two curves (degree 1 across, the curves' ends as corners).</summary>
        public static Surface Ruled(ICurve first, ICurve second) => Bilinear(first.StartPoint, first.EndPoint, second.StartPoint, second.EndPoint);

        internal static Surface Extrude(ICurve curve, Vector3D amount) =>
            Bilinear(curve.StartPoint, curve.EndPoint, G.Add(curve.StartPoint, amount), G.Add(curve.EndPoint, amount));
    }

    /// <summary>A surface given by an analytic formula; trimmed into NURBS surfaces on request.</summary>
    [Serializable]
    public abstract class AnalyticSurf
    {
        protected AnalyticSurf(Point3D origin, Vector3D axisZ, Vector3D axisX, int index)
        {
            var z = G.Unit(axisZ); var x = G.Unit(axisX);
            Plane = new Plane(origin, x, G.Cross(z, x)); Index = index;
        }

        public Plane Plane { get; set; }
        public int Index { get; set; }

        /// <summary>Trimmed pieces: one patch spanning the trims' bounding box in the surface plane.</summary>
        public Surface[] GetSurface(ICurve[] trim, bool flipV)
        {
            var pts = trim.SelectMany(CurveEntity.Poly).Select(p => { G.Local(Plane, p, out var u, out var v, out _); return new[] { u, v }; }).ToList();
            if (pts.Count == 0) return new Surface[0];
            double u0 = pts.Min(a => a[0]), u1 = pts.Max(a => a[0]), v0 = pts.Min(a => a[1]), v1 = pts.Max(a => a[1]);
            if (flipV) { var c = v0; v0 = v1; v1 = c; }
            var s = Surface.Bilinear(G.On(Plane, u0, v0), G.On(Plane, u1, v0), G.On(Plane, u0, v1), G.On(Plane, u1, v1));
            s.Trimming = new Region(trim.Select(t => (ICurve)t.Clone()).ToArray());
            return new[] { s };
        }
    }

    [Serializable] public class PlanarSurf : AnalyticSurf { public PlanarSurf(Point3D origin, Vector3D normal, Vector3D axisX, int index) : base(origin, normal, axisX, index) { } }
    [Serializable] public class CylindricalSurf : AnalyticSurf { public CylindricalSurf(Point3D origin, Vector3D axis, Vector3D refAxis, double radius, int index) : base(origin, axis, refAxis, index) { Radius = radius; } public double Radius { get; set; } }
    [Serializable] public class ConicalSurf : AnalyticSurf { public ConicalSurf(Point3D origin, Vector3D axis, Vector3D refAxis, double radius, double halfAngle, int index) : base(origin, axis, refAxis, index) { Radius = radius; HalfAngle = halfAngle; } public double Radius { get; set; } public double HalfAngle { get; set; } }
    [Serializable] public class SphericalSurf : AnalyticSurf { public SphericalSurf(Point3D center, Vector3D northAxis, Vector3D refAxis, double radius, int index) : base(center, northAxis, refAxis, index) { Radius = radius; } public double Radius { get; set; } }
    [Serializable] public class ToroidalSurf : AnalyticSurf { public ToroidalSurf(Point3D center, Vector3D axis, Vector3D refAxis, double majorRadius, double minorRadius, int index) : base(center, axis, refAxis, index) { MajorRadius = majorRadius; MinorRadius = minorRadius; } public double MajorRadius { get; set; } public double MinorRadius { get; set; } }

    [Serializable]
    public class TabulatedSurf : AnalyticSurf
    {
        public TabulatedSurf(ICurve directrix, Vector3D generatrix, int index)
            : base(directrix.StartPoint, generatrix, G.Len(G.Cross(generatrix, new Vector3D(1, 0, 0))) > 1e-9 ? G.Cross(new Vector3D(0, 1, 0), generatrix) : new Vector3D(0, 1, 0), index)
        { Directrix = directrix; Generatrix = generatrix; }
        public ICurve Directrix { get; set; }
        public Vector3D Generatrix { get; set; }
    }

    [Serializable]
    public class RevolvedSurf : AnalyticSurf
    {
        public RevolvedSurf(ICurve generatrix, Point3D axisOrigin, Vector3D axis, Vector3D refAxis, int index) : base(axisOrigin, axis, refAxis, index) { Generatrix = generatrix; }
        public ICurve Generatrix { get; set; }
    }

    [Serializable]
    public class NurbsSurf : AnalyticSurf
    {
        public NurbsSurf(int degreeU, double[] knotVectorU, int degreeV, double[] knotVectorV, Point4D[,] controlPoints, int index)
            : base(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(1, 0, 0), index)
        { DegreeU = degreeU; KnotVectorU = knotVectorU; DegreeV = degreeV; KnotVectorV = knotVectorV; ControlPoints = controlPoints; }
        public int DegreeU { get; set; }
        public int DegreeV { get; set; }
        public double[] KnotVectorU { get; set; }
        public double[] KnotVectorV { get; set; }
        public Point4D[,] ControlPoints { get; set; }
    }

    /// <summary>A boundary representation: vertices, edges (curves), faces with loops of oriented edges.</summary>
    [Serializable]
    public class Brep : Entity
    {
        [Serializable]
        public class Vertex : Point3D
        {
            public Vertex(double[] xyz) : base(xyz) { }
        }

        [Serializable]
        public class Edge
        {
            public Edge(ICurve curve, int startVertex, int endVertex) { Curve = curve; StartVertex = startVertex; EndVertex = endVertex; }
            public ICurve Curve { get; set; }
            public int StartVertex { get; set; }
            public int EndVertex { get; set; }
            /// <summary>Indices of the faces using the edge.</summary>
            public int[] Parents { get; set; } = new int[0];
        }

        [Serializable]
        public class OrientedEdge
        {
            public OrientedEdge(int curveIndex, bool isPositive) { CurveIndex = curveIndex; Sense = isPositive; }
            public int CurveIndex { get; set; }
            public bool Sense { get; set; }
        }

        [Serializable]
        public class Loop
        {
            public Loop(OrientedEdge[] edgeUse) { Segments = edgeUse; }
            public OrientedEdge[] Segments { get; set; }
            public bool Sense { get; set; } = true;
        }

        [Serializable]
        public class Face
        {
            public Face(AnalyticSurf surface, Loop[] loops, bool isDoubleSided, object tag) { Surface = surface; Loops = loops; Sense = isDoubleSided; }
            public AnalyticSurf Surface { get; set; }
            public Loop[] Loops { get; set; }
            public bool Sense { get; set; }
            public Surface[] Parametric { get; set; }
        }

        public Brep(Point3D[] vertices, Edge[] edges, Face[] faces, object tag, bool unused, double tolerance)
        { Vertices = vertices; Edges = edges; Faces = faces; Inners = new Face[0][]; UpdateParents(); }

        public Edge[] Edges { get; set; }
        public Face[] Faces { get; set; }
        public Face[][] Inners { get; set; }
        /// <summary>Closed when every edge is shared by two face uses.</summary>
        public bool IsClosed => Edges.Length > 0 && Edges.All(e => e.Parents.Length == 2);

        private void UpdateParents()
        {
            var all = Faces.Concat(Inners.SelectMany(f => f)).ToList();
            foreach (var e in Edges) e.Parents = new int[0];
            for (int f = 0; f < all.Count; f++)
                foreach (var l in all[f].Loops ?? new Loop[0])
                    foreach (var s in l.Segments)
                        if (s.CurveIndex >= 0 && s.CurveIndex < Edges.Length) Edges[s.CurveIndex].Parents = Edges[s.CurveIndex].Parents.Concat(new[] { f }).ToArray();
        }

        /// <summary>Recomputes the edge/face links and each face's trimmed surfaces.</summary>
        public void Rebuild(double tolerance, bool parametric)
        {
            UpdateParents();
            if (parametric)
                foreach (var f in Faces.Concat(Inners.SelectMany(x => x)))
                    f.Parametric = f.Surface?.GetSurface(f.Loops.SelectMany(l => l.Segments.Select(s => Edges[s.CurveIndex].Curve)).ToArray(), false);
        }

        public Surface[] ConvertToSurfaces(double tolerance) { Rebuild(tolerance, true); return Faces.Where(f => f.Parametric != null).SelectMany(f => f.Parametric).ToArray(); }

        public override void TransformBy(Transformation xform)
        {
            Vertices = Vertices.Select(p => G.Tr(xform, p)).ToArray();
            foreach (var e in Edges) e.Curve.TransformBy(xform);
            foreach (var f in Faces.Concat(Inners.SelectMany(x => x)))
                if (f.Surface != null) f.Surface.Plane = G.TrPlane(xform, f.Surface.Plane);
        }
    }
}
