using System;
using System.Windows.Media;
using Dialogs;

/// <summary>
/// A level of the model: a named elevation (with the offset and display colour it is drawn with),
/// made in the command's level list. Storeys, nodes and elements refer to it for their height;
/// levels are compared as objects (two levels with one elevation stay two levels). Its keys also
/// name the coordinates and frame a level-bound calculation reads (XKey, YKey, FrameKey ...).
/// </summary>
[Serializable]
internal sealed class BuildingLevel : CalcerBase
{
    internal static readonly CalcerKey ValueKey = Key("Value", typeof(object));
    internal static readonly CalcerKey ElevationKey = Key("Elevation", typeof(double));
    internal static readonly CalcerKey OffsetKey = Key("Offset", typeof(double));
    internal static readonly CalcerKey KindKey = Key("Kind", typeof(CalcCellKind));
    internal static readonly CalcerKey DynamicFlagKey = Key("DynamicFlag", typeof(object));
    internal static readonly CalcerKey DynamicValue = Key("DynamicValue", typeof(object));
    internal static readonly CalcerKey DynamicOperand = Key("DynamicOperand", typeof(object));
    internal static readonly CalcerKey FrameKey = Key("Frame", typeof(object));
    internal static readonly CalcerKey XKey = Key("X", typeof(double));
    internal static readonly CalcerKey YKey = Key("Y", typeof(double));
    internal static readonly CalcerKey ZKey = Key("Z", typeof(double));
    internal static readonly CalcerKey CenterXKey = Key("CenterX", typeof(double));
    internal static readonly CalcerKey CenterYKey = Key("CenterY", typeof(double));
    internal static readonly CalcerKey PointX = Key("PointX", typeof(double));
    internal static readonly CalcerKey PointY = Key("PointY", typeof(double));
    internal static readonly CalcerKey PointZ = Key("PointZ", typeof(double));
    internal static readonly CalcerKey FirstKey = Key("First", typeof(double));
    internal static readonly CalcerKey SecondKey = Key("Second", typeof(double));
    internal static readonly CalcerKey ThirdKey = Key("Third", typeof(double));
    internal static readonly CalcerKey FourthKey = Key("Fourth", typeof(double));

    /// <summary>The names the node handlers read the same keys by.</summary>
    internal static CalcerKey CoordenadaX => XKey;
    internal static CalcerKey CoordenadaY => YKey;
    internal static CalcerKey CoordenadaZ => ZKey;
    internal static CalcerKey Marco => FrameKey;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(BuildingLevel), name, valueType);
    }

    /// <param name="owner">The level list the level is made in.</param>
    /// <param name="command">The model.</param>
    /// <param name="name">The level's name.</param>
    /// <param name="kind">How the level's value is given (a plain value, a numeric cell ...).</param>
    /// <param name="elevation">The elevation.</param>
    /// <param name="offset">The offset drawn from the elevation.</param>
    /// <param name="color">The display colour; null keeps the default one.</param>
    /// <param name="frame">The element the level is made for, if any.</param>
    internal BuildingLevel(CalcerNode owner, AnnotationToolCommand command, string name, CalcCellKind kind, double elevation, double offset, Color? color, object frame) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(KindKey, false, kind);
        SetCalcerLiteral(ElevationKey, false, elevation);
        SetCalcerLiteral(ZKey, false, elevation);
        SetCalcerLiteral(OffsetKey, false, offset);
        SetCalcerLiteral(FrameKey, false, frame);
        if (color.HasValue)
        {
            SetCalcerLiteral(ColorKey, false, color.Value);
        }
    }

    /// <summary>The value of a key of this level (a double for the coordinates and the offset).</summary>
    internal dynamic ReadValue(CalcerKey key)
    {
        return GetValue(key);
    }

    internal double GetElevation()
    {
        return GetValue(ElevationKey) is double elevation ? elevation : 0d;
    }

    internal double GetOffset()
    {
        return GetValue(OffsetKey) is double offset ? offset : 0d;
    }

    public override bool Equals(object obj)
    {
        return ReferenceEquals(this, obj);
    }

    public override int GetHashCode()
    {
        return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public override string ToString()
    {
        return GetName();
    }
}
