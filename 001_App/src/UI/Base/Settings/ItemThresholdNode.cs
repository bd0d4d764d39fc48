/*
 * Defines a settings node that holds three values: an item, a numeric threshold and an enabled
 * flag. Each value is keyed by a static literal shared by all instances. The constructor seeds a
 * default for each literal, and RegisterCalcers builds one editor per literal from the three Build
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace UI.Base.Settings;
[System.Serializable]
internal sealed class ItemThresholdNode : BaseNode {
    internal ItemThresholdNode(NodeContextSource context, AnnotationToolCommand command, BinderBase binder, params Dialogs.ICalcerHost[] hosts) : base(context, command, binder, hosts) {
        // The default item is the first element from IOffsetItem.DefaultItem(), or null if that
        // sequence is empty.
        SetCalcerLiteral(ItemLiteral, false, System.Linq.Enumerable.FirstOrDefault<IOffsetItem>(IOffsetItem.DefaultItem()));
        // The d suffix stores the default as a double, which matches the DoublePropertyItem editor
        // built for this literal.
        SetCalcerLiteral(ThresholdLiteral, false, 99d);
        SetCalcerLiteral(EnabledLiteral, false, false);
    }
    /// <summary>
    /// Static initializers run before any instance constructor, so these literals already exist
    /// when the constructor uses them.
    /// </summary>
    internal static readonly CalcerLiteral ItemLiteral = new CalcerLiteral(typeof(ItemThresholdNode), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994601536)), StringDecoder.GetString(994738238), string.Empty, StringDecoder.GetString(994640217), null), typeof(IOffsetItem), null, false, false);
    /// <summary>
    /// Unlike the other two values, the threshold key is a TypedValueNode tied to
    /// AnnotationToolCommand.Standard2.
    /// </summary>
    internal static readonly TypedValueNode ThresholdLiteral = new TypedValueNode(typeof(ItemThresholdNode), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994601589)), StringDecoder.GetString(994601518), StringDecoder.GetString(994614183), StringDecoder.GetString(994640217), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly CalcerLiteral EnabledLiteral = new CalcerLiteral(typeof(ItemThresholdNode), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994601521)), StringDecoder.GetString(994601706), string.Empty, StringDecoder.GetString(994601714), null), typeof(bool), null, false, false);
    /// <summary>
    /// Passes an empty array so the params argument receives zero hosts.
    /// </summary>
    internal static BaseNode Create(NodeContextSource context, AnnotationToolCommand command, BinderBase binder) {
        return new ItemThresholdNode(context, command, binder, System.Array.Empty<Dialogs.ICalcerHost>());
    }
    /// <summary>
    /// The editors are added in the order item, threshold, enabled.
    /// </summary>
    protected override void RegisterCalcers(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> entries) {
        AddCalcer(BuildItemCalcer());
        AddCalcer(BuildThresholdCalcer());
        AddCalcer(BuildEnabledCalcer());
    }
    internal CalcItem<IOffsetItem> BuildItemCalcer() {
        return CalcItem<IOffsetItem>.GetOrCreate(false, ItemLiteral, ItemLiteral, this, false, true, IOffsetItem.DefaultItem(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem BuildThresholdCalcer() {
        return DoublePropertyItem.GetOrCreate(ThresholdLiteral, ThresholdLiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal AlignmentProperty BuildEnabledCalcer() {
        // The bool flag is edited through an AlignmentProperty set to HorizontalAlignment.Left.
        return AlignmentProperty.GetOrCreate(EnabledLiteral, EnabledLiteral, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
}
