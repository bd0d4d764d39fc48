using System;
using Dialogs;

/// <summary>
/// One structural section source of the command (AnnotationToolCommand.PrimarySource, listed by
/// StructSections()): a named item; the command keeps at least one.
/// </summary>
[Serializable]
internal sealed class SourceItem : CalcerBase
{
    internal SourceItem(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
    }
}
