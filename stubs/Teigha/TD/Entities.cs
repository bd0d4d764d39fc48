// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// The drawing entities of Teigha.TD: each keeps what is set on it and gives back what the readers ask for; they are
// serializable, so that a database saved by the stand-in keeps them. A transformation moves the circles, arcs, texts
// and block references (the entities the writer places with one); other entities keep what was set on them.
using System;
using System.Collections.Generic;
using Teigha.Core;

namespace Teigha.TD
{
    public enum TextHorzMode
    {
        kTextLeft,
        kTextCenter,
        kTextRight,
        kTextAlign,
        kTextMid,
        kTextFit
    }

    public enum TextVertMode
    {
        kTextBase,
        kTextBottom,
        kTextVertMid,
        kTextTop
    }

    public enum Poly3dType
    {
        k3dSimplePoly
    }

    public enum FlowDirection
    {
        kTtoB,
        kBtoT
    }

    public enum CellAlignment
    {
        kTopLeft = 1,
        kTopCenter,
        kTopRight,
        kMiddleLeft,
        kMiddleCenter,
        kMiddleRight,
        kBottomLeft,
        kBottomCenter,
        kBottomRight
    }

    /// <summary>Line weights in hundredths of a millimetre; the negative ones follow layer, block or default.</summary>
    public enum LineWeight
    {
        kLnWtByLwDefault = -3,
        kLnWtByBlock = -2,
        kLnWtByLayer = -1,
        kLnWt000 = 0
    }

    public class EdgeArray : List<OdGeCurve2d> { }

    [Serializable]
    public class OdDbEntity : OdDbObject
    {
        private string layerName = "0";
        private OdCmColor color0 = new OdCmColor();
        private string linetypeName = "ByLayer";
        private LineWeight weight = LineWeight.kLnWtByLayer;

        public void setDatabaseDefaults(OdDbDatabase db) { }
        public string layer() => layerName;
        public void setLayer(string name) => layerName = name;
        public OdCmColor color() => color0;
        public void setColor(OdCmColor value) => color0 = value;
        public string linetype() => linetypeName;
        public void setLinetype(string name) => linetypeName = name;
        public void setLineWeight(LineWeight value) => weight = value;
        public virtual void transformBy(OdGeMatrix3d matrix) { }
    }

    /// <summary>Normal and rotation shared by the planar entities; the rotation is measured in the plane's own axes.</summary>
    [Serializable]
    public class OdDbPlanarEntity : OdDbEntity
    {
        protected OdGeVector3d normal0 = OdGeVector3d.kZAxis;
        protected double rotation0;
        public OdGeVector3d normal() => normal0;
        public void setNormal(OdGeVector3d value) => normal0 = value;
        public double rotation() => rotation0;
        public void setRotation(double value) => rotation0 = value;

        /// <summary>The matrix carries the normal; the rotation turns as the plane's X axis does.</summary>
        protected void TransformPlane(OdGeMatrix3d matrix)
        {
            OdGeVector3d axisX = matrix.Transform(PlaneAxisX(normal0));
            normal0 = Unit(matrix.Transform(normal0));
            OdGeVector3d newX = PlaneAxisX(normal0), newY = Cross(normal0, newX);
            rotation0 += Math.Atan2(Dot(axisX, newY), Dot(axisX, newX));
        }

        /// <summary>The X axis of the plane of a normal, by the drawing's arbitrary axis rule: WorldY x N when N is
        /// close to the world Z axis, WorldZ x N otherwise.</summary>
        private static OdGeVector3d PlaneAxisX(OdGeVector3d normal)
        {
            OdGeVector3d n = Unit(normal);
            const double limit = 1.0 / 64.0;
            return Unit(Math.Abs(n.x) < limit && Math.Abs(n.y) < limit ? Cross(new OdGeVector3d(0, 1, 0), n) : Cross(new OdGeVector3d(0, 0, 1), n));
        }

