// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// Geometry part (Teigha.Core, OdGe*): plain value holders with the members the translators call; nothing is computed
// but what a matrix does to points and vectors. The points and vectors a drawing keeps are serializable, as the database
// is (see Database.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Teigha.Core
{
    public class OdGe
    {
        public enum EntityId
        {
            kLineSeg3d,
            kEllipArc3d,
            kNurbCurve3d,
            kPlane,
            kCone,
            kCylinder,
            kEllipCone,
            kEllipCylinder,
            kSphere,
            kTorus,
            kNurbSurface,
            kExternalBoundedSurface
        }
    }

    [Serializable]
    public class OdGePoint3d
    {
        public static readonly OdGePoint3d kOrigin = new OdGePoint3d();
        public double x, y, z;
        public OdGePoint3d() { }
        public OdGePoint3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
    }

    [Serializable]
    public class OdGeVector3d
    {
        public static readonly OdGeVector3d kZAxis = new OdGeVector3d(0, 0, 1);
        public double x, y, z;
        public OdGeVector3d() { }
        public OdGeVector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
    }

    [Serializable]
    public class OdGePoint2d
    {
        public double x, y;
        public OdGePoint2d() { }
        public OdGePoint2d(double x, double y) { this.x = x; this.y = y; }
    }

    public class OdGeVector2d
    {
        public double x, y;
        public OdGeVector2d(double x, double y) { this.x = x; this.y = y; }
    }

    [Serializable]
    public class OdGeScale3d
    {
        public double sx, sy, sz;
        public OdGeScale3d(double sx, double sy, double sz) { this.sx = sx; this.sy = sy; this.sz = sz; }
    }

    public class OdGeMatrix3d
    {
        private readonly double[,] m = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        public double this[int row, int column] { get => m[row, column]; set => m[row, column] = value; }

        /// <summary>The columns are the axes and the origin.</summary>
        public OdGeMatrix3d setCoordSystem(OdGePoint3d origin, OdGeVector3d xAxis, OdGeVector3d yAxis, OdGeVector3d zAxis)
        {
            double[][] columns = { new[] { xAxis.x, xAxis.y, xAxis.z }, new[] { yAxis.x, yAxis.y, yAxis.z }, new[] { zAxis.x, zAxis.y, zAxis.z }, new[] { origin.x, origin.y, origin.z } };
            for (int c = 0; c < 4; c++)
                for (int r = 0; r < 3; r++)
                    m[r, c] = columns[c][r];
            return this;
        }

        /// <summary>The point carried by the matrix.</summary>
        internal OdGePoint3d Transform(OdGePoint3d p) => new OdGePoint3d(
            m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3],
            m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3],
            m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);

        /// <summary>The vector carried by the matrix (without the move).</summary>
        internal OdGeVector3d Transform(OdGeVector3d v) => new OdGeVector3d(
            m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z,
            m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z,
            m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);

        /// <summary>The length the matrix gives a unit along X: the scale of a scaled orthogonal matrix.</summary>
        internal double Scale() => Math.Sqrt(m[0, 0] * m[0, 0] + m[1, 0] * m[1, 0] + m[2, 0] * m[2, 0]);

        /// <summary>True when the three axes are mutually perpendicular and of one length.</summary>
        public bool isScaledOrtho()
        {
            double Dot(int a, int b) => m[0, a] * m[0, b] + m[1, a] * m[1, b] + m[2, a] * m[2, b];
            const double tol = 1e-9;
            double l0 = Dot(0, 0);
            return Math.Abs(Dot(0, 1)) < tol && Math.Abs(Dot(0, 2)) < tol && Math.Abs(Dot(1, 2)) < tol
                   && Math.Abs(Dot(1, 1) - l0) < tol * Math.Max(1, l0) && Math.Abs(Dot(2, 2) - l0) < tol * Math.Max(1, l0);
        }
    }

    public class OdGeInterval
    {
        private double lower, upper;
        public double length() => upper - lower;
        public double lowerBound() => lower;
        public double upperBound() => upper;
    }

    public class OdGePoint3dArray : List<OdGePoint3d>
    {
        public OdGePoint3dArray() { }
        public OdGePoint3dArray(int capacity) : base(capacity) { }
    }

    [Serializable]
    public class OdGePoint2dArray : List<OdGePoint2d>
    {
        public OdGePoint2dArray() { }
        public OdGePoint2dArray(int capacity) : base(capacity) { }
    }

    public class OdGeDoubleArray : List<double>
    {
        public OdGeDoubleArray() { }
        public OdGeDoubleArray(int capacity) : base(capacity) { }
        public OdGeDoubleArray(double[] values) : base(values) { }
    }

    public class OdGeKnotVector
    {
        private readonly List<double> knots = new List<double>();
        public double this[int index] => knots[index];
        public int length() => knots.Count;
        public OdGeKnotVector append(double value) { knots.Add(value); return this; }
    }

    /// <summary>Base of the 3D geometry: its kind.</summary>
    public class OdGeEntity3d : IDisposable
    {
        public virtual OdGe.EntityId type() => OdGe.EntityId.kExternalBoundedSurface;
        public void Dispose() { }
    }

    public class OdGeEntity2d : IDisposable
    {
        public static HandleRef getCPtr(OdGeEntity2d entity) => new HandleRef(entity, IntPtr.Zero);
        public OdGeEntity2d copy() => (OdGeEntity2d)MemberwiseClone();
        public void Dispose() { }
    }

    public class OdGeCurve3d : OdGeEntity3d
    {
        protected OdGePoint3d start, end;
        public bool hasStartPoint(OdGePoint3d p) { if (start == null) return false; p.x = start.x; p.y = start.y; p.z = start.z; return true; }
        public bool hasEndPoint(OdGePoint3d p) { if (end == null) return false; p.x = end.x; p.y = end.y; p.z = end.z; return true; }
    }

    public class OdGeLineSeg3d : OdGeCurve3d
    {
        public OdGeLineSeg3d() { }
        public OdGeLineSeg3d(OdGePoint3d start, OdGePoint3d end) { this.start = start; this.end = end; }
        public override OdGe.EntityId type() => OdGe.EntityId.kLineSeg3d;
        public void Assign(OdGeCurve3d curve) { if (curve is OdGeLineSeg3d l) { start = l.start; end = l.end; } }
        public OdGePoint3d startPoint() => start ?? new OdGePoint3d();
        public OdGePoint3d endPoint() => end ?? new OdGePoint3d();
    }

    public class OdGeEllipArc3d : OdGeCurve3d
    {
        private OdGePoint3d c = new OdGePoint3d();
        private OdGeVector3d major = new OdGeVector3d(1, 0, 0), minor = new OdGeVector3d(0, 1, 0);
        private double majorR, minorR, startA, endA;
        public OdGeEllipArc3d() { }
        public OdGeEllipArc3d(OdGePoint3d center, OdGeVector3d majorAxis, OdGeVector3d minorAxis, double majorRadius, double minorRadius, double startAngle, double endAngle)
        {
            c = center; major = majorAxis; minor = minorAxis; majorR = majorRadius; minorR = minorRadius; startA = startAngle; endA = endAngle;
        }
        public override OdGe.EntityId type() => OdGe.EntityId.kEllipArc3d;
        public void Assign(OdGeCurve3d curve) { if (curve is OdGeEllipArc3d e) { c = e.c; major = e.major; minor = e.minor; majorR = e.majorR; minorR = e.minorR; startA = e.startA; endA = e.endA; } }
        public void getPlane(OdGePlane plane) => plane.Assign(new OdGePlane(c, major, minor));
        public OdGePoint3d center() => c;
        public double majorRadius() => majorR;
        public double minorRadius() => minorR;
        public double startAng() => startA;
        public double endAng() => endA;
    }

    public class OdGeNurbCurve3d : OdGeCurve3d
    {
        private int deg;
        private OdGeKnotVector knots = new OdGeKnotVector();
        private OdGePoint3dArray points = new OdGePoint3dArray();
        private OdGeDoubleArray weights = new OdGeDoubleArray();
        public OdGeNurbCurve3d() { }
        public OdGeNurbCurve3d(int degree, OdGeKnotVector knots, OdGePoint3dArray controlPoints, OdGeDoubleArray weights, bool isPeriodic)
        {
            deg = degree; this.knots = knots; points = controlPoints; this.weights = weights;
        }
        public override OdGe.EntityId type() => OdGe.EntityId.kNurbCurve3d;
        public void Assign(OdGeCurve3d curve) { if (curve is OdGeNurbCurve3d n) { deg = n.deg; knots = n.knots; points = n.points; weights = n.weights; } }
        public bool isRational() => weights.Count > 0;
        public int numKnots() => knots.length();
        public int numControlPoints() => points.Count;
        public OdGePoint3d controlPointAt(int i) => points[i];
        public double weightAt(int i) => weights.Count > i ? weights[i] : 1.0;
        public double knotAt(int i) => knots[i];
        public int degree() => deg;
    }

    public class OdGeCurve2d : OdGeEntity2d
    {
        public OdGeCurve2d() { }
        public OdGeCurve2d(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class OdGeLineSeg2d : OdGeCurve2d
    {
        public OdGeLineSeg2d(OdGePoint2d start, OdGePoint2d end) { }
    }

    public class OdGeCircArc2d : OdGeCurve2d
    {
        public OdGeCircArc2d() { }
        public OdGeCircArc2d(OdGePoint2d start, OdGePoint2d point, OdGePoint2d end) { }
        public OdGeCircArc2d setCenter(OdGePoint2d center) => this;
        public OdGeCircArc2d setRadius(double radius) => this;
        public OdGeCircArc2d setAngles(double startAngle, double endAngle) => this;
    }

    public class OdGeEllipArc2d : OdGeCurve2d
    {
        public OdGeEllipArc2d(OdGePoint2d center, OdGeVector2d majorAxis, OdGeVector2d minorAxis, double majorRadius, double minorRadius, double startAngle, double endAngle) { }
    }

    public class OdGeNurbCurve2d : OdGeCurve2d
    {
        public OdGeNurbCurve2d(int degree, OdGeKnotVector knots, OdGePoint2dArray controlPoints, OdGeDoubleArray weights, bool isPeriodic) { }
        public OdGeNurbCurve2d(int degree, OdGeKnotVector knots, OdGePoint2dArray controlPoints, bool isPeriodic) { }
    }

    public class OdGeNurbCurve3dArrayPtr : List<OdGeNurbCurve3d> { }

    public class OdGeNurbCurve2dArrayPtr : List<OdGeNurbCurve2d> { }

    public class OdGeNurbCurve3dArray2d : List<OdGeNurbCurve3dArrayPtr> { }

    public class OdGeNurbCurve2dArray2d : List<OdGeNurbCurve2dArrayPtr> { }

    public class OdGeSurface : OdGeEntity3d
    {
    }

    public class OdGePlane : OdGeSurface
    {
        private OdGePoint3d origin = new OdGePoint3d();
        private OdGeVector3d u = new OdGeVector3d(1, 0, 0), v = new OdGeVector3d(0, 1, 0);
        public OdGePlane() { }
        public OdGePlane(OdGePoint3d origin, OdGeVector3d uAxis, OdGeVector3d vAxis) { this.origin = origin; u = uAxis; v = vAxis; }
        public override OdGe.EntityId type() => OdGe.EntityId.kPlane;
        public void Assign(OdGeSurface surface) { if (surface is OdGePlane p) { origin = p.origin; u = p.u; v = p.v; } }
        public OdGePoint3d pointOnPlane() => origin;
        public OdGeVector3d normal() => new OdGeVector3d(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
        public void getCoordSystem(OdGePoint3d o, OdGeVector3d axis1, OdGeVector3d axis2)
        {
            o.x = origin.x; o.y = origin.y; o.z = origin.z;
            axis1.x = u.x; axis1.y = u.y; axis1.z = u.z;
            axis2.x = v.x; axis2.y = v.y; axis2.z = v.z;
        }
        public bool isNormalReversed() => false;
    }

    /// <summary>Base of the surfaces of revolution and extrusion: outer normal, axes and origin.</summary>
    public class OdGeAxisSurface : OdGeSurface
    {
        protected bool outerNormal = true;
        protected OdGePoint3d origin0 = new OdGePoint3d();
        protected OdGeVector3d axis = new OdGeVector3d(0, 0, 1), reference = new OdGeVector3d(1, 0, 0);
        protected double r1, r2, angle;
        public bool isOuterNormal() => outerNormal;
        public void setIsOuterNormal(bool value) => outerNormal = value;
        public OdGeVector3d axisOfSymmetry() => axis;
        public OdGeVector3d refAxis() => reference;
        public void Assign(OdGeSurface surface)
        {
            if (surface is OdGeAxisSurface s)
            {
                outerNormal = s.outerNormal; origin0 = s.origin0; axis = s.axis; reference = s.reference; r1 = s.r1; r2 = s.r2; angle = s.angle;
            }
        }
    }

    public class OdGeCone : OdGeAxisSurface
    {
        public OdGeCone() { }
        public OdGeCone(double cosineAngle, double sineAngle, OdGePoint3d baseOrigin, double baseRadius, OdGeVector3d axisOfSymmetry)
        {
            angle = Math.Atan2(sineAngle, cosineAngle); origin0 = baseOrigin; r1 = baseRadius; axis = axisOfSymmetry;
        }
        public override OdGe.EntityId type() => OdGe.EntityId.kCone;
        public OdGePoint3d baseCenter() => origin0;
        public OdGePoint3d apex() => origin0;
        public double halfAngle() => angle;
        public double baseRadius() => r1;
    }

    public class OdGeCylinder : OdGeAxisSurface
    {
        public OdGeCylinder() { }
        public OdGeCylinder(double radius, OdGePoint3d origin, OdGeVector3d axisOfSymmetry) { r1 = radius; origin0 = origin; axis = axisOfSymmetry; }
        public override OdGe.EntityId type() => OdGe.EntityId.kCylinder;
        public OdGePoint3d origin() => origin0;
        public double radius() => r1;
    }

    public class OdGeEllipCylinder : OdGeAxisSurface
    {
        public override OdGe.EntityId type() => OdGe.EntityId.kEllipCylinder;
        public OdGePoint3d origin() => origin0;
        public OdGeVector3d majorAxis() => reference;
        public OdGeVector3d minorAxis() => new OdGeVector3d(0, 1, 0);
        public double majorRadius() => r1;
        public double minorRadius() => r2;
        public void getAngles(out double startAngle, out double endAngle) { startAngle = 0; endAngle = 2 * Math.PI; }
        public void getHeight(OdGeInterval height) { }
    }

    public class OdGeEllipCone : OdGeAxisSurface
    {
        public override OdGe.EntityId type() => OdGe.EntityId.kEllipCone;
        public OdGePoint3d baseCenter() => origin0;
        public OdGeVector3d majorAxis() => reference;
        public OdGeVector3d minorAxis() => new OdGeVector3d(0, 1, 0);
        public double majorRadius() => r1;
        public double minorRadius() => r2;
        public double halfAngle() => angle;
        public void getHeight(OdGeInterval height) { }
    }

    public class OdGeSphere : OdGeAxisSurface
    {
        public OdGeSphere() { }
        public OdGeSphere(double radius, OdGePoint3d center) { r1 = radius; origin0 = center; }
        public override OdGe.EntityId type() => OdGe.EntityId.kSphere;
        public OdGePoint3d center() => origin0;
        public OdGeVector3d northAxis() => axis;
        public double radius() => r1;
    }

    public class OdGeTorus : OdGeAxisSurface
    {
        public OdGeTorus() { }
        public OdGeTorus(double majorRadius, double minorRadius, OdGePoint3d center, OdGeVector3d axisOfSymmetry) { r1 = majorRadius; r2 = minorRadius; origin0 = center; axis = axisOfSymmetry; }
        public override OdGe.EntityId type() => OdGe.EntityId.kTorus;
        public OdGePoint3d center() => origin0;
        public double majorRadius() => r1;
        public double minorRadius() => r2;
    }

    public class OdGeNurbSurface : OdGeSurface
    {
        private int degreeU, degreeV, countU, countV;
        private OdGePoint3dArray points = new OdGePoint3dArray();
        private OdGeDoubleArray weights = new OdGeDoubleArray();
        private OdGeKnotVector knotsU = new OdGeKnotVector(), knotsV = new OdGeKnotVector();

        public override OdGe.EntityId type() => OdGe.EntityId.kNurbSurface;

        public void Assign(OdGeSurface surface)
        {
            if (surface is OdGeNurbSurface n)
                set(n.degreeU, n.degreeV, 0, 0, n.countU, n.countV, n.points, n.weights, n.knotsU, n.knotsV);
        }

        public void set(int degreeInU, int degreeInV, int propsInU, int propsInV, int numControlPointsInU, int numControlPointsInV, OdGePoint3dArray controlPoints, OdGeDoubleArray weights, OdGeKnotVector uKnots, OdGeKnotVector vKnots)
        {
            degreeU = degreeInU; degreeV = degreeInV; countU = numControlPointsInU; countV = numControlPointsInV;
            points = controlPoints; this.weights = weights; knotsU = uKnots; knotsV = vKnots;
        }

        public void getDefinition(out int degreeInU, out int degreeInV, out int rational, out int properties, out int numControlPointsInU, out int numControlPointsInV,
            OdGePoint3dArray controlPoints, OdGeDoubleArray weights, OdGeKnotVector uKnots, OdGeKnotVector vKnots)
        {
            degreeInU = degreeU; degreeInV = degreeV; rational = this.weights.Count > 0 ? 1 : 0; properties = 0;
            numControlPointsInU = countU; numControlPointsInV = countV;
            controlPoints.AddRange(points);
            weights.AddRange(this.weights);
            for (int i = 0; i < knotsU.length(); i++) uKnots.append(knotsU[i]);
            for (int i = 0; i < knotsV.length(); i++) vKnots.append(knotsV[i]);
        }
    }

    public class OdGeExternalBoundedSurface : OdGeSurface
    {
        private OdGeSurface baseSurface = new OdGeSurface();
        public override OdGe.EntityId type() => OdGe.EntityId.kExternalBoundedSurface;
        public void Assign(OdGeSurface surface) => baseSurface = surface is OdGeExternalBoundedSurface e ? e.baseSurface : surface;
        public OdGeSurface getBaseSurfaceEx() => baseSurface;
        public bool isPlane() => baseSurface is OdGePlane;
        public bool isCylinder() => baseSurface is OdGeCylinder;
        public bool isCone() => baseSurface is OdGeCone;
        public bool isSphere() => baseSurface is OdGeSphere;
        public bool isTorus() => baseSurface is OdGeTorus;
        public bool isEllipCylinder() => baseSurface is OdGeEllipCylinder;
        public bool isEllipCone() => baseSurface is OdGeEllipCone;
    }
}
