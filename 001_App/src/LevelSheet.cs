using System;
using Dialogs;

/// <summary>
/// A level of a valuation sheet: a named part of the sheet (the basic information level, or a
/// level hosted by it) that reads its values from the sheet it belongs to and from its hosts.
/// </summary>
[Serializable]
internal sealed class LevelSheet : CalcerBase
{
    internal static readonly CalcerKey SheetKey = CalcerKey.Framework(typeof(LevelSheet), "Sheet", typeof(object));
    internal static readonly CalcerKey PrimaryKey = CalcerKey.Framework(typeof(LevelSheet), "Primary", typeof(bool));

    internal LevelSheet(CalcerNode owner, AnnotationToolCommand command, string name, CalcerBase sheet, bool isPrimary, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(SheetKey, false, sheet);
        SetCalcerLiteral(PrimaryKey, false, isPrimary);
    }
}