        private static OdGeVector3d Cross(OdGeVector3d a, OdGeVector3d b) => new OdGeVector3d(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        private static double Dot(OdGeVector3d a, OdGeVector3d b) => a.x * b.x + a.y * b.y + a.z * b.z;

        private static OdGeVector3d Unit(OdGeVector3d v)
        {
            double length = Math.Sqrt(Dot(v, v));
            return new OdGeVector3d(v.x / length, v.y / length, v.z / length);
        }
    }

    [Serializable]
    public class OdDbPoint : OdDbEntity
    {
        private OdGePoint3d position0 = new OdGePoint3d();
        public static OdDbPoint createObject() => new OdDbPoint();
        public OdGePoint3d position() => position0;
        public void setPosition(OdGePoint3d value) => position0 = value;
    }

    [Serializable]
    public class OdDbLine : OdDbEntity
    {
        private OdGePoint3d start = new OdGePoint3d(), end = new OdGePoint3d();
        public static OdDbLine createObject() => new OdDbLine();
        public OdGePoint3d startPoint() => start;
        public OdGePoint3d endPoint() => end;
        public void setStartPoint(OdGePoint3d value) => start = value;
        public void setEndPoint(OdGePoint3d value) => end = value;
    }

    [Serializable]
    public class OdDbXline : OdDbEntity
    {
        public static OdDbXline createObject() => new OdDbXline();
        public void setBasePoint(OdGePoint3d value) { }
        public void setUnitDir(OdGeVector3d value) { }
    }

    [Serializable]
    public class OdDbCircle : OdDbPlanarEntity
    {
        private OdGePoint3d center0 = new OdGePoint3d();
        private double radius0;
        public static OdDbCircle createObject() => new OdDbCircle();
        public OdGePoint3d center() => center0;
        public void setCenter(OdGePoint3d value) => center0 = value;
        public double radius() => radius0;
        public void setRadius(double value) => radius0 = value;

        public override void transformBy(OdGeMatrix3d matrix)
        {
            center0 = matrix.Transform(center0);
            radius0 *= matrix.Scale();
            TransformPlane(matrix);
        }
    }

    [Serializable]
    public class OdDbArc : OdDbCircle
    {
        private double start, end;
        public static new OdDbArc createObject() => new OdDbArc();
        public double startAngle() => start;
        public double endAngle() => end;
        public void setStartAngle(double value) => start = value;
        public void setEndAngle(double value) => end = value;

        /// <summary>The angles turn with the plane's X axis.</summary>
        public override void transformBy(OdGeMatrix3d matrix)
        {
            double before = rotation0;
            base.transformBy(matrix);
            start += rotation0 - before;
            end += rotation0 - before;
        }
    }

    [Serializable]
    public class OdDbEllipse : OdDbEntity
    {
        public static OdDbEllipse createObject() => new OdDbEllipse();
        public void set(OdGePoint3d center, OdGeVector3d unitNormal, OdGeVector3d majorAxis, double radiusRatio, double startAngle, double endAngle) { }
    }

    [Serializable]
    public class OdDbPolyline : OdDbPlanarEntity
    {
        private readonly List<OdGePoint2d> vertices = new List<OdGePoint2d>();
        private bool closed;
        private double width, elevation;
        public static OdDbPolyline createObject() => new OdDbPolyline();
        public void reset(bool reuse, uint numVerts) { if (!reuse) vertices.Clear(); }
        public void addVertexAt(uint index, OdGePoint2d point, double bulge, double startWidth, double endWidth) => vertices.Insert((int)System.Math.Min(index, (uint)vertices.Count), point);
        public void setBulgeAt(uint index, double bulge) { }
        public uint numVerts() => (uint)vertices.Count;
        public void getPointAt(uint index, OdGePoint3d point) { point.x = vertices[(int)index].x; point.y = vertices[(int)index].y; point.z = elevation; }
        public bool isClosed() => closed;
        public void setClosed(bool value) => closed = value;
        public void setElevation(double value) => elevation = value;
        public double getConstantWidth() => width;
        public void setConstantWidth(double value) => width = value;
    }

    [Serializable]
    public class OdDb3dPolylineVertex : OdDbEntity
    {
        public static OdDb3dPolylineVertex createObject() => new OdDb3dPolylineVertex();
        public void setPosition(OdGePoint3d value) { }
    }

