/*
 * Defines a property template for annotation dimension calculators, built on
 * ExtendedSegmentDimension. The static nodes name sixteen settings: scale, width and height
 * limits, paddings and offsets for a main and a secondary part, plus a filtered item set and a
 * visibility flag. In design mode the constructor seeds each node with a literal default. Populate
 * then adds one dialog property item per node after the base class's items. Each item is built by
 * a matching Create method from its node, this instance, GetContext() and CaseTextSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class DefaultCalcerTemplate : ExtendedSegmentDimension
{
    // The parent and the layer are what ExtendedSegmentDimension takes (CommandContext, DimensionLayer): the shear wall
    // code passes itself or its SecondarySections list and itself, as it does for its ChildCalcer twins.
    internal DefaultCalcerTemplate(CommandContext parent, AnnotationToolCommand command, string name, DimensionLayer provider, bool designMode, params ICalcerHost[] hosts) : base(parent, command, name, provider, designMode, hosts)
    {
        // Defaults are written only for a design-mode instance; otherwise the constructor leaves
        // these nodes as the base constructor left them. The Error resolver below is created in
        // both cases.
        if (designMode)
        {
            // Each call passes the node, false, and the default value; the same false flag is used
            // for every literal in this block.
            SetCalcerLiteral(BaseScale, false, 1d);
            // With MinWidth below, the default width range is 200 to 500, with a maximum height of
            // 300.
            SetCalcerLiteral(MaxWidth, false, 500d);
            SetCalcerLiteral(MinWidth, false, 200d);
            SetCalcerLiteral(MaxHeight, false, 300d);
            // Top and bottom padding of 4 each add 8 to the vertical extent by default, and the
            // offsets start at zero.
            SetCalcerLiteral(PaddingTop, false, 4d);
            SetCalcerLiteral(PaddingBottom, false, 4d);
            SetCalcerLiteral(OffsetX, false, 0d);
            SetCalcerLiteral(OffsetY, false, 0d);
            // The secondary part gets a minimum width and a maximum height of its own but no
            // maximum width; its defaults match the main part's 200, 300, 4, 4, 0 and 0.
            SetCalcerLiteral(SecondaryMinWidth, false, 200d);
            SetCalcerLiteral(SecondaryMaxHeight, false, 300d);
            SetCalcerLiteral(SecondaryPaddingTop, false, 4d);
            SetCalcerLiteral(SecondaryPaddingBottom, false, 4d);
            SetCalcerLiteral(SecondaryOffsetX, false, 0d);
            SetCalcerLiteral(SecondaryOffsetY, false, 0d);
            // The filtered set starts as the command's full record set rather than an empty one.
            // It is fetched at construction time through GetCommand().
            SetCalcerLiteral(FilteredItems, false, GetCommand().GetRecordSet());
            // A new design-mode instance starts visible.
            SetCalcerLiteral(IsVisible, false, true);
        }
        // The resolver is bound to the base's Error calcer and the Error descriptor but is not
        // stored in a field. Whatever it does comes from its own constructor.
        new ColumnValueResolver(GetCalcer(CommandDescriptor.Error, false), CommandDescriptor.Error);
    }

    /// <summary>
    /// BaseScale is the only TypedValueNode registered with AnnotationToolCommand.Standard2; every
    /// other numeric node below uses Standard. Each numeric node pairs a resource key built with 12
    /// with a decoded label string, an empty string, a shared decoded string and a null tuple.
    /// </summary>
    internal static readonly TypedValueNode BaseScale = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673996)), StringDecoder.GetString(994674017), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    /// <summary>
    /// The width, height, padding and offset nodes differ only in their resource key and label
    /// strings. Their value type is set by TypedValueNode, and the defaults above and the
    /// DoublePropertyItem editors treat them as doubles.
    /// </summary>
    internal static readonly TypedValueNode MaxWidth = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673929)), StringDecoder.GetString(994810879), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode MinWidth = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673954)), StringDecoder.GetString(994674135), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode MaxHeight = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674150)), StringDecoder.GetString(994674075), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode PaddingTop = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674090)), StringDecoder.GetString(994673759), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode PaddingBottom = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673767)), StringDecoder.GetString(994673688), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode OffsetX = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673703)), StringDecoder.GetString(994673880), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode OffsetY = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673894)), StringDecoder.GetString(994673819), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// The Secondary nodes mirror the main ones one to one, except that there is no secondary
    /// MaxWidth.
    /// </summary>
    internal static readonly TypedValueNode SecondaryMinWidth = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994673825)), StringDecoder.GetString(994674522), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondaryMaxHeight = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674532)), StringDecoder.GetString(994674457), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondaryPaddingTop = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674475)), StringDecoder.GetString(994674652), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondaryPaddingBottom = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674663)), StringDecoder.GetString(994674584), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondaryOffsetX = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674598)), StringDecoder.GetString(994674267), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondaryOffsetY = new TypedValueNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994674272)), StringDecoder.GetString(994674197), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// The two PropertyNodes use resource keys built with 11 and state their value types
    /// explicitly. FilteredItems holds ConvertedValue, which CreateFilteredItems uses as its
    /// element type.
    /// </summary>
    internal static readonly PropertyNode FilteredItems = new PropertyNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994674210)), StringDecoder.GetString(994796004), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), typeof(ConvertedValue), null, false, false);
    /// <summary>
    /// IsVisible is typed bool, matching the true literal set in the constructor.
    /// </summary>
    internal static readonly PropertyNode IsVisible = new PropertyNode(typeof(DefaultCalcerTemplate), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994674391)), StringDecoder.GetString(994674312), string.Empty, StringDecoder.GetString(994684398), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    protected override void Populate(Dictionary<object, Dialogs.IPropertyItem> values)
    {
        // The base entries are added first, so these sixteen items come after whatever the base
        // class contributes.
        base.Populate(values);
        // The Add calls run in the same order as the node fields are declared: the main settings,
        // then the secondary ones, then the filtered set and visibility.
        Add(CreateBaseScaleItem());
        Add(CreateMaxWidthItem());
        Add(CreateMinWidthItem());
        Add(CreateMaxHeightItem());
        Add(CreatePaddingTopItem());
        Add(CreatePaddingBottomItem());
        Add(CreateOffsetXItem());
        Add(CreateOffsetYItem());
        Add(CreateSecondaryMinWidthItem());
        Add(CreateSecondaryMaxHeightItem());
        Add(CreateSecondaryPaddingTopItem());
        Add(CreateSecondaryPaddingBottomItem());
        Add(CreateSecondaryOffsetXItem());
        Add(CreateSecondaryOffsetYItem());
        // Unlike the numeric items, this one is a CalcItem over ConvertedValue with its own list
        // of candidates.
        Add(CreateFilteredItems());
        Add(CreateVisibilityItem());
    }

    /// <summary>
    /// Each numeric Create method passes its node twice, plus this instance, GetContext(),
    /// CaseTextSource and ButtonStyle.Double. The boolean and ColumnMode arguments are the same in
    /// all fourteen, so changing one editor's behaviour means editing only its own call.
    /// </summary>
    internal DoublePropertyItem CreateBaseScaleItem()
    {
        // Uses ColumnMode.Auto, like every numeric item here; only the visibility item uses Star.
        return DoublePropertyItem.GetOrCreate(BaseScale, BaseScale, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateMaxWidthItem()
    {
        return DoublePropertyItem.GetOrCreate(MaxWidth, MaxWidth, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateMinWidthItem()
    {
        return DoublePropertyItem.GetOrCreate(MinWidth, MinWidth, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateMaxHeightItem()
    {
        return DoublePropertyItem.GetOrCreate(MaxHeight, MaxHeight, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreatePaddingTopItem()
    {
        return DoublePropertyItem.GetOrCreate(PaddingTop, PaddingTop, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreatePaddingBottomItem()
    {
        return DoublePropertyItem.GetOrCreate(PaddingBottom, PaddingBottom, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateOffsetXItem()
    {
        return DoublePropertyItem.GetOrCreate(OffsetX, OffsetX, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateOffsetYItem()
    {
        return DoublePropertyItem.GetOrCreate(OffsetY, OffsetY, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryMinWidthItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryMinWidth, SecondaryMinWidth, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryMaxHeightItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryMaxHeight, SecondaryMaxHeight, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryPaddingTopItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryPaddingTop, SecondaryPaddingTop, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryPaddingBottomItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryPaddingBottom, SecondaryPaddingBottom, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryOffsetXItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryOffsetX, SecondaryOffsetX, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    internal DoublePropertyItem CreateSecondaryOffsetYItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondaryOffsetY, SecondaryOffsetY, this, false, true, ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null);
    }

    /// <summary>
    /// Builds the editor for FilteredItems. Its candidate list is the command's calc list narrowed
    /// to HiddenValue entries.
    /// </summary>
    internal CalcItem<ConvertedValue> CreateFilteredItems()
    {
        // Where with a type test keeps only the entries that are HiddenValue; the others are
        // dropped. LINQ defers the filter, so BuildCalcList's result is enumerated whenever the
        // sequence is read, not here. A decoded string is also passed, between the false flag and
        // the button style.
        return CalcItem<ConvertedValue>.GetOrCreate(false, FilteredItems, FilteredItems, this, false, true, GetCommand().BuildCalcList().Where<ConvertedValue>(value => value is HiddenValue), ColumnMode.Auto, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Double, null, false, null);
    }

    /// <summary>
    /// Builds the editor for IsVisible as an AlignmentProperty rather than a plain boolean item.
    /// </summary>
    internal AlignmentProperty CreateVisibilityItem()
    {
        // Differs from the numeric items in three ways: ColumnMode.Star, false in the eleventh
        // position where they pass true, and two trailing arguments, false and
        // HorizontalAlignment.Left.
        return AlignmentProperty.GetOrCreate(IsVisible, IsVisible, this, false, true, ColumnMode.Star, true, true, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Double, null, false, null, false, HorizontalAlignment.Left);
    }
}
