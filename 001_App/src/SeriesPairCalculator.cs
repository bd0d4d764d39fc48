using System;
using System.Collections.Generic;

/// <summary>
/// Exposes two double entries, keyed by akht and akhu, as spinner fields in split columns.
/// </summary>
[Serializable]
internal sealed class SeriesPairCalculator
    : dje_zEUE28H2GPRFMS8JEVBXSV6CLQU24YG4ZGX5J6ELB_ejd
{
    /// <summary>
    /// A placement read from raw coordinates (no grid system): x and y are stored under akht and akhu.
    /// </summary>
    internal SeriesPairCalculator(CalcerNode holder, AnnotationToolCommand command, double x, double y, params CalcerInterop.ICalcerHost[] hosts)
        : base(holder, command, string.Empty, null, hosts)
    {
        SetCalcerLiteral(dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht, false, x);
        SetCalcerLiteral(dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu, false, y);
    }

    protected override void FillValues(
        Dictionary<
            object,
            CalcerInterop.DUPI
        > items
    )
    {
        // The base registration runs first, and the two entries are then added with atkd in a
        // fixed order, the akht entry before the akhu entry.
        base.FillValues(items);
        atkd(CreateFirstSeries());
        atkd(CreateSecondSeries());
    }

    internal DoublePropertyItem CreateFirstSeries()
    {
        return DoublePropertyItem.GetOrCreate(
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht,
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht,
            this,
            false,
            true,
            ColumnMode.Split,
            false,
            true,
            true,
            false,
            true,
            atfd(),
            atel,
            ButtonStyle.Spinner,
            null,
            false,
            null
        );
    }

    internal DoublePropertyItem CreateSecondSeries()
    {
        return DoublePropertyItem.GetOrCreate(
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu,
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu,
            this,
            false,
            true,
            ColumnMode.Split,
            false,
            true,
            true,
            false,
            true,
            atfd(),
            atel,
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
        object firstValue = new ValuePair(host, this).atoq(
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht
        );
        object secondValue = new ValuePair(host, this).atoq(
            dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu
        );
        // Both values must be doubles to be returned, so a null or non-double result from atoq for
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
                dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht
            ) == null
        )
        {
            first = atkl(
                dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akht
            );
        }
        if (
            CreateCalcerRef(
                dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu
            ) == null
        )
        {
            second = atkl(
                dje_z7M58Q84FCJUBQTUJ5BUY4Z5F66J6SLNTGZ_ejd.akhu
            );
        }
        return (first, second);
    }
}
