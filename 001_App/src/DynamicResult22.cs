/*
 * Holds one editable row of a result list: a text, a target built from a ResultSource and an
 * enabled flag, each stored as a literal on the calcer base. The constructor writes the three
 * literals, and CollectParameters later turns each one into a property row. Whether those rows can
 * be edited is fixed by the read-only flag given at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

/// <summary>
/// An editable result item with a text, a target and an enabled flag.
/// </summary>
[Serializable]
internal sealed class DynamicResult22 : CalcerBase
{
    /// <summary>
    /// Set once by the constructor and passed as the read-only argument to all three parameter
    /// factories below, so it decides for the whole item whether its rows can be edited.
    /// </summary>
    private bool readOnly;

    internal DynamicResult22(ContextOwner owner, AnnotationToolCommand command, string text, bool readOnly, ResultSource source, double value)
        : base(owner, command, new ICalcerHost[] { command.GetKey06() })
    {
        this.readOnly = readOnly;
        // The three literals are written in the constructor, before CollectParameters can run, so
        // the factories below find a text, a target and an enabled value already present; the flag
        // starts as true.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, text);
        // The source is not stored directly but wrapped in a new DynamicResult23, which is the
        // type the target literal is declared with.
        SetCalcerLiteral(TargetLiteral, false, new DynamicResult23(source));
        SetCalcerLiteral(EnabledLiteral, false, (object)true);
    }

    internal static readonly LiteralKey TargetLiteral = new LiteralKey(typeof(DynamicResult22), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994635675)), StringDecoder.GetString(994635340), StringDecoder.GetString(994635355), StringDecoder.GetString(994635390), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(DynamicResult23), null, false, false);

    internal static readonly TypedValueNode OwnerLiteral = new TypedValueNode(typeof(DynamicResult22), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994635269)), StringDecoder.GetString(994635326), StringDecoder.GetString(994635464), StringDecoder.GetString(994635390), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly LiteralKey EnabledLiteral = new LiteralKey(typeof(DynamicResult22), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994635513)), StringDecoder.GetString(994635410), StringDecoder.GetString(994635449), StringDecoder.GetString(994635390), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);

    protected override void CollectParameters(Dictionary<object, PropertyEntry> items)
    {
        // Base rows are collected first, then text, target and enabled are appended in that order.
        base.CollectParameters(items);
        AddItem(CreateTextParameter());
        AddItem(CreateTargetParameter());
        AddItem(CreateEnabledParameter());
    }

    internal AlignmentProperty CreateTextParameter()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, readOnly, true, ColumnMode.Wide, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<DynamicResult23> CreateTargetParameter()
    {
        // The target row offers the choices from DynamicResult23.GetAllOptions() and uses a split
        // column, while the text row uses a wide one.
        return CalcItem<DynamicResult23>.GetOrCreate(false, TargetLiteral, TargetLiteral, this, readOnly, true, DynamicResult23.GetAllOptions(), ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateEnabledParameter()
    {
        return AlignmentProperty.GetOrCreate(EnabledLiteral, EnabledLiteral, this, readOnly, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
