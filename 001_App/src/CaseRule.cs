using System;
using System.Linq;
using Dialogs;

/// <summary>
/// An item of the document's TertiaryItems list (AnnotationToolCommand: the list the Diaphragms dialog opens,
/// whose default entry is made protected by the document). Made in that list with its name and read-only flag,
/// like the document's other named list items.
/// </summary>
[Serializable]
internal sealed class CaseRule : CalcerBase
{
    private bool readOnly;

    internal CaseRule(CalcerOwner owner, AnnotationToolCommand command, string name, bool readOnly, params ICalcerHost[] hosts) : base(owner, command, new ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray())
    {
        this.readOnly = readOnly;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
    }
}
