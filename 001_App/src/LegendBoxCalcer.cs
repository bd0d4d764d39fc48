/*
 * Holds the settings of a legend-box annotation as calcer literals, each keyed by a static
 * descriptor. The constructor seeds the item text and the width, height, margin and legend flag.
 * ApplyDefaults re-seeds the legend flag and height when they are invalid, then defers to the
 * base. AddRows adds height, margin and legend rows after the base rows, each built by a shared
 * GetOrCreate factory with this calcer as owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
internal sealed class LegendBoxCalcer : AnnotationCalcerBase
{
    internal LegendBoxCalcer(AnnotationOwner owner, AnnotationToolCommand command, string text)
        : base(owner, command)
    {
        // The caller's text is stored under the shared item-count key, not under a key declared in
        // this class.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, text);
        SetCalcerLiteral(Width, false, 300d);
        SetCalcerLiteral(Height, false, 100d);
        SetCalcerLiteral(Margin, false, 100d);
        SetCalcerLiteral(ShowLegend, false, false);
    }

    /// <summary>
    /// The three double-valued nodes use the standard command and resource group 12, while
    /// ShowLegend uses group 11.
    /// </summary>
    internal static readonly TypedValueNode Width = new(typeof(LegendBoxCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995035396)), StringDecoder.GetString(995035449), string.Empty, StringDecoder.GetString(995035590), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Height = new(typeof(LegendBoxCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995035603)), StringDecoder.GetString(995035449), string.Empty, StringDecoder.GetString(995035590), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Margin = new(typeof(LegendBoxCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995035524)), StringDecoder.GetString(995035577), string.Empty, StringDecoder.GetString(995035590), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// ShowLegend is typed as bool with false as its default, the same value the constructor and
    /// ApplyDefaults write.
    /// </summary>
    internal static readonly CalcerKey ShowLegend = new(typeof(LegendBoxCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995035207)), StringDecoder.GetString(995035256), StringDecoder.GetString(995035140), StringDecoder.GetString(995035191), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal override void ApplyDefaults()
    {
        // Only the legend flag and the height are restored here, to false and 100; width and
        // margin are not touched by this override.
        if (!IsValid(ShowLegend))
        {
            SetCalcerLiteral(ShowLegend, false, false);
        }
        if (!IsValid(Height))
        {
            SetCalcerLiteral(Height, false, 100d);
        }
        // The base call runs after the local resets, so it sees valid ShowLegend and Height
        // values.
        base.ApplyDefaults();
    }

    protected override void AddRows(Dictionary<object, Dialogs.IPropertyItem> InputDemandPairs)
    {
        // Base rows are added first, so these follow in the order height, margin, legend flag.
        base.AddRows(InputDemandPairs);
        AddRow(CreateHeightRow());
        AddRow(CreateMarginRow());
        AddRow(CreateLegendItem());
    }

    internal AlignmentProperty CreateLabelItem()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLegendItem()
    {
        // Unlike the label row, the legend row uses ColumnMode.Both and sets three more flags to
        // true.
        return AlignmentProperty.GetOrCreate(ShowLegend, ShowLegend, this, false, true, ColumnMode.Both, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateHeightRow()
    {
        // The height and margin rows are built with the same arguments apart from the key.
        return DoublePropertyItem.GetOrCreate(Height, Height, this, false, true, ColumnMode.Both, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }

    internal DoublePropertyItem CreateMarginRow()
    {
        return DoublePropertyItem.GetOrCreate(Margin, Margin, this, false, true, ColumnMode.Both, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
}
