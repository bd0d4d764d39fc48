using System;
using Dialogs;
using devDept.Geometry;

/// <summary>
/// An area member of a plan section: the outline of a floor region (its points in model
/// coordinates, so it is placed unrotated at the origin) with the material it is drawn in. The
/// strip pass makes one per region bundle and places it in the section, as it places a column
/// design per bar group; its keys are framework keys like those of the section's other members.
/// </summary>
[Serializable]
internal sealed class PolygonArea : CalcerBase
{
    internal static readonly CalcerKey PointsKey = Key("Points", typeof(Point3D[]));
    internal static readonly CalcerKey MaterialKey = Key("Material", typeof(ConvertedValue));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(PolygonArea), name, valueType);
    }

    internal PolygonArea(CalcerNode owner, AnnotationToolCommand command, string name, Point3D[] points, ConvertedValue material, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(PointsKey, false, points);
        SetCalcerLiteral(MaterialKey, false, material);
    }
}
