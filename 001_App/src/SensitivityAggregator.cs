/*
 * Sums a weighted total over the rows of the axis's left cell and then its right cell. For each
 * row it reads the current value, style and nominal value through a ValuePair that joins the
 * source with that row. The source is the host's first element when the host is a ValuePair, and
 * an empty data source otherwise. TryEvaluate always returns true, and it sets the output to 0.0
 * as soon as any property lookup fails.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class SensitivityAggregator : ValueSourceBase
{
    private AxisKind3 Axis { get; }

    internal SensitivityAggregator(CalcerOwner owner, CalcerKey settings, AxisKind3 axis)
        : base(owner, settings, false, StringDecoder.GetString(994725065))
    {
        this.Axis = axis;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object output)
    {
        double res = 0;

        ICalcerHost source;
        // Any host that is not a ValuePair, including null, falls back to an empty data source.
        if (host is ValuePair pair)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        foreach (ScaledValueRow row in this.Axis.LeftCell.Items)
        {
            var props = new ValuePair(source, row);
            // One missing property ends the whole sum with 0.0, which also discards what earlier
            // rows added.
            if (!props.TryGetValue(ScaledValueRow.CurrentValue, out var spacingValue))
            {
                output = 0.0;
                return true;
            }
            double spacing = (dynamic)spacingValue;

            if (!props.TryGetValue(ScaledValueRow.Style, out var styleValue))
            {
                output = 0.0;
                return true;
            }
            TileStyle style = (dynamic)styleValue;

            if (!props.TryGetValue(ScaledValueRow.NominalValue, out var areaValue))
            {
                output = 0.0;
                return true;
            }
            double area = (dynamic)areaValue;

            // Visible styles weight the area alone, and other styles weight area times spacing.
            // For example, area 5000 adds 0.5 when visible, and with spacing 200 adds 1.0
            // otherwise.
            if (style.IsVisible())
                res += area * 0.0001;
            else
                res += area * spacing * 0.000001;
        }

        // The right cell uses the same per-row rule and adds into the same total, so two empty
        // cells yield 0.
        foreach (ScaledValueRow row in this.Axis.RightCell.Items)
        {
            var props = new ValuePair(source, row);
            if (!props.TryGetValue(ScaledValueRow.CurrentValue, out var spacingValue))
            {
                output = 0.0;
                return true;
            }
            double spacing = (dynamic)spacingValue;

            if (!props.TryGetValue(ScaledValueRow.Style, out var styleValue))
            {
                output = 0.0;
                return true;
            }
            TileStyle style = (dynamic)styleValue;

            if (!props.TryGetValue(ScaledValueRow.NominalValue, out var areaValue))
            {
                output = 0.0;
                return true;
            }
            double area = (dynamic)areaValue;

            if (style.IsVisible())
                res += area * 0.0001;
            else
                res += area * spacing * 0.000001;
        }

        output = res;
        return true;
    }
}
