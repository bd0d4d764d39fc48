using System;
using Dialogs;

/// <summary>
/// A named row of a sheet, layer or calculator set: a calculated object whose one value (the rule,
/// result or items it describes) the derived rows compute. The keys below name that value under
/// the names the derived rows read it by.
/// </summary>
[Serializable]
internal class CommandDescriptor : CalcerBase
{
    /// <summary>The value of the row.</summary>
    internal static readonly CalcerKey ItemsKey = CalcerKey.Framework(typeof(CommandDescriptor), "Items", typeof(object));

    internal static readonly CalcerKey ResultKey = ItemsKey;

    internal static readonly CalcerKey RootKey = ItemsKey;

    internal static readonly CalcerKey RuleKey = ItemsKey;

    /// <summary>What went wrong computing the row, if anything.</summary>
    internal static readonly CalcerKey Error = CalcerKey.Framework(typeof(CommandDescriptor), "Error", typeof(string));

    /// <summary>The sheet, layer or set the row belongs to.</summary>
    private readonly object layer;

    internal CommandDescriptor(CalcerNode owner, AnnotationToolCommand command, string name, object layer, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
        this.layer = layer;
    }
}
