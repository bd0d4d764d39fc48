using System;
using Dialogs;

/// <summary>
/// A group of sections of a drawing built from a section definition: the section it starts from
/// (primary) and the one it is combined with (secondary) are values of the group.
/// </summary>
[Serializable]
internal class CalcerKeys3 : CalcerBase
{
    internal static readonly CalcerKey CalcerKeyPrimary = CalcerKey.Framework(typeof(CalcerKeys3), "Primary", typeof(object));
    internal static readonly CalcerKey CalcerKeySecondary = CalcerKey.Framework(typeof(CalcerKeys3), "Secondary", typeof(object));
    internal static readonly CalcerKey DefinitionKey = CalcerKey.Framework(typeof(CalcerKeys3), "Definition", typeof(object));

    internal CalcerKeys3(CalcerNode owner, AnnotationToolCommand command, string name, object definition, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(DefinitionKey, false, definition);
    }

    /// <summary>A group takes part while it is in its drawing (not removed).</summary>
    internal bool IsActive => !Verified && !Checking;
}
