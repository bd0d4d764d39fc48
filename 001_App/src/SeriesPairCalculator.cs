using System;
using System.Collections.Generic;

/// <summary>
/// Exposes two double entries, keyed by TitleDescriptor and CaptionDescriptor, as spinner fields in split columns.
/// </summary>
[Serializable]
internal sealed class SeriesPairCalculator
    : ValueCalcer
{
    /// <summary>
    /// A placement read from raw coordinates (no grid system): x and y are stored under TitleDescriptor and CaptionDescriptor.
    /// </summary>
    internal SeriesPairCalculator(CalcerNode holder, AnnotationToolCommand command, double x, double y, params CalcerInterop.ICalcerHost[] hosts)
        : base(holder, command, string.Empty, null, hosts)
    {
        SetCalcerLiteral(ColumnDrawingBase.TitleDescriptor, false, x);
        SetCalcerLiteral(ColumnDrawingBase.CaptionDescriptor, false, y);
    }

    protected override void FillValues(
        Dictionary<
            object,
            CalcerInterop.IPropertyItem
        > items
    )
    {
        // The base registration runs first, and the two entries are then added with AddPropertyItem in a
        // fixed order, the TitleDescriptor entry before the CaptionDescriptor entry.
        base.FillValues(items);
        AddPropertyItem(CreateFirstSeries());
        AddPropertyItem(CreateSecondSeries());
    }

    internal DoublePropertyItem CreateFirstSeries()
    {
        return DoublePropertyItem.GetOrCreate(
            ColumnDrawingBase.TitleDescriptor,
            ColumnDrawingBase.TitleDescriptor,
            this,
            false,
            true,
            ColumnMode.Split,
            false,
            true,
            true,
            false,
            true,
            GetPropertyContext(),
            CaseTextSource,
            ButtonStyle.Spinner,
            null,
            false,
            null
        );
    }

    internal DoublePropertyItem CreateSecondSeries()
    {
        return DoublePropertyItem.GetOrCreate(
            ColumnDrawingBase.CaptionDescriptor,
            ColumnDrawingBase.CaptionDescriptor,
            this,
            false,
            true,
            ColumnMode.Split,
            false,
            true,
            true,
            false,
            true,
            GetPropertyContext(),
            CaseTextSource,
            ButtonStyle.Spinner,
            null,
            false,
            null
        );
    }

    internal override (
        double,
        double
    ) ComputeBounds(
        FrameAnalysis analysis,
        CalcerInterop.ICalcerHost host
    )
    {
        object firstValue = new ValuePair(host, this).GetValue(
            ColumnDrawingBase.TitleDescriptor
        );
        object secondValue = new ValuePair(host, this).GetValue(
            ColumnDrawingBase.CaptionDescriptor
        );
        // Both values must be doubles to be returned, so a null or non-double result from GetValue for
        // either key falls through to the zero pair.
        if (firstValue is double first)
        {
            if (secondValue is double second)
            {
                return (first, second);
            }
        }
        // If either lookup does not yield a double, both results are zero, even when the other
        // value was found; a partial pair is never returned.
        return (0.0, 0.0);
    }

    internal override (
        double,
        double
    ) GetDefaultBounds()
    {
        double first = 0.0;
        double second = 0.0;
        // A key is read from the item's stored values only when CreateCalcerRef returns null for
        // it; otherwise that result stays zero.
        if (
            CreateCalcerRef(
                ColumnDrawingBase.TitleDescriptor
            ) == null
        )
        {
            first = GetValue(
                ColumnDrawingBase.TitleDescriptor
            );
        }
        if (
            CreateCalcerRef(
                ColumnDrawingBase.CaptionDescriptor
            ) == null
        )
        {
            second = GetValue(
                ColumnDrawingBase.CaptionDescriptor
            );
        }
        return (first, second);
    }
}
