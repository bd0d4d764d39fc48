/*
 * Computes a rounded ratio from shape values held by the host, as a rule in the calculation
 * framework. It reads the shape, runs a property lookup through a ValuePair built on the first
 * source, then reads spacing, final stiffness, limit value and height. A missing shape or lookup
 * yields 0, while a missing numeric input yields an empty list, and every path returns true.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class RatioEvaluator : CalcRule
{
    private ShapeElement _shapeElement;

    internal RatioEvaluator(CalcContext context, CalcKey key, ShapeElement shapeElement)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        _shapeElement = shapeElement;
    }

    internal override bool TryEvaluate(ICalcerHost variables, out object result)
    {
        var pair = variables as ValuePair;
        // A host that is not a ValuePair falls back to an empty data source for the lookup below.
        ICalcerHost source = pair != null
            ? pair.First()
            : new EmptyDataSource(Array.Empty<ICalcerHost>());

        if (!variables.TryGetValue2(CalcElementBase.Shape, out object shapeValue))
        {
            result = 0d;
            return true;
        }
        ConvertedValue shape = (dynamic) shapeValue;

        if (!new ValuePair(source, shape).TryEvaluate(OperatorKind.PrimaryProperty, out object lookupValue))
        {
            result = 0d;
            return true;
        }
        double lookup = (dynamic) lookupValue;

        if (!variables.TryGetValue2(EntityRecord.Spacing, out object spacingValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double spacing = (dynamic) spacingValue;

        if (!variables.TryGetValue2(ShapeElement.FinalStiffness, out object baseValueObject))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double baseValue = (dynamic) baseValueObject;

        if (!variables.TryGetValue2(ShapeElement.LimitValue, out object limitValueObject))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double limitValue = (dynamic) limitValueObject;

        if (!variables.TryGetValue2(ShapeElement.Height, out object heightValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double height = (dynamic) heightValue;

        // Clamps stiffness from below; base 0.2 with limit 0.3 becomes 0.3.
        if (baseValue < limitValue)
            baseValue = limitValue;

        var x = spacing * height;
        var g = x - height * baseValue;
        // Equals 1 - baseValue/spacing; spacing 2, height 5, base 0.5 give x 10, g 7.5, result
        // 0.75. A zero spacing or height makes x zero, giving NaN or an infinity.
        result = Math.Round(g / x, 4);
        return true;
    }
}
