using System;
using System.Collections.Generic;

using Dialogs;

/// <summary>
/// A measure set of a sensitivity report: its inputs, the values read off it (the first and
/// second value, the third to sixth rows), its owner, region, result and valuation, and how its
/// inputs are found (the calculation phase: entered as literals, or linked to a primary or a
/// secondary block). A derived set adds its own inputs, columns and report lines.
/// </summary>
[Serializable]
internal abstract partial class MeasureSetBase : CalcerBase
{
    internal static readonly CalcerKey OwnerKey = CalcerKey.Framework(typeof(MeasureSetBase), "Owner", typeof(object));

    internal static readonly CalcerKey RegionKey = CalcerKey.Framework(typeof(MeasureSetBase), "Region", typeof(object));

    internal static readonly CalcerKey ResultKey = CalcerKey.Framework(typeof(MeasureSetBase), "Result", typeof(object));

    internal static readonly CalcerKey ValuationKey = CalcerKey.Framework(typeof(MeasureSetBase), "Valuation", typeof(ValuationData));

    internal static readonly CalcerKey FirstValueDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "FirstValue", typeof(double));

    internal static readonly CalcerKey SecondValueDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "SecondValue", typeof(double));

    internal static readonly CalcerKey ThirdRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "ThirdRow", typeof(double));

    internal static readonly CalcerKey FourthRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "FourthRow", typeof(double));

    internal static readonly CalcerKey FifthRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "FifthRow", typeof(string));

    internal static readonly CalcerKey SixthRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "SixthRow", typeof(string));

    /// <summary>Whether the inputs are linked to another block rather than entered.</summary>
    protected readonly bool IsLinked;

    /// <summary>Whether a linked set is the primary one.</summary>
    protected readonly bool IsPrimary;

    internal CalculationPhase Phase { get; private set; }

    protected MeasureSetBase(CalcerNode owner, AnnotationToolCommand command, string name, bool isLinked, bool isPrimary, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
        IsLinked = isLinked;
        IsPrimary = isPrimary;
    }

    /// <summary>The phase as a number: 0 (Literal) when the inputs are entered and so editable.</summary>
    internal int GetEditMode()
    {
        return (int)Phase;
    }

    /// <summary>The context the set's columns are shown and edited in.</summary>
    internal CalcerContext GetDisplayGroup()
    {
        return GetContext();
    }

    /// <summary>Sets how the inputs are found; a derived set attaches its resolvers for the phase.</summary>
    protected virtual void ApplyCalculationPhase(CalculationPhase phase)
    {
        Phase = phase;
    }

    /// <summary>The columns the set shows in its owner's table (the derived set's inputs).</summary>
    internal virtual IEnumerable<DUPI> GetColumns()
    {
        return new List<DUPI>();
    }

    /// <summary>Writes the set's report lines and returns the result items (none by default).</summary>
    internal virtual List<ChildItem> CalculateResults(ReportBuilder report, RegionBuilder2 combo, BuildContext context, double factor, string multiplierValue)
    {
        return new List<ChildItem>();
    }
}
