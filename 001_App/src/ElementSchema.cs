using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// A load law of a table of the model (a power law: coefficient times a size raised to an
/// exponent), read per row. It is an ElementFlag (the six direction options and the value, which
/// the callers pass as size, with the label, unit and two summary rows) and adds its coefficient,
/// its exponent and the range of levels it applies to (RangeSchema, from the top and the bottom).
/// </summary>
[Serializable]
internal class ElementSchema : ElementFlag
{
    internal static readonly CalcerKey CoefficientKey = Key("Coefficient", typeof(double));
    internal static readonly CalcerKey ExponentKey = Key("Exponent", typeof(double));
    // The first and second rows are ElementFlag's two summary values (PhaseSeriesCalcer.FirstValue
    // and SecondValue, started at 0): SensitivityReport binds these slots to its measure set's first
    // and second value, and its GetFirstRowItem/GetSecondRowItem are ElementFlag's columns of them.
    internal static readonly CalcerKey FirstRowDescriptor = PhaseSeriesCalcer.FirstValue;
    internal static readonly CalcerKey SecondRowDescriptor = PhaseSeriesCalcer.SecondValue;

    /// <summary>Raised by a derived element once its cells and bindings are all in place.</summary>
    internal bool IsInitialized;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ElementSchema), name, valueType);
    }

    internal ElementSchema(CalcerNode owner, AnnotationToolCommand command, double size, bool first, bool second, bool third, bool fourth, bool fifth, bool sixth, double coefficient, double exponent, params ICalcerHost[] hosts)
        : base(owner, command, size, first, second, third, fourth, fifth, sixth, hosts)
    {
        SetCalcerLiteral(CoefficientKey, false, coefficient);
        SetCalcerLiteral(ExponentKey, false, exponent);
        // Level indices counted from the top and from the bottom; 0 and 0 take every level
        // (PowerLawLoad clamps them to the level list).
        SetCalcerLiteral(RangeSchema.StartKey, false, 0d);
        SetCalcerLiteral(RangeSchema.EndKey, false, 0d);
    }

    /// <summary>The value of the law for a size: coefficient times size to the exponent.</summary>
    internal double Evaluate(double size)
    {
        double coefficient = GetValue(CoefficientKey) is double c ? c : 0d;
        double exponent = GetValue(ExponentKey) is double e ? e : 1d;
        return coefficient * Math.Pow(size, exponent);
    }

    /// <summary>
    /// The command the element's calcers work in: SensitivityReport hands it to the measure set it
    /// builds, whose constructor takes the command in that place.
    /// </summary>
    internal AnnotationToolCommand GetParentHost() => GetCommand();

    // The items SensitivityReport lists: the six option columns, the value column and the two
    // summary rows, as ElementFlag builds them (the same keys its report reads).
    internal AlignmentProperty GetFirstOptionItem() => CreateSortColumn();
    internal AlignmentProperty GetSecondOptionItem() => CreateFilterColumn();
    internal AlignmentProperty GetThirdOptionItem() => CreateGroupColumn();
    internal AlignmentProperty GetFourthOptionItem() => CreateResizeColumn();
    internal AlignmentProperty GetFifthOptionItem() => CreateEditColumn();
    internal AlignmentProperty GetSixthOptionItem() => CreateHiddenColumn();
    internal DoublePropertyItem GetScaleValueItem() => CreateWeightSummary();
    internal DoublePropertyItem GetFirstRowItem() => CreateSumSummary();
    internal DoublePropertyItem GetSecondRowItem() => CreateAverageSummary();

    /// <summary>The report rows of the law; a plain law writes none.</summary>
    internal override List<ChildItem> BuildReport(ReportBuilder builder, RegionBuilder2 region, BuildContext context, string suffix)
    {
        return new List<ChildItem>();
    }
}
