/*
 * Computes one double for an axis and reports it through TryEvaluate. It first sums a contribution
 * from each row in the axis's top and bottom cells, then adds a term built from six loads and four
 * optional styles read from the host. The sum is then scaled by the hypotenuse of the tertiary and
 * primary axial loads divided by the primary axial load. Any missing value ends evaluation with
 * true and a result of zero.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class ExposureCalculator : LoadCalcer
{
    /// <summary>
    /// Supplies the top and bottom cells whose rows are summed.
    /// </summary>
    private AxisKind3 _axis;

    internal ExposureCalculator(CalcerContext context, CalcerKey key, AxisKind3 axis)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        _axis = axis;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        // Rows are read through a pair built on the host's first member; a host that is not a pair
        // falls back to a source built from no hosts.
        ValuePair pair = (object)host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        double total = 0d;

        foreach (ScaledValueRow row in _axis.TopCell.Items)
        {
            // A row that fails stops all summing, and the result is zero rather than a failure.
            if (!TryAddRow(source, row, ref total))
            {
                result = 0d;
                return true;
            }
        }

        foreach (ScaledValueRow row in _axis.BottomCell.Items)
        {
            if (!TryAddRow(source, row, ref total))
            {
                result = 0d;
                return true;
            }
        }

        double tertiaryAxial, shearX, rotation, primaryAxial, secondaryAxial, shearY;
        TileStyle secondNode, firstNode, thirdNode, fourthNode;

        // A key that is absent makes the result zero, but a style that is present and null only
        // drops its own term below.
        if (!TryGetDouble(host, AreaPlot.TertiaryAxialLoad, out tertiaryAxial)
            || !TryGetDouble(host, AreaPlot.ShearZLoad, out shearX)
            || !TryGetDouble(host, AreaPlot.RotationLoad, out rotation)
            || !TryGetStyle(host, AreaPlot.SecondNodeRef, out secondNode)
            || !TryGetDouble(host, AreaPlot.PrimaryAxialLoad, out primaryAxial)
            || !TryGetDouble(host, AreaPlot.SecondaryAxialLoad, out secondaryAxial)
            || !TryGetDouble(host, AreaPlot.ShearYLoad, out shearY)
            || !TryGetStyle(host, AreaPlot.FirstNodeRef, out firstNode)
            || !TryGetStyle(host, AreaPlot.ThirdNodeRef, out thirdNode)
            || !TryGetStyle(host, AreaPlot.FourthNodeRef, out fourthNode))
        {
            result = 0d;
            return true;
        }

        // For example, tertiary 3 and primary 4 give a length of 5.
        double length = Math.Sqrt(Math.Pow(tertiaryAxial, 2d) + Math.Pow(primaryAxial, 2d));
        double nodeTerm = 0d;

        if (secondNode != null)
        {
            nodeTerm += MidScale(secondNode) * shearX * (tertiaryAxial - shearY) / length * 1e-06;
        }
        if (firstNode != null)
        {
            nodeTerm += MidScale(firstNode) * shearY * (primaryAxial + secondaryAxial + shearX) / length * 1e-06;
        }
        if (thirdNode != null)
        {
            nodeTerm += MidScale(thirdNode) * tertiaryAxial * primaryAxial / 2d / length * 1e-06;
        }
        if (fourthNode != null)
        {
            nodeTerm += MidScale(fourthNode) * rotation * 1e-06;
        }

        total += nodeTerm;
        // Continuing the example, a total of 2 gives 2 × 5 / 4 = 2.5.
        result = total * length / primaryAxial;
        return true;
    }

    private static bool TryAddRow(ICalcerHost source, ScaledValueRow row, ref double total)
    {
        ValuePair rowPair = new ValuePair(source, row);

        object currentObj;
        if (!rowPair.TryGetValue(ScaledValueRow.CurrentValue, out currentObj))
        {
            return false;
        }
        double current = (dynamic)currentObj;

        object styleObj;
        if (!rowPair.TryGetValue(ScaledValueRow.Style, out styleObj))
        {
            return false;
        }
        TileStyle style = (dynamic)styleObj;

        object nominalObj;
        if (!rowPair.TryGetValue(ScaledValueRow.NominalValue, out nominalObj))
        {
            return false;
        }
        double nominal = (dynamic)nominalObj;

        // A visible style ignores the current value: nominal 200 adds 0.02. Otherwise nominal 200
        // and current 50 add 0.01.
        if (style.IsVisible())
        {
            total += nominal * 0.0001;
        }
        else
        {
            total += nominal * current * 1e-06;
        }
        return true;
    }

    private static bool TryGetDouble(ICalcerHost host, CalcerKey key, out double value)
    {
        object raw;
        if (!host.TryGetValue2(key, out raw))
        {
            value = 0d;
            return false;
        }
        // The dynamic conversion happens at run time, so a stored value that cannot convert to
        // double throws instead of returning false.
        value = (dynamic)raw;
        return true;
    }

    private static bool TryGetStyle(ICalcerHost host, CalcerKey key, out TileStyle style)
    {
        object raw;
        if (!host.TryGetValue2(key, out raw))
        {
            style = null;
            return false;
        }
        style = (dynamic)raw;
        return true;
    }

    private static double MidScale(TileStyle style)
    {
        // This is the midpoint of the style's scale range, so a minimum of 2 and a maximum of 6
        // give 4.
        return (style.GetMinScale() + style.GetMaxScale()) * 0.5;
    }
}
