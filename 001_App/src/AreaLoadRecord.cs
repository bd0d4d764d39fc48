using System;
using Dialogs;

/// <summary>
/// The hand-entered area-load modifier of a load case (the twin of NodeLoadRecord for the area
/// kind): the case it is taken from, how its rows are set (the state, a RowKind2) and the amount
/// entered; and, for a wind area load, how the load is spread on the model's faces: the angle of
/// the wind and the face layer it strikes, the roof class, the side (windward or leeward) and
/// whether the faces' style and direction entries are used (RegionBuilder2.DistributeLoads).
/// A load case keeps it as the single child of its value holder (LoadCaseElement.ValueHolder).
/// </summary>
[Serializable]
internal sealed class AreaLoadRecord : CalcerBase
{
    internal static readonly CalcerKey NodeKey = Key("Node", typeof(LoadCaseElement));
    internal static readonly CalcerKey StateKey = Key("State", typeof(DynamicResult28));
    internal static readonly CalcerKey AmountKey = Key("Amount", typeof(double));
    internal static readonly CalcerKey AngleKey = Key("Angle", typeof(LoadAngleInfo));
    internal static readonly CalcerKey CoordinatesKey = Key("Coordinates", typeof(ElementCoordinates));
    internal static readonly CalcerKey SupportKey = Key("Support", typeof(ElementSupport));
    internal static readonly CalcerKey UseStyleKey = Key("UseStyle", typeof(bool));
    internal static readonly CalcerKey UseDirectionKey = Key("UseDirection", typeof(bool));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(AreaLoadRecord), name, valueType);
    }

    // The wind values start where DistributeLoads' own defaults lie (angle 0 on the primary
    // layer, windward) with both passes on; the roof class starts flat.
    internal AreaLoadRecord(CalcerNode owner, AnnotationToolCommand command, LoadCaseElement node, RowKind2 kind, double amount, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(NodeKey, false, node);
        SetCalcerLiteral(StateKey, false, new DynamicResult28(kind));
        SetCalcerLiteral(AmountKey, false, amount);
        SetCalcerLiteral(AngleKey, false, new LoadAngleInfo(LoadAngleCode.PrimaryZero));
        SetCalcerLiteral(CoordinatesKey, false, new ElementCoordinates(LoadDirection.Flat));
        SetCalcerLiteral(SupportKey, false, new ElementSupport(SideFlag.Windward));
        SetCalcerLiteral(UseStyleKey, false, true);
        SetCalcerLiteral(UseDirectionKey, false, true);
    }
}
