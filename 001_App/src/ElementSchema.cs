using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// A load law of a table of the model (a power law: coefficient times a size raised to an
/// exponent), read per row: its size, the six flags of the kinds of load it applies to, its
/// coefficient and exponent, and the two rows (first and second) its value is bound to.
/// </summary>
[Serializable]
internal class ElementSchema : CalcerBase
{
    internal static readonly CalcerKey SizeKey = Key("Size", typeof(double));
    internal static readonly CalcerKey CoefficientKey = Key("Coefficient", typeof(double));
    internal static readonly CalcerKey ExponentKey = Key("Exponent", typeof(double));
    internal static readonly CalcerKey FirstRowDescriptor = Key("FirstRow", typeof(object));
    internal static readonly CalcerKey SecondRowDescriptor = Key("SecondRow", typeof(object));
    internal static readonly CalcerKey FlagsKey = Key("Flags", typeof(bool[]));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ElementSchema), name, valueType);
    }

    internal ElementSchema(CalcerNode owner, AnnotationToolCommand command, double size, bool first, bool second, bool third, bool fourth, bool fifth, bool sixth, double coefficient, double exponent, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(SizeKey, false, size);
        SetCalcerLiteral(FlagsKey, false, new[] { first, second, third, fourth, fifth, sixth });
        SetCalcerLiteral(CoefficientKey, false, coefficient);
        SetCalcerLiteral(ExponentKey, false, exponent);
    }

    /// <summary>The value of the law for a size: coefficient times size to the exponent.</summary>
    internal double Evaluate(double size)
    {
        double coefficient = GetValue(CoefficientKey) is double c ? c : 0d;
        double exponent = GetValue(ExponentKey) is double e ? e : 1d;
        return coefficient * Math.Pow(size, exponent);
    }

    /// <summary>The report rows of the law; a plain law writes none.</summary>
    internal override List<ChildItem> BuildReport(ReportBuilder builder, RegionBuilder2 region, BuildContext context, string suffix)
    {
        return new List<ChildItem>();
    }
}
