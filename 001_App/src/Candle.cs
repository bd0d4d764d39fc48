/*
 * Candle is a grid row holding two rate values and two scale values, and it builds the property
 * editors shown for them. The constructor seeds both members of each pair from a single argument.
 * RegisterItems then assembles the editor list, adding the scale editor only when the owner's
 * visibility flag is false. The getters read each stored value back through GetCalcerValue.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed partial class Candle : GridRow
{
    /// <summary>
    /// No calcer hosts are passed to the base. Each A/B pair starts equal, so rate 2.5 and scale 4
    /// give RateA = RateB = 2.5 and ScaleA = ScaleB = 4.
    /// </summary>
    internal Candle(CalcerNode context, AnnotationToolCommand command, DimensionLayout layout, string name, double rate, double scale, bool enabled, AggregateMode mode)
        : base(context, command, layout, name, enabled, mode, System.Array.Empty<CalcerInterop.ICalcerHost>())
    {
        SetCalcerLiteral(RateAProperty, false, rate);
        SetCalcerLiteral(RateBProperty, false, rate);
        SetCalcerLiteral(ScaleAProperty, false, scale);
        SetCalcerLiteral(ScaleBProperty, false, scale);
    }
    /// <summary>
    /// These four static descriptors identify the stored values. The B descriptors pass
    /// string.Empty in the third descriptor slot, where the A descriptors pass a decoded string.
    /// </summary>
    internal static readonly TypedValueNode RateAProperty = new TypedValueNode(typeof(Candle), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994621899)), StringDecoder.GetString(994761423), StringDecoder.GetString(994621948), StringDecoder.GetString(994621855), null), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode RateBProperty = new TypedValueNode(typeof(Candle), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994621880)), StringDecoder.GetString(994621549), string.Empty, StringDecoder.GetString(994621855), null), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode ScaleAProperty = new TypedValueNode(typeof(Candle), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994621561)), StringDecoder.GetString(994801154), StringDecoder.GetString(994621458), StringDecoder.GetString(994621855), null), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode ScaleBProperty = new TypedValueNode(typeof(Candle), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994621645)), StringDecoder.GetString(994621670), string.Empty, StringDecoder.GetString(994621855), null), AnnotationToolCommand.Standard3, null, null);
    /// <summary>
    /// The cast throws InvalidCastException if Owner is not a DimensionLayout.
    /// </summary>
    internal DimensionLayout GetOwner2() { return (DimensionLayout)Owner; }
    protected override void RegisterItems(Dictionary<object, CalcerInterop.IPropertyItem> items)
    {
        base.RegisterItems(items);
        // The flag is read once, before any item is added, and it decides whether the ScaleA
        // editor is included.
        bool isVisible = Owner.GetCalcerValue(ColumnDrawingBase.IsVisibleDescriptor);
        AddItem(CreateTextEditor());
        AddItem(BuildPrimaryCalc());
        if (!isVisible) { AddItem(BuildSecondaryCalc()); }
        AddItem(CreateToggleEditor());
        AddItem(CreateSelectorField());
    }
    internal DoublePropertyItem BuildPrimaryCalc()
    {
        // The owner's visibility flag is read again at call time and passed in two positions, so
        // the editor reflects the current state even when built outside RegisterItems.
        return DoublePropertyItem.GetOrCreate(RateAProperty, RateAProperty, this, false, true, ColumnMode.Span, false, (bool)Owner.GetCalcerValue(ColumnDrawingBase.IsVisibleDescriptor), (bool)Owner.GetCalcerValue(ColumnDrawingBase.IsVisibleDescriptor), false, false, GetContext(), CaseTextSource, ButtonStyle.Spin, null, true, null);
    }
    internal DoublePropertyItem BuildSecondaryCalc()
    {
        // Unlike the RateA editor, this one passes false for both visibility-dependent flags and
        // for the later boolean.
        return DoublePropertyItem.GetOrCreate(ScaleAProperty, ScaleAProperty, this, false, true, ColumnMode.Span, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }
    internal double GetRateA() { return GetCalcerValue(RateAProperty); }
    /// <summary>
    /// This class builds no editor for the B values, so they are only read here.
    /// </summary>
    internal double GetRateB() { return GetCalcerValue(RateBProperty); }
    internal double GetScaleA() { return GetCalcerValue(ScaleAProperty); }
    internal double GetScaleB() { return GetCalcerValue(ScaleBProperty); }
}