    [Serializable]
    public class OdDb3dPolyline : OdDbEntity
    {
        public static OdDb3dPolyline createObject() => new OdDb3dPolyline();
        public void setPolyType(Poly3dType type) { }
        public OdDbObjectId appendVertex(OdDb3dPolylineVertex vertex) => vertex.objectId();
        public void makeClosed() { }
        public void makeOpen() { }
    }

    [Serializable]
    public class OdDbText : OdDbPlanarEntity
    {
        private string text = string.Empty;
        private OdGePoint3d position0 = new OdGePoint3d();
        private double height0, widthFactor0 = 1;
        private OdDbObjectId style = new OdDbObjectId(null);
        public static OdDbText createObject() => new OdDbText();
        public string textString() => text;
        public void setTextString(string value) => text = value;
        public OdGePoint3d position() => position0;
        public void setPosition(OdGePoint3d value) => position0 = value;
        public double height() => height0;
        public void setHeight(double value) => height0 = value;
        public double widthFactor() => widthFactor0;
        public void setWidthFactor(double value) => widthFactor0 = value;
        public OdDbObjectId textStyle() => style;
        public void setTextStyle(OdDbObjectId value) => style = value;
        public void setHorizontalMode(TextHorzMode mode) { }
        public void setVerticalMode(TextVertMode mode) { }
        public void mirrorInX(bool value) { }
        public void mirrorInY(bool value) { }

        public override void transformBy(OdGeMatrix3d matrix)
        {
            position0 = matrix.Transform(position0);
            height0 *= matrix.Scale();
            TransformPlane(matrix);
        }
    }

    [Serializable]
    public class OdDbAttributeDefinition : OdDbText
    {
        public static new OdDbAttributeDefinition createObject() => new OdDbAttributeDefinition();
        public void setTag(string value) { }
        public void setPrompt(string value) { }
        public void setInvisible(bool value) { }
        public void setConstant(bool value) { }
        public void setVerifiable(bool value) { }
        public void setPreset(bool value) { }
    }

    [Serializable]
    public class OdDbAttribute : OdDbText
    {
        public static new OdDbAttribute createObject() => new OdDbAttribute();
        public void setTag(string value) { }
        public void setInvisible(bool value) { }
    }

    [Serializable]
    public class OdDbMText : OdDbPlanarEntity
    {
        public enum AttachmentPoint
        {
            kTopLeft = 1,
            kTopCenter,
            kTopRight,
            kMiddleLeft,
            kMiddleCenter,
            kMiddleRight,
            kBottomLeft,
            kBottomCenter,
            kBottomRight
        }

        private string contents0 = string.Empty;
        private OdGePoint3d location0 = new OdGePoint3d();
        private double textHeight0, width0, spacing = 1;
        private OdDbObjectId style = new OdDbObjectId(null);
        public static OdDbMText createObject() => new OdDbMText();
        public string contents() => contents0;
        public void setContents(string value) => contents0 = value;
        public OdGePoint3d location() => location0;
        public void setLocation(OdGePoint3d value) => location0 = value;
        public double textHeight() => textHeight0;
        public void setTextHeight(double value) => textHeight0 = value;
        public double width() => width0;
        public void setWidth(double value) => width0 = value;
        public void setHeight(double value) { }
        public double lineSpacingFactor() => spacing;
        public void setLineSpacingFactor(double value) => spacing = value;
        public OdDbObjectId textStyle() => style;
        public void setTextStyle(OdDbObjectId value) => style = value;
        public void setAttachment(AttachmentPoint value) { }

        public override void transformBy(OdGeMatrix3d matrix)
        {
            location0 = matrix.Transform(location0);
            textHeight0 *= matrix.Scale();
            width0 *= matrix.Scale();
            TransformPlane(matrix);
        }
    }

