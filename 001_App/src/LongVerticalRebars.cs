using System;
using Dialogs;

/// <summary>
/// One row of a column bar table (the longitudinal bars of a run of columns): its level index in
/// the run (LevelIndexColumn, what ReadCount gives), its split index (SplitIndexColumn), the bar
/// size it is for (key and value), the bars' ids, edge bars and descriptions listed, and the flags
/// the table shows (visible, lower bar number, different corner bar). Rows are made in the table's
/// children; a row made from another row (or the table) starts with its values.
/// </summary>
[Serializable]
internal sealed class LongVerticalRebars : CalcerBase
{
    internal static readonly CalcerKey LevelIndexColumn = Key("LevelIndex", typeof(int));
    internal static readonly CalcerKey SplitIndexColumn = Key("SplitIndex", typeof(int));
    internal static readonly CalcerKey KeyColumn = Key("Key", typeof(object));
    internal static readonly CalcerKey KeyValueColumn = Key("KeyValue", typeof(double));
    internal static readonly CalcerKey IdColumn = Key("Id", typeof(string));
    internal static readonly CalcerKey EdgeRebarsColumn = Key("EdgeRebars", typeof(string));
    internal static readonly CalcerKey DescriptionColumn = Key("Description", typeof(string));
    internal static readonly CalcerKey IsVisibleColumn = Key("IsVisible", typeof(bool));
    internal static readonly CalcerKey LowerRebarNumberColumn = Key("LowerRebarNumber", typeof(bool));
    internal static readonly CalcerKey DifferentCornerBarColumn = Key("DifferentCornerBar", typeof(bool));
    internal static readonly CalcerKey FirstColumn = Key("First", typeof(string));
    internal static readonly CalcerKey SecondColumn = Key("Second", typeof(string));
    internal static readonly CalcerKey ThirdColumn = Key("Third", typeof(string));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(LongVerticalRebars), name, valueType);
    }

    /// <param name="owner">The rows of the table.</param>
    /// <param name="command">The model.</param>
    /// <param name="source">The row (or table) whose values the new row starts with.</param>
    internal LongVerticalRebars(CalcerNode owner, AnnotationToolCommand command, CalcerBase source) : base(owner, command, null, source)
    {
    }

    /// <param name="owner">The rows of the table.</param>
    /// <param name="context">The context of the table.</param>
    /// <param name="table">The table the row belongs to.</param>
    /// <param name="hosts">The hosts the row reads inherited values from.</param>
    internal LongVerticalRebars(CalcerNode owner, CalcerContext context, CalcerBase table, params ICalcerHost[] hosts) : base(owner, table?.GetCommand(), hosts)
    {
    }

    /// <summary>The row's level index in the run.</summary>
    internal int ReadCount()
    {
        return GetValue(LevelIndexColumn) is int position ? position : 0;
    }

    /// <summary>The row's split index (rising from row to row).</summary>
    internal int ReadSummaryCount()
    {
        return GetValue(SplitIndexColumn) is int index ? index : 0;
    }

    /// <summary>A row hidden from the table is left out when the table is updated.</summary>
    internal bool IsIgnored()
    {
        return GetValue(IsVisibleColumn) is bool visible && !visible;
    }
}
