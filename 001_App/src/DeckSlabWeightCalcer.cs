/*
 * Computes one numeric value from section inputs read off a host. It combines a trapezoid-shaped
 * rib term with thickness and rise terms. The host supplies shape, scale, an enabled flag,
 * spacing, thickness, width, height, area and inertia. Two more numbers come from lookups that
 * pair a source with the shape and with the scale. Any missing input ends evaluation early with 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dialogs;

[Serializable]
internal sealed class DeckSlabWeightCalcer : ValueCalcerBase
{
    private DeckUnfilledSection section;
    internal DeckSlabWeightCalcer(DesignNode owner, CalcerProperty property, DeckUnfilledSection deckSection) : base(owner, property, false, StringDecoder.GetString(994725065))
    {
        section = deckSection;
    }
    /// <summary>
    /// Every path returns true: a missing input is reported as a value of 0 rather than as a failed
    /// evaluation.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        double width, height;
        ICalcerHost source;
        double factor, thickness, area;
        // A ValuePair host supplies its first element as the lookup source; any other host gets an
        // empty data source holding no hosts.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        double spacing;
        bool result = true;
        ConvertedValue shape;
        Dimension scale;
        double density, inertia, rise, bottom, top, angle, deckPart;
        object shapeValue;
        if (!host.TryGetValue2(CalcElementBase.Shape, out shapeValue))
        {
            value = 0d;
            return true;
        }
        shape = (dynamic)shapeValue;
        object factorValue;
        // The source is paired with the shape to look up factor; density is later looked up the
        // same way with scale.
        if (!new ValuePair(source, shape).TryLookup(OperatorKind.PrimaryProperty, out factorValue))
        {
            value = 0d;
            return true;
        }
        factor = (dynamic)factorValue;
        object scaleValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Scale, out scaleValue))
        {
            value = 0d;
            return true;
        }
        scale = (dynamic)scaleValue;
        object flagValue;
        if (!host.TryGetValue2(DeckUnfilledSection.EnabledKey, out flagValue))
        {
            value = 0d;
            return true;
        }
        bool enabled = (dynamic)flagValue;
        // Zeroing factor drops the thickness and rise terms from the result, leaving only
        // deckPart.
        if (!enabled)
        {
            factor = 0d;
        }
        object densityValue;
        if (!new ValuePair(source, scale).TryLookup(OperatorKind.PrimaryProperty, out densityValue))
        {
            value = 0d;
            return true;
        }
        density = (dynamic)densityValue;
        object spacingValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out spacingValue))
        {
            value = 0d;
            return true;
        }
        spacing = (dynamic)spacingValue;
        object thicknessValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Thickness, out thicknessValue))
        {
            value = 0d;
            return true;
        }
        thickness = (dynamic)thicknessValue;
        object widthValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Width, out widthValue))
        {
            value = 0d;
            return true;
        }
        width = (dynamic)widthValue;
        object heightValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Height, out heightValue))
        {
            value = 0d;
            return true;
        }
        height = (dynamic)heightValue;
        object areaValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Area, out areaValue))
        {
            value = 0d;
            return true;
        }
        area = (dynamic)areaValue;
        object inertiaValue;
        if (!host.TryGetValue2(DeckUnfilledSection.Inertia, out inertiaValue))
        {
            value = 0d;
            return true;
        }
        inertia = (dynamic)inertiaValue;
        rise = spacing - thickness;
        bottom = height;
        top = width;
        // Angle of the sloped side over half the width/height difference, e.g. spacing 10,
        // thickness 4, width 8, height 2 gives atan2(6, 3) ≈ 1.107 rad, cos ≈ 0.447.
        angle = Math.Atan2(spacing - thickness, (width - height) / 2d);
        // Swaps the straight width-minus-height length for the sloped length (width-height)/cos:
        // with area 20 the ratio is (20 - 6 + 6/0.447)/20 ≈ 1.371, scaled by density and inertia;
        // an area of 0 gives infinity or NaN, not an exception.
        deckPart = density * inertia * (area - width + height + 2d * (width - height) / (2d * Math.Cos(angle))) / area;
        // Continuing the example with factor 2: thickness adds 4*2 = 8 and the rise term adds
        // 6*(8+2)/2/20*2 = 3.
        value = deckPart + thickness * factor + rise * (top + bottom) / 2d / area * factor;
        return result;
    }
}