    [Serializable]
    public class OdDbBlockReference : OdDbPlanarEntity
    {
        private OdGePoint3d position0 = new OdGePoint3d();
        private OdDbObjectId record = new OdDbObjectId(null);
        private OdGeScale3d scale = new OdGeScale3d(1, 1, 1);
        public static OdDbBlockReference createObject() => new OdDbBlockReference();
        public OdGePoint3d position() => position0;
        public void setPosition(OdGePoint3d value) => position0 = value;
        public OdDbObjectId blockTableRecord() => record;
        public void setBlockTableRecord(OdDbObjectId value) => record = value;
        public OdGeScale3d scaleFactors() => scale;
        public void setScaleFactors(OdGeScale3d value) => scale = value;
        public OdDbObjectId appendAttribute(OdDbAttribute attribute) => attribute.objectId();

        public override void transformBy(OdGeMatrix3d matrix)
        {
            position0 = matrix.Transform(position0);
            double s = matrix.Scale();
            scale = new OdGeScale3d(scale.sx * s, scale.sy * s, scale.sz * s);
            TransformPlane(matrix);
        }
    }

    [Serializable]
    public class OdDbViewport : OdDbEntity
    {
        public static OdDbViewport createObject() => new OdDbViewport();
        public void setVisualStyle(OdDbObjectId id) { }
        public void setPerspectiveOn() { }
        public void setPerspectiveOff() { }
        public void setUcs(OdGePoint3d origin, OdGeVector3d xAxis, OdGeVector3d yAxis) { }
        public void setUcsPerViewport(bool value) { }
        public void setViewDirection(OdGeVector3d value) { }
        public void setViewCenter(OdGePoint2d value) { }
        public void setWidth(double value) { }
        public void setHeight(double value) { }
        public void setCenterPoint(OdGePoint3d value) { }
        public void setCustomScale(double value) { }
    }

    [Serializable]
    public class OdDbFace : OdDbEntity
    {
        public static OdDbFace createObject() => new OdDbFace();
        public void setVertexAt(int index, OdGePoint3d point) { }
        public void makeEdgeVisibleAt(int index) { }
        public void makeEdgeInvisibleAt(int index) { }
    }

    [Serializable]
    public class OdDbPolyFaceMeshVertex : OdDbEntity
    {
        public static OdDbPolyFaceMeshVertex createObject() => new OdDbPolyFaceMeshVertex();
        public void setPosition(OdGePoint3d value) { }
    }

    [Serializable]
    public class OdDbFaceRecord : OdDbEntity
    {
        public static OdDbFaceRecord createObject() => new OdDbFaceRecord();
        public void setVertexAt(int index, short vertexIndex) { }
    }

    [Serializable]
    public class OdDbPolyFaceMesh : OdDbEntity
    {
        public static OdDbPolyFaceMesh createObject() => new OdDbPolyFaceMesh();
        public OdDbObjectId appendVertex(OdDbPolyFaceMeshVertex vertex) => vertex.objectId();
        public OdDbObjectId appendFaceRecord(OdDbFaceRecord face) => face.objectId();
    }

    [Serializable]
    public class OdDbTable : OdDbEntity
    {
        private readonly HashSet<ulong> merged = new HashSet<ulong>();
        public static OdDbTable createObject() => new OdDbTable();
        public void setNumRows(uint value) { }
        public void setNumColumns(uint value) { }
        public void setPosition(OdGePoint3d value) { }
        public void setFlowDirection(FlowDirection value) { }
        public void setRowHeight(uint row, double height) { }
        public void setColumnWidth(uint column, double width) { }
        public void setHorzCellMargin(double value) { }
        public void setVertCellMargin(double value) { }
        public void setTextString(uint row, uint column, string text) { }
        public void setTextHeight(uint row, uint column, double height) { }
        public void setTextStyle(uint row, uint column, OdDbObjectId style) { }
        public void setAlignment(uint row, uint column, CellAlignment alignment) { }
        public bool isMergedCell(uint row, uint column) => merged.Contains(((ulong)row << 32) | column);

        public void mergeCells(uint minRow, uint minColumn, uint maxRow, uint maxColumn)
        {
            for (uint r = minRow; r <= maxRow; r++)
                for (uint c = minColumn; c <= maxColumn; c++)
                    merged.Add(((ulong)r << 32) | c);
        }
    }

    [Serializable]
    public class OdDbSpline : OdDbEntity
    {
        public enum SplineType
        {
            kFitPoints
        }

