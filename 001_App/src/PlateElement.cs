using System;
using Dialogs;

/// <summary>
/// A design member of a toolbar section, as BeamElement and ColumnElement are: a plate made for
/// the first column (load case element) of the model, with its kind and the one value its
/// connection reads (ValueKey; a plate records a single value per node).
/// </summary>
[Serializable]
internal sealed class PlateElement : CalcerBase
{
    internal static readonly CalcerKey ColumnKey = Key("Column", typeof(LoadCaseElement));
    internal static readonly CalcerKey KindKey = Key("Kind", typeof(ElementKind));
    internal static readonly CalcerKey ValueKey = Key("Value", typeof(double));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(PlateElement), name, valueType);
    }

    internal PlateElement(CalcerNode owner, AnnotationToolCommand command, string name, LoadCaseElement column, ElementKind kind, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(ColumnKey, false, column);
        SetCalcerLiteral(KindKey, false, kind);
    }
}
