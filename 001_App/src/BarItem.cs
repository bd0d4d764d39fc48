using System;
using Dialogs;

/// <summary>
/// One row of a bar summary table: the bar size it is for (key and value), the bars' ids, the edge
/// bars and the descriptions listed, and the flags the table shows (visible, lower bar number,
/// different corner bar).
/// </summary>
[Serializable]
internal sealed class BarItem : CalcerBase
{
    internal static readonly CalcerKey KeyColumn = Key("Key", typeof(object));
    internal static readonly CalcerKey KeyValueColumn = Key("KeyValue", typeof(double));
    internal static readonly CalcerKey IdColumn = Key("Id", typeof(string));
    internal static readonly CalcerKey EdgeRebarsColumn = Key("EdgeRebars", typeof(string));
    internal static readonly CalcerKey DescriptionColumn = Key("Description", typeof(string));
    internal static readonly CalcerKey IsVisibleColumn = Key("IsVisible", typeof(bool));
    internal static readonly CalcerKey LowerRebarNumberColumn = Key("LowerRebarNumber", typeof(bool));
    internal static readonly CalcerKey DifferentCornerBarColumn = Key("DifferentCornerBar", typeof(bool));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(BarItem), name, valueType);
    }

    /// <param name="owner">The rows of the table.</param>
    /// <param name="context">The context of the table.</param>
    /// <param name="table">The table the row belongs to.</param>
    /// <param name="hosts">The hosts the row reads inherited values from.</param>
    internal BarItem(CalcerNode owner, CalcerContext context, CalcerBase table, params ICalcerHost[] hosts) : base(owner, table?.GetCommand(), hosts)
    {
    }
}
