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

    // The first and second values are the two summary values of the cluster's other calcers
    // (PhaseSeriesCalcer.FirstValue/SecondValue, which ElementFlag starts at 0 on the report):
    // SensitivityReport binds its own slots of these keys to the set's values of them.
    internal static readonly CalcerKey FirstValueDescriptor = PhaseSeriesCalcer.FirstValue;

    internal static readonly CalcerKey SecondValueDescriptor = PhaseSeriesCalcer.SecondValue;

    internal static readonly CalcerKey ThirdRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "ThirdRow", typeof(double));

    internal static readonly CalcerKey FourthRowDescriptor = CalcerKey.Framework(typeof(MeasureSetBase), "FourthRow", typeof(double));

    // The two text rows are the label and unit texts that PhaseSeriesCalcer and ElementFlag bind to
    // the command (the only string rows of the cluster; the report prints them in one line).
    internal static readonly CalcerKey FifthRowDescriptor = PhaseSeriesCalcer.LabelText;

    internal static readonly CalcerKey SixthRowDescriptor = PhaseSeriesCalcer.UnitText;

    /// <summary>The set's label text, as LabelTextCalcer reads it: the fifth row.</summary>
    internal static readonly CalcerKey LabelText = FifthRowDescriptor;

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
        // As PhaseSeriesCalcer and ElementFlag: the values start at 0 and the label and unit texts
        // are bound to the command.
        SetCalcerLiteral(FirstValueDescriptor, false, 0d);
        SetCalcerLiteral(SecondValueDescriptor, false, 0d);
        SetCalcerLiteral(ThirdRowDescriptor, false, 0d);
        SetCalcerLiteral(FourthRowDescriptor, false, 0d);
        new EventBinding(GetSlot(FifthRowDescriptor, false), FifthRowDescriptor, command);
        new FieldBinding(GetSlot(SixthRowDescriptor, false), SixthRowDescriptor, command);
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
        if (phase == CalculationPhase.Literal)
        {
            return;
        }
        // A linked set takes its two values from the command's calc engine, as PhaseSeriesCalcer
        // does in its calculated and linked modes.
        new WrappedValueResolver(GetSlot(PhaseSeriesCalcer.FirstValue, false), PhaseSeriesCalcer.FirstValue, GetCommand().GetCalcEngine(), string.Empty, new ValueNode[] { PhaseSeriesCalcer.FirstValue });
        new WrappedValueResolver(GetSlot(PhaseSeriesCalcer.SecondValue, false), PhaseSeriesCalcer.SecondValue, GetCommand().GetCalcEngine(), string.Empty, new ValueNode[] { PhaseSeriesCalcer.SecondValue });
    }

    /// <summary>The columns the set shows in its owner's table (the derived set's inputs).</summary>
    internal virtual IEnumerable<IPropertyItem> GetColumns()
    {
        return new List<IPropertyItem>();
    }

    /// <summary>Writes the set's report lines and returns the result items (none by default).</summary>
    internal virtual List<ChildItem> CalculateResults(ReportBuilder report, RegionBuilder2 combo, BuildContext context, double factor, string multiplierValue)
    {
        return new List<ChildItem>();
    }
}
