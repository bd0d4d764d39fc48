using System;
using Dialogs;

/// <summary>
/// A design member of a toolbar section: a brace made for the first column (load case element) of
/// the model, with its kind.
/// </summary>
[Serializable]
internal sealed class BraceElement : CalcerBase
{
    internal static readonly CalcerKey ColumnKey = Key("Column", typeof(LoadCaseElement));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(BraceElement), name, valueType);
    }

    internal BraceElement(CalcerNode owner, AnnotationToolCommand command, string name, LoadCaseElement column, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(ColumnKey, false, column);
    }
}
