/*
 * Defines an area element built on a ConcreteMaterial section. The constructor seeds a label and
 * three numeric defaults, and attaches evaluators to the width and children calcers. ApplyValues
 * lays out the property rows, with a comment row only when the label is non-empty. GetExtraItems
 * reads the chosen shape, two of the shape's properties and the caption calcer, then appends a
 * summary bag. If any of those lookups fails it returns nothing at all. CreateMeasurement turns
 * the caption, the spacing and a scaled width into a gray ProfileItem.
 */
using static PrilaFens.WinMain;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class DeckSolidSection : CalcElementBase
{
    internal DeckSolidSection(CalcDocument writer, AnnotationToolCommand command, string name, ConcreteMaterial section)
                       : base(writer, command, name, 30, section, ElementCategory.Area)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994636450));
        // Defaults: window 2, threshold 15 and cap 4000, stored under the static keys that the
        // three spin rows below use.
        SetCalcerLiteral(WindowLiteral, false, 2d);
        SetCalcerLiteral(ThresholdLiteral, false, 15d);
        SetCalcerLiteral(CapLiteral, false, 4000d);
        // Neither object is kept in a field. Any effect they have comes from their constructors,
        // which get the calcer and its key, and for the width one, this element as well.
        new ScaledValueEvaluator(GetCalcer(EntityRecord.WidthCalcer, false), EntityRecord.WidthCalcer, this);
        new SectionPropertiesExporter(GetCalcer(EntityRecord.ChildrenCalcer, false), EntityRecord.ChildrenCalcer);
    }
    internal static readonly TypedValueNode WindowLiteral = new TypedValueNode(typeof(DeckSolidSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637141)), StringDecoder.GetString(994637070),
                    StringDecoder.GetString(994637072), StringDecoder.GetString(994637107), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ThresholdLiteral = new TypedValueNode(typeof(DeckSolidSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637282)), StringDecoder.GetString(994637207),
                    StringDecoder.GetString(994637244), StringDecoder.GetString(994637107), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode CapLiteral = new TypedValueNode(typeof(DeckSolidSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994636885)), StringDecoder.GetString(994636814),
                    StringDecoder.GetString(994636842), StringDecoder.GetString(994637107), null), AnnotationToolCommand.GramPerCubicMeter, null, null);
    protected override void ApplyValues(Dictionary<object, Dialogs.IPropertyItem> values)
    {
        object label = GetCalcerValue(CalcerKeys2.Label2);
        // A null label, a label that is not a string, or an empty string all skip the comment row.
        // For example, a label of "" adds no row.
        if (label is string text && text != string.Empty)
        {
            AddCalcer(CommentRow());
        }

        // Unlike BandSeriesCalculator, this override does not call base.ApplyValues. Every row
        // comes from the fixed sequence below.
        AddCalcer(CreateView());
        AddCalcer(CaptionRow());
        AddCalcer(BuildSourceItems());
        AddCalcer(CreateSummaryCalcer());
        AddCalcer(CreateWindowSeries());
        AddCalcer(CreateThresholdSeries());
        AddCalcer(CreateCapSeries());
        AddCalcer(CreateTotalCalcer());
    }
    internal override CalcItem<ConvertedValue> BuildSourceItems()
    {
        // Only ConcreteMaterial entries from the tool command's list are offered as shape choices.
        return CalcItem<ConvertedValue>.GetOrCreate(false, CalcElementBase.Shape, CalcElementBase.Shape, this, false, true, GetToolCommand().BuildCalcList().Where(item => item is ConcreteMaterial), ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Spin, null, false, null);
    }
    internal DoublePropertyItem CreateWindowSeries()
    {
        // These three factories match BandSeriesCalculator's except that the eighth argument is
        // true.
        return DoublePropertyItem.GetOrCreate(WindowLiteral, WindowLiteral, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }
    internal DoublePropertyItem CreateThresholdSeries()
    {
        return DoublePropertyItem.GetOrCreate(ThresholdLiteral, ThresholdLiteral, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }
    internal DoublePropertyItem CreateCapSeries()
    {
        return DoublePropertyItem.GetOrCreate(CapLiteral, CapLiteral, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }

    internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost context)
    {
        ConvertedValue converted;
        ValuePair pair = new ValuePair(context, this);
        double spacing;
        double primary;
        double height;
        List<PropertyBag> items;
        PropertyBag summary;

        // Each lookup is a guard. If any one fails, an empty array is returned, and the items from
        // base.GetExtraItems are dropped as well.
        if (!pair.TryGetValue(CalcElementBase.Shape, out var shapeValue))
            return new PropertyBag[0];
        // The shape value is converted through dynamic. The properties of the converted value are
        // then read through a new ValuePair built on it.
        converted = (dynamic)shapeValue;
        if (!new ValuePair(context, converted).TryGetValue(OperatorKind.PrimaryProperty, out var primaryValue))
            return new PropertyBag[0];
        primary = (dynamic)primaryValue;

        // Spacing is taken from the caption calcer key of this element, not from the shape.
        if (!pair.TryGetValue(EntityRecord.CaptionCalcer, out var spacingValue))
            return new PropertyBag[0];
        spacing = (dynamic)spacingValue;

        ValuePair convertedPair = new ValuePair(context, converted);
        // The height comes from the shape's tertiary property, through a second ValuePair over the
        // same converted value.
        if (!convertedPair.TryGetValue(OperatorKind.TertiaryProperty, out var heightValue))
            return new PropertyBag[0];
        height = (dynamic)heightValue;
        items = new List<PropertyBag>(base.GetExtraItems(context));
        // The summary carries the spacing and spacing multiplied by height. For example, a spacing
        // of 0.2 and a height of 0.25 give 0.05.
        summary = new PropertyBag
        (
                    StringDecoder.GetString(994821724),
                    spacing,
                    spacing * height,
                    new (string, string)[]
                    {
                            (StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)),
                            (StringDecoder.GetString(994796004), converted.ToString()),
                    }
        );
        // The summary goes after all the base items.
        items.Add(summary);
        return items.ToArray();
    }

    internal override ProfileItem CreateMeasurement()
    {
        string caption = GetCaption();
        string customCaption = GetCustomCaption();
        // The custom caption replaces the default only when it is neither null nor empty.
        if (customCaption != null && customCaption != string.Empty)
            caption = customCaption;

        // Each call evaluates a single calcer key and casts the result to double through dynamic,
        // so a non-numeric result throws.
        double spacing = (dynamic)MBuilding.EvaluateCalcers(this, new CalcerKey[] { EntityRecord.CaptionCalcer });
        double width = (dynamic)MBuilding.EvaluateCalcers(this, new CalcerKey[] { EntityRecord.WidthCalcer });
        // The width is multiplied by 10000, so a width of 0.3 becomes 3000. The fill is an opaque
        // gray with each channel at 150.
        return new ProfileItem(0, StringDecoder.GetString(994636995) + caption, spacing, -1, width * 10000,
                    System.Drawing.Color.FromArgb(255, 150, 150, 150));
    }
}
