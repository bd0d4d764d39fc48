/*
 * A calculation element that stores an operator kind, a linked config record and a numeric value
 * as calcer literals, and offers pickers for the first two in its property list. GetExtraItems
 * reads three numbers from the host, one of them looked up on the operator kind, and adds one
 * computed property bag after the base ones. If any of those reads fails, it returns an empty
 * array, so the base items are dropped as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
class CalcElementBase : RequestHandlerBase
{
    /// <summary>
    /// Calcer key for the linked ConfigRecord value; Shape below is built the same way but holds
    /// the ConvertedValue that GetExtraItems casts to OperatorKind.
    /// </summary>
    internal static readonly CalcerKey LinkedItemsDescriptor = new(typeof(CalcElementBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994624338)), StringDecoder.GetString(994624263), StringDecoder.GetString(994830809), StringDecoder.GetString(994672255), null), typeof(ConfigRecord), null, false, false);
    internal static readonly CalcerKey Shape = new(typeof(CalcElementBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994624275)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994672255), null), typeof(ConvertedValue), null, false, false);

    /// <summary>
    /// Seeds the literals that GetExtraItems later reads back: value under CaptionCalcer and kind
    /// under Shape, with record wrapped in a ConfigRecord.
    /// </summary>
    internal CalcElementBase(CalcerNode parent, AnnotationToolCommand command, string name, double value, OperatorKind kind, SectionKind record) : base(parent, command, name)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994623667));
        SetCalcerLiteral(LinkedItemsDescriptor, false, new ConfigRecord(record));
        SetCalcerLiteral(EntityRecord.CaptionCalcer, false, value);
        SetCalcerLiteral(Shape, false, kind);

        new ReferenceSetter(CreateCalcerSlot(EntityRecord.ChildrenCalcer, false), EntityRecord.ChildrenCalcer);
        new CollectionSetter(CreateCalcerSlot(EntityRecord.WidthCalcer, false), EntityRecord.WidthCalcer, this);
    }

    /// <summary>
    /// Base items are applied first, then the four items are added in a fixed order: linked record
    /// picker, shape picker, summary, total.
    /// </summary>
    protected override void ApplyValues(Dictionary<object, IPropertyItem> values)
    {
        base.ApplyValues(values);
        AddPropertyItem(BuildLinkedItems());
        AddPropertyItem(BuildSourceItems());
        AddPropertyItem(CreateSummaryCalcer());
        AddPropertyItem(CreateTotalCalcer());
    }

    /// <summary>
    /// Reads ItemCountKey, the same key that SetCaption writes and CreateView binds, not
    /// CaptionCalcer.
    /// </summary>
    internal string GetCaption() => GetValue(CalcerKeys2.ItemCountKey);

    internal void SetCaption(string caption) => SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, caption);

    internal AlignmentProperty CreateView() => AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, (ColumnMode)0, false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null, false, HorizontalAlignment.Left);

    /// <summary>
    /// Choices are the command's calc list with null entries filtered out; being virtual, a
    /// subclass can supply a different picker.
    /// </summary>
    virtual internal CalcItem<ConvertedValue> BuildSourceItems()
    {
        return CalcItem<ConvertedValue>.GetOrCreate(false, Shape, Shape,
            this, false, true, GetCommand().BuildCalcList().Where(b => b != null), (ColumnMode)2, false, true, false, false,
            true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);
    }

    /// <summary>
    /// Choices come from ConfigRecord.GetAll().
    /// </summary>
    virtual internal CalcItem<ConfigRecord> BuildLinkedItems()
    {
        return CalcItem<ConfigRecord>.GetOrCreate(false, LinkedItemsDescriptor, LinkedItemsDescriptor, this, false, true,
            ConfigRecord.GetAll(), (ColumnMode)2, false, true, false, false,
            true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);
    }

    /// <summary>
    /// Reads in order: the shape, the caption value and the visibility value from this element, and
    /// the tertiary factor from the operator kind.
    /// </summary>
    override internal IEnumerable<PropertyBag> GetExtraItems(ICalcerHost host)
    {
        ValuePair helper = new(host, this);

        if (!helper.TryGetValue2(Shape, out var shapeValue))
            return Array.Empty<PropertyBag>();

        OperatorKind kind = (OperatorKind)shapeValue;

        if (!helper.TryGetValue2(EntityRecord.CaptionCalcer, out var firstValue))
            return Array.Empty<PropertyBag>();

        double first = (double)firstValue;

        // A second ValuePair keyed on the kind, so the factor comes from the operator kind rather
        // than from this element.
        ValuePair kindHelper = new(host, kind);

        if (!kindHelper.TryGetValue2(OperatorKind.TertiaryProperty, out var factorValue))
            return Array.Empty<PropertyBag>();

        double factor = (double)factorValue;

        if (!helper.TryGetValue2(EntityRecord.VisibilityCalcer, out var thirdValue))
            return Array.Empty<PropertyBag>();

        double third = (double)thirdValue;

        // For example, first 2 and third 3 give a product of 6; with a factor of 1.5 the bag
        // carries 6 and 9.
        double product = first * third;

        // Get base list
        List<PropertyBag> items = new(base.GetExtraItems(host));
        // Add this computed value
        PropertyBag item = new(StringDecoder.GetString(994821724), product, product * factor, new(StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), new(StringDecoder.GetString(994796004), kind.ReadName()));

        // The computed bag always follows the base items.
        items.Add(item);
        return items.ToArray();
    }
}
