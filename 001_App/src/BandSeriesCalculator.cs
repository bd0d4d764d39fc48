/*
 * Holds a path segment plus two numeric inputs, a width and a height, and lets them be edited and
 * read back. The constructor seeds both values under their static keys. ApplyValues adds the base
 * rows, then a spin-button row for width and one for height. GetWidth and GetHeight read the same
 * keys back as doubles.
 */
using static PrilaFens.WinMain;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class BandSeriesCalculator : CalcerBase
{
    protected readonly IPathSegment pathSegment;

    internal BandSeriesCalculator(CalcDocument writer, AnnotationToolCommand command, IPathSegment segment, double width, double height, params Dialogs.ICalcerHost[] hosts)
        : base(writer, command, hosts)
    {
        pathSegment = segment;
        // The values are stored under the same static keys that the row factories and the getters
        // use later, so all three see the same width and height.
        SetCalcerLiteral(WidthLiteral, false, width);
        SetCalcerLiteral(HeightLiteral, false, height);
    }

    internal static readonly TypedValueNode WidthLiteral = new TypedValueNode(typeof(BandSeriesCalculator), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994606917)), StringDecoder.GetString(994606974),
                    StringDecoder.GetString(994606861), StringDecoder.GetString(994606870), null), AnnotationToolCommand.Compact, null, null);
    internal static readonly TypedValueNode HeightLiteral = new TypedValueNode(typeof(BandSeriesCalculator), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994606905)), StringDecoder.GetString(994697725),
                    StringDecoder.GetString(994821653), StringDecoder.GetString(994606870), null), AnnotationToolCommand.Standard2, null, null);
    protected override void ApplyValues(Dictionary<object, Dialogs.IPropertyItem> values)
    {
        // The base rows go in first, so the width and height rows come after them.
        base.ApplyValues(values);
        AddCalcer(CreateWidthSeries());
        AddCalcer(CreateHeightSeries());
    }
    internal DoublePropertyItem CreateWidthSeries()
    {
        // The width and height factories pass identical settings and differ only in the key they
        // use.
        return DoublePropertyItem.GetOrCreate(WidthLiteral, WidthLiteral, this, false, true, ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }
    internal DoublePropertyItem CreateHeightSeries()
    {
        return DoublePropertyItem.GetOrCreate(HeightLiteral, HeightLiteral, this, false, true, ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }
    internal double GetWidth()
    {
        // The cast through dynamic converts the stored object to double at run time. A null value,
        // or one that cannot be converted, throws here instead of giving a default.
        return (dynamic)GetCalcerValue(WidthLiteral);
    }
    internal double GetHeight()
    {
        return (dynamic)GetCalcerValue(HeightLiteral);
    }
}
