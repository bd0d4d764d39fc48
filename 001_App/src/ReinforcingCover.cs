using System;
using Dialogs;

/// <summary>
/// A cover row of a slab's reinforcement table: the load case (local_Case) and cover (local_Cover)
/// it applies to, the plate and bars it is made of, and its offset.
/// </summary>
[Serializable]
internal sealed class ReinforcingCover : CalcerBase
{
    internal static readonly CalcerKey local_Case = Key("Case", typeof(object));
    internal static readonly CalcerKey local_Cover = Key("Cover", typeof(double));
    internal static readonly CalcerKey BarsKey = Key("Bars", typeof(object));
    internal static readonly CalcerKey OffsetKey2 = Key("Offset", typeof(double));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ReinforcingCover), name, valueType);
    }

    /// <param name="owner">The rows of the reinforcement table.</param>
    /// <param name="command">The model.</param>
    /// <param name="table">The reinforcement table.</param>
    /// <param name="bars">The plate and the bars of the row.</param>
    /// <param name="offset">The offset of the row.</param>
    internal ReinforcingCover(CalcerNode owner, AnnotationToolCommand command, CalcerBase table, object bars, double offset) : base(owner, command, table == null ? new ICalcerHost[0] : new ICalcerHost[] { table })
    {
        SetCalcerLiteral(BarsKey, false, bars);
        SetCalcerLiteral(OffsetKey2, false, offset);
    }
}
