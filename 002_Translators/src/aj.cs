using System;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using Teigha.Core;
using Teigha.TD;

/// <summary>
/// What every entity written by <see cref="EntityExporter"/> shares: layer, color, line type and line weight,
/// the matrix of its plane, the dimension settings and arrowheads.
/// </summary>
internal static class EntityStyle
{
    /// <summary>
    /// Gives the drawing entity the layer, color, line type and line weight of the Eyeshot entity.
    /// </summary>
    internal static void ApplyCommonProperties(Entity e, OdDbEntity ent, WriteDatabase.WriteSession at)
    {
        ent.setLayer(string.IsNullOrEmpty(e.LayerName) ? "0" : e.LayerName);

        switch (e.ColorMethod)
        {
            case colorMethodType.byLayer:
                ent.setColor(new OdCmColor(OdCmEntityColor.Items_ColorMethod.kByLayer));
                break;
            case colorMethodType.byParent:
                ent.setColor(new OdCmColor(OdCmEntityColor.Items_ColorMethod.kByBlock));
                break;
            default:
                ent.setColor(MakeColor(e.Color.R, e.Color.G, e.Color.B, at.sy()));
                break;
        }

        if (e.LineTypeMethod == colorMethodType.byEntity && !string.IsNullOrEmpty(e.LineTypeName))
            ent.setLinetype(e.LineTypeName);

        if (e.LineWeightMethod == colorMethodType.byEntity)
        {
            // The drawing counts line weights in hundredths of a millimetre.
            double millimetres = at.LineWeightUnits == lineWeightUnitsType.Inches ? e.LineWeight * 25.4 : e.LineWeight;
            ent.setLineWeight((LineWeight)(int)Math.Round(millimetres * 100));
        }
    }

    /// <summary>
    /// A drawing color of the given components.
    /// </summary>
    internal static OdCmColor MakeColor(byte r, byte g, byte b, OdCmEntityColor.Items_ColorMethod method)
    {
        var color = new OdCmColor(method);
        color.setRGB(r, g, b);
        return color;
    }

    /// <summary>
    /// The matrix that takes the XY plane to the plane.
    /// </summary>
    internal static OdGeMatrix3d GetPlaneMatrix(Plane p)
    {
        var m = new OdGeMatrix3d();
        m.setCoordSystem(new OdGePoint3d(p.Origin.X, p.Origin.Y, p.Origin.Z),
                         new OdGeVector3d(p.AxisX.X, p.AxisX.Y, p.AxisX.Z),
                         new OdGeVector3d(p.AxisY.X, p.AxisY.Y, p.AxisY.Z),
                         new OdGeVector3d(p.AxisZ.X, p.AxisZ.Y, p.AxisZ.Z));
        return m;
    }

    /// <summary>
    /// The matrix that takes the XY plane to the plane of the entity.
    /// </summary>
    internal static OdGeMatrix3d GetPlaneMatrix(Entity e)
    {
        switch (e)
        {
            case Circle c: return GetPlaneMatrix(c.Plane);
            case Ellipse el: return GetPlaneMatrix(el.Plane);
            case Text t: return GetPlaneMatrix(t.Plane);
            case Leader l: return GetPlaneMatrix(l.Plane);
            case Region r: return GetPlaneMatrix(r.Plane);
            case Table tb: return GetPlaneMatrix(tb.Plane);
            default: return GetPlaneMatrix(Plane.XY);
        }
    }

    /// <summary>
    /// Gives the dimension the text height, arrow size, text style and the prefix and suffix of the Eyeshot one.
    /// </summary>
    internal static void ApplyDimensionStyle(Dimension e, OdDbDimension dim, WriteDatabase.WriteSession at)
    {
        dim.setDimtxt(e.Height);
        dim.setDimasz(e.ArrowheadSize);
        dim.transformBy(GetPlaneMatrix(e.Plane));

        // The measured value stands where "<>" is.
        if (!string.IsNullOrEmpty(e.TextPrefix) || !string.IsNullOrEmpty(e.TextSuffix))
            dim.setDimpost(e.TextPrefix + "<>" + e.TextSuffix);

        string styleName = string.IsNullOrEmpty(e.StyleName) ? StringPool.GetString(-578129857) : e.StyleName;
        if (at.su.TryGetValue(styleName, out OdDbObjectId styleId))
            dim.setDimtxsty(styleId);
    }

    /// <summary>
    /// Sets the two arrowheads of the dimension; different ones need separate arrow blocks.
    /// </summary>
    internal static void SetArrowheads(OdDbDimension dim, arrowheadType left, arrowheadType right)
    {
        dim.setDimsah(left != right);
        if (left == right)
        {
            dim.setDimblk(ReadAutodesk.mn(left));
        }
        else
        {
            dim.setDimblk1(ReadAutodesk.mn(left));
            dim.setDimblk2(ReadAutodesk.mn(right));
        }
    }
}
