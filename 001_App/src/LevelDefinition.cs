using System;
using Dialogs;

/// <summary>
/// A block placed on a level of the model (made in the model's list of processors): its offset,
/// width (length) and height, the point it is placed at, and whether it is hidden.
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
    internal static readonly CalcerKey ZKey = Key("Z", typeof(double));
    internal static readonly CalcerKey HiddenKey = Key("Hidden", typeof(bool));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(LevelDefinition), name, valueType);
    }

    internal LevelDefinition(CalcerNode owner, AnnotationToolCommand command, string name, double offset, double length, double height, double x, double y, double z, bool hidden, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(OffsetKey, false, offset);
        SetCalcerLiteral(LengthKey, false, length);
        SetCalcerLiteral(HeightKey, false, height);
        SetCalcerLiteral(XKey, false, x);
        SetCalcerLiteral(YKey, false, y);
        SetCalcerLiteral(ZKey, false, z);
        SetCalcerLiteral(HiddenKey, false, hidden);
    }
}
