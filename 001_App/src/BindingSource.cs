/*
 * Defines a calculator item with three values of its own (a title string, a LoadCaseElement and a
 * LayerRecord) plus the inherited ShowOptions flag, and it builds one property view for each. The
 * constructor seeds all four values through SetCalcerLiteral. RegisterChildren later turns them
 * into views by calling the four Build methods, and each Build method looks up or creates a view
 * keyed by its static MemberInfoGetting descriptor. The load-case view offers the command's repeat
 * list as choices, and the layer view offers every LayerRecord value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class BindingSource : CalcerBase
{
    /// <summary>
    /// Set once by the constructor from argument a and never reassigned.
    /// </summary>
    protected readonly ArgumentInfo sourceRef;
    /// <summary>
    /// Set once from argument b and exposed only through GetSlotIndex.
    /// </summary>
    protected readonly int slotIndex;
    internal BindingSource(DM_Module pm, AnnotationToolCommand e, ArgumentInfo a, int b, string j, LoadCaseElement r, ColumnSpec k, params ICalcerHost[] v) : base(pm, e, v)
    {
        sourceRef = a; slotIndex = b;
        // ShowOptions starts as true for every instance, so the status view built later opens with
        // its box set.
        SetCalcerLiteral(CalcerBase.ShowOptions, false, true);
        SetCalcerLiteral(loadCaseItem, false, r);
        SetCalcerLiteral(damageTypeLab, false, j);
        // The column spec k is wrapped in a new LayerRecord, because delFileKnot is declared with
        // type LayerRecord rather than ColumnSpec.
        SetCalcerLiteral(delFileKnot, false, new LayerRecord(k));
    }

    /// <summary>
    /// Each descriptor binds one member of this class to a value type. That type must match what
    /// the constructor stores: string here, LoadCaseElement and LayerRecord below.
    /// </summary>
    internal static readonly MemberInfoGetting damageTypeLab = new MemberInfoGetting(typeof(BindingSource),
                                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994619549)), StringDecoder.GetString(994619574), StringDecoder.GetString(994620231), StringDecoder.GetString(994656631), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly MemberInfoGetting loadCaseItem = new MemberInfoGetting(typeof(BindingSource),
                                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994620260)), StringDecoder.GetString(994620185), StringDecoder.GetString(994620199), StringDecoder.GetString(994656631), default((bool, byte, byte, byte, byte)?)), typeof(LoadCaseElement), null, false, false);
    internal static readonly MemberInfoGetting delFileKnot = new MemberInfoGetting(typeof(BindingSource),
                                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994620352)), StringDecoder.GetString(994620405), StringDecoder.GetString(994650045), StringDecoder.GetString(994656631), default((bool, byte, byte, byte, byte)?)), typeof(LayerRecord), null, false, false);
    internal int GetSlotIndex()
    {
        return slotIndex;
    }
    /// <summary>
    /// The base registration runs first, and then the four views are implanted in a fixed sequence:
    /// title, rows, count, status.
    /// </summary>
    protected override void RegisterChildren(Dictionary<object, IPropertyItem> dic)
    {
        base.RegisterChildren(dic);
        implant(BuildTitleView());
        implant(BuildRowsView());
        implant(BuildCountView());
        implant(BuildStatusView());
    }
    /// <summary>
    /// The same descriptor is passed twice, as both lookup key and value member. The choices are
    /// the list that GetCommand().CreateRepeatList() returns at the time of the call.
    /// </summary>
    internal CalcItem<LoadCaseElement> BuildRowsView()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(false, loadCaseItem, loadCaseItem, this, false, true, GetCommand().CreateRepeatList(), ColumnMode.CheckBox, true, false, false, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994620289), ButtonStyle.StaticText, null, false, null);
    }
    internal AlignmentProperty BuildTitleView()
    {
        return AlignmentProperty.GetOrCreate(damageTypeLab, damageTypeLab, this, true, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// The choices are every value from LayerRecord.GetAllValues() rather than a list from the
    /// command, so this view does not depend on the command's state.
    /// </summary>
    internal CalcItem<LayerRecord> BuildCountView()
    {
        return CalcItem<LayerRecord>.GetOrCreate(false, delFileKnot, delFileKnot, this, false, true, LayerRecord.GetAllValues(), ColumnMode.CheckBox, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.StaticText, null, false, null);
    }
    /// <summary>
    /// The status view is bound to the inherited ShowOptions member, which the constructor always
    /// initialises to true.
    /// </summary>
    internal AlignmentProperty BuildStatusView()
    {
        return AlignmentProperty.GetOrCreate(CalcerBase.ShowOptions, CalcerBase.ShowOptions, this, false, true, ColumnMode.CheckBox, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
}
