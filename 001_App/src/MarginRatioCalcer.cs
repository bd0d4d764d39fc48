/*
 * Computes a margin ratio for a host by reading its shape, spacing, final stiffness, limit value
 * and height, then raising stiffness to at least the limit. It returns the unused share of the
 * spacing-by-height area, rounded to four places. A missing shape or a failed primary-property
 * lookup yields 0.0. Any other missing input yields an empty list. Every shown path of TryEvaluate
 * returns true.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class MarginRatioCalcer : ComputedCalcer
{
    private ShapeElement _shapeElement;
    internal MarginRatioCalcer(CalcerContext b, CalcerKey e, ShapeElement i) : base(b, e, false, StringDecoder.GetString(994725065))
    {
        _shapeElement = i;
    }

    internal override sealed bool TryEvaluate(ICalcerHost b, out object e)
    {
        var pair = b as ValuePair;
        // When the host is not a ValuePair, or First() gives null, the lookup runs against an
        // empty data source instead.
        ICalcerHost source = pair?.First() ?? new EmptyDataSource(Array.Empty<ICalcerHost>());
        var success = true;
        double height;
        double area;
        double stiffness;
        double limit;
        ConvertedValue shape;
        double lookupValue;
        double spacing;
        double remainder;

        if (!b.TryGetValue2(CalcElementBase.Shape, out dynamic shapeValue))
        {
            e = 0.0;
            return true;
        }
        shape = shapeValue;
        // Pairs that source with the shape to evaluate its primary property; a failed evaluation
        // ends with 0.0.
        var found = new ValuePair(source, shape).TryEvaluate(OperatorKind.PrimaryProperty, out dynamic lookupResult);
        if (!found)
        {
            e = 0.0;
            return true;
        }
        lookupValue = lookupResult;
        if (!b.TryGetValue2(EntityRecord.Spacing, out dynamic spacingValue))
        {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        spacing = spacingValue;
        if (!b.TryGetValue2(ShapeElement.FinalStiffness, out dynamic stiffnessValue))
        {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        stiffness = stiffnessValue;
        if (!b.TryGetValue2(ShapeElement.LimitValue, out dynamic limitValue))
        {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        limit = limitValue;
        if (!b.TryGetValue2(ShapeElement.Height, out dynamic heightValue))
        {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        height = heightValue;
        // Clamps so the stiffness used is never below the limit.
        if (stiffness < limit)
        {
            stiffness = limit;
        }
        area = spacing * height;
        // The ratio reduces to 1 - stiffness / spacing. For example, spacing 200, height 10,
        // stiffness 50 and limit 60 give stiffness 60, area 2000, remainder 1400 and a ratio of
        // 0.7.
        remainder = area - height * stiffness;
        e = Math.Round(remainder / area, 4);
        return success;
    }
}
