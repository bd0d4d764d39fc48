// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// Dimensions and leaders of Teigha.TD: they keep their text, post text, points and text height.
using System;
using Teigha.Core;

namespace Teigha.TD
{
    [Serializable]
    public class OdDbDimension : OdDbEntity
    {
        private string text = string.Empty, post = string.Empty;
        private double textHeight = 0.18;
        private readonly OdDbObjectId style = new OdDbDimStyleTableRecord().objectId();

        public string dimensionText() => text;
        public void setDimensionText(string value) => text = value;
        public string dimpost() => post;
        public void setDimpost(string value) => post = value;
        public double dimtxt() => textHeight;
        public void setDimtxt(double value) => textHeight = value;
        public OdDbObjectId dimensionStyle() => style;
        public void setTextPosition(OdGePoint3d value) { }
        public void setDimexo(double value) { }
        public void setDimexe(double value) { }
        public void setDimdec(short value) { }
        public void setDimadec(short value) { }
        public void setDimasz(double value) { }
        public void setDimtxsty(OdDbObjectId value) { }
        public void setDimsah(bool value) { }
        public void setDimblk(string value) { }
        public void setDimblk1(string value) { }
        public void setDimblk2(string value) { }
        public void setDimse1(bool value) { }
        public void setDimse2(bool value) { }
        public void setDimcen(double value) { }
    }

    [Serializable]
    public class OdDbAlignedDimension : OdDbDimension
    {
        protected OdGePoint3d xLine1 = new OdGePoint3d(), xLine2 = new OdGePoint3d(), dimLine = new OdGePoint3d();
        public OdGePoint3d xLine1Point() => xLine1;
        public OdGePoint3d xLine2Point() => xLine2;
        public OdGePoint3d dimLinePoint() => dimLine;
        public void setXLine1Point(OdGePoint3d value) => xLine1 = value;
        public void setXLine2Point(OdGePoint3d value) => xLine2 = value;
        public void setDimLinePoint(OdGePoint3d value) => dimLine = value;
    }

    [Serializable]
    public class OdDbRotatedDimension : OdDbDimension
    {
        private OdGePoint3d xLine1 = new OdGePoint3d(), xLine2 = new OdGePoint3d(), dimLine = new OdGePoint3d();
        public static OdDbRotatedDimension createObject() => new OdDbRotatedDimension();
        public OdGePoint3d xLine1Point() => xLine1;
        public OdGePoint3d xLine2Point() => xLine2;
        public OdGePoint3d dimLinePoint() => dimLine;
        public void setXLine1Point(OdGePoint3d value) => xLine1 = value;
        public void setXLine2Point(OdGePoint3d value) => xLine2 = value;
        public void setDimLinePoint(OdGePoint3d value) => dimLine = value;
        public void setRotation(double value) { }
    }

    [Serializable]
    public class OdDb3PointAngularDimension : OdDbDimension
    {
        public static OdDb3PointAngularDimension createObject() => new OdDb3PointAngularDimension();
        public void setCenterPoint(OdGePoint3d value) { }
        public void setXLine1Point(OdGePoint3d value) { }
        public void setXLine2Point(OdGePoint3d value) { }
        public void setArcPoint(OdGePoint3d value) { }
    }

    [Serializable]
    public class OdDbRadialDimension : OdDbDimension
    {
        public static OdDbRadialDimension createObject() => new OdDbRadialDimension();
        public void setCenter(OdGePoint3d value) { }
        public void setChordPoint(OdGePoint3d value) { }
        public void setLeaderLength(double value) { }
    }

    [Serializable]
    public class OdDbDiametricDimension : OdDbDimension
    {
        public static OdDbDiametricDimension createObject() => new OdDbDiametricDimension();
        public void setChordPoint(OdGePoint3d value) { }
        public void setFarChordPoint(OdGePoint3d value) { }
        public void setLeaderLength(double value) { }
    }

    [Serializable]
    public class OdDbOrdinateDimension : OdDbDimension
    {
        public static OdDbOrdinateDimension createObject() => new OdDbOrdinateDimension();
        public void useXAxis() { }
        public void useYAxis() { }
        public void setOrigin(OdGePoint3d value) { }
        public void setDefiningPoint(OdGePoint3d value) { }
        public void setLeaderEndPoint(OdGePoint3d value) { }
        public void setHorizontalRotation(double value) { }
    }

    [Serializable]
    public class OdDbLeader : OdDbEntity
    {
        private readonly OdDbObjectId style = new OdDbDimStyleTableRecord().objectId();
        public static OdDbLeader createObject() => new OdDbLeader();
        public void appendVertex(OdGePoint3d point) { }
        public OdDbObjectId dimensionStyle() => style;
        public void setDimldrblk(OdDbObjectId value) { }
        public void setDimscale(double value) { }
        public void setDimasz(double value) { }
    }
}