        public static OdDbSpline createObject() => new OdDbSpline();
        public void setNurbsData(int degree, bool rational, bool closed, bool periodic, OdGePoint3dArray controlPoints, OdGeDoubleArray knots, OdGeDoubleArray weights, double controlPointTolerance, double knotTolerance) { }
        public void setType(SplineType type) { }
    }

    [Serializable]
    public class OdDbHatch : OdDbEntity
    {
        public enum HatchPatternType
        {
            kPreDefined
        }

        public enum HatchStyle
        {
            kNormal
        }

        private readonly List<OdGePoint2dArray> polylineLoops = new List<OdGePoint2dArray>();
        private string pattern = string.Empty;
        private double scale = 1, angle;

        public static OdDbHatch createObject() => new OdDbHatch();
        public void setAssociative(bool value) { }
        public string patternName() => pattern;
        public void setPattern(HatchPatternType type, string name) => pattern = name;
        public double patternScale() => scale;
        public void setPatternScale(double value) => scale = value;
        public double patternAngle() => angle;
        public void setPatternAngle(double value) => angle = value;
        public void setHatchStyle(HatchStyle value) { }
        public OdGeVector3d normal() => OdGeVector3d.kZAxis;
        public double elevation() => 0;

        /// <summary>Edge loops are not kept; polyline loops are (without their bulges).</summary>
        public void appendLoop(int loopType, EdgeArray edges) { }
        public void appendLoop(int loopType, OdGePoint2dArray vertices, OdGeDoubleArray bulges) => polylineLoops.Add(vertices);
        public int numLoops() => polylineLoops.Count;
        public void getLoopAt(int index, OdGePoint2dArray vertices, OdGeDoubleArray bulges) => vertices.AddRange(polylineLoops[index]);
    }

    [Serializable]
    public class OdDbRasterImageDef : OdDbObject
    {
        public static OdDbRasterImageDef createObject() => new OdDbRasterImageDef();
        public static OdDbObjectId createImageDictionary(OdDbDatabase db) => new OdDbDictionary().objectId();
        public void setSourceFileName(string value) { }
        public void setImage(OdGiRasterImage image, bool modified) { }
    }

    [Serializable]
    public class OdDbRasterImage : OdDbEntity
    {
        [System.Flags]
        public enum ImageDisplayOpt
        {
            kShow = 1,
            kShowUnAligned = 2,
            kTransparent = 8
        }

        public static OdDbRasterImage createObject() => new OdDbRasterImage();
        public void setImageDefId(OdDbObjectId id) { }
        public void setOrientation(OdGePoint3d origin, OdGeVector3d u, OdGeVector3d v) { }
        public void setDisplayOpt(ImageDisplayOpt option, bool value) { }
    }

    /// <summary>Entities carrying a modeller body; the stand-in's body is empty.</summary>
    [Serializable]
    public class OdDbModelerEntity : OdDbEntity
    {
        public void brep(OdBrBrep brep) { }
        public void setBody(System.IntPtr body) { }
    }

    [Serializable]
    public class OdDb3dSolid : OdDbModelerEntity
    {
        public static OdDb3dSolid createObject() => new OdDb3dSolid();
        public static OdRxClass desc() => new OdRxClass(typeof(OdDb3dSolid));
    }

    [Serializable]
    public class OdDbBody : OdDbModelerEntity
    {
        public static OdRxClass desc() => new OdRxClass(typeof(OdDbBody));
    }

    [Serializable]
    public class OdDbRegion : OdDbModelerEntity
    {
        public static OdRxClass desc() => new OdRxClass(typeof(OdDbRegion));
    }

    [Serializable]
    public class OdDbSurface : OdDbModelerEntity
    {
        public static OdRxClass desc() => new OdRxClass(typeof(OdDbSurface));
    }

    [Serializable]
    public class OdDbNurbSurface : OdDbSurface
    {
        public static OdDbNurbSurface createObject() => new OdDbNurbSurface();
    }

    [Serializable]
    public class OdDbRevolvedSurface : OdDbSurface { }
}
