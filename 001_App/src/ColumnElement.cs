using System;
using Dialogs;

/// <summary>
/// A design member of a toolbar section: a column made for the first column (load case element) of
/// the model, with its kind and the 6 values its connection reads (First..SixthValueKey).
/// </summary>
[Serializable]
internal sealed class ColumnElement : CalcerBase
{
    internal static readonly CalcerKey ColumnKey = Key("Column", typeof(LoadCaseElement));
    internal static readonly CalcerKey KindKey = Key("Kind", typeof(ElementKind));
    internal static readonly CalcerKey FirstValueKey = Key("FirstValue", typeof(double));
    internal static readonly CalcerKey SecondValueKey = Key("SecondValue", typeof(double));
    internal static readonly CalcerKey ThirdValueKey = Key("ThirdValue", typeof(double));
    internal static readonly CalcerKey FourthValueKey = Key("FourthValue", typeof(double));
    internal static readonly CalcerKey FifthValueKey = Key("FifthValue", typeof(double));
    internal static readonly CalcerKey SixthValueKey = Key("SixthValue", typeof(double));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ColumnElement), name, valueType);
    }

    internal ColumnElement(CalcerNode owner, AnnotationToolCommand command, string name, LoadCaseElement column, ElementKind kind, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(ColumnKey, false, column);
        SetCalcerLiteral(KindKey, false, kind);
    }
}
