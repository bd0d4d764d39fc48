using System;
using Dialogs;

/// <summary>
/// A block placed on a level of the model (made in the model's list of processors): its offset,
/// width (length) and height, and the point it is placed at (x, y, the level and its index there,
/// as the model's placement points take them).
/// </summary>
[Serializable]
internal sealed class LevelDefinition : CalcerBase
{
    internal static readonly CalcerKey OffsetKey = Key("Offset", typeof(double));
    internal static readonly CalcerKey LengthKey = Key("Length", typeof(double));
    internal static readonly CalcerKey HeightKey = Key("Height", typeof(double));
    internal static readonly CalcerKey AzimuthKey = Key("Azimuth", typeof(double));
    internal static readonly CalcerKey XKey = Key("X", typeof(double));
    internal static readonly CalcerKey YKey = Key("Y", typeof(double));
    internal static readonly CalcerKey LevelKey = Key("Level", typeof(BuildingLevel));
    internal static readonly CalcerKey IndexKey = Key("Index", typeof(int));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(LevelDefinition), name, valueType);
    }

    internal LevelDefinition(CalcerNode owner, AnnotationToolCommand command, string name, double offset, double length, double height, double x, double y, BuildingLevel level, int index, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(OffsetKey, false, offset);
        SetCalcerLiteral(LengthKey, false, length);
        SetCalcerLiteral(HeightKey, false, height);
        SetCalcerLiteral(XKey, false, x);
        SetCalcerLiteral(YKey, false, y);
        SetCalcerLiteral(LevelKey, false, level);
        SetCalcerLiteral(IndexKey, false, index);
    }
}
