using System;
using Dialogs;

/// <summary>
/// One row of a column sequence table (the longitudinal bars of a run of columns): its position in
/// the sequence (atfs), the last storey it reaches (atft), its id, description, visibility and the
/// values the row shows. Rows are made in the table's children, taking over the values of the row
/// they are made from.
/// </summary>
[Serializable]
internal sealed class LongVerticalRebars : CalcerBase
{
    internal static readonly CalcerKey atfs = Key("Position", typeof(int));
    internal static readonly CalcerKey atft = Key("UpperLimit", typeof(double));
    internal static readonly CalcerKey IdColumn = Key("Id", typeof(string));
    internal static readonly CalcerKey DescriptionColumn = Key("Description", typeof(string));
    internal static readonly CalcerKey IsVisibleColumn = Key("IsVisible", typeof(bool));
    internal static readonly CalcerKey atfo = Key("First", typeof(string));
    internal static readonly CalcerKey atfr = Key("Second", typeof(string));
    internal static readonly CalcerKey atfu = Key("Third", typeof(string));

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

    /// <summary>The row's position in the sequence.</summary>
    internal int ReadCount()
    {
        return GetValue(atfs) is int position ? position : 0;
    }

    /// <summary>The last storey the row reaches.</summary>
    internal double ReadSummaryCount()
    {
        return GetValue(atft) is double limit ? limit : 0d;
    }
}
