/*
 * Multiplies a diameter read from the host by a factor taken from the element's primary property,
 * and yields zero whenever any of those values is missing.
 */
using System;
using System.Linq;

[Serializable]
internal sealed class MultiplyExpression : ExpressionNode
{
    Contour contour;
    internal MultiplyExpression(CalcerOwner owner, PropertyKey key, Contour shape) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        contour = shape;
    }
    internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result)
    {
        CalcerInterop.ICalcerHost inner;
        // When the host is a ValuePair, its first member becomes the source for the property
        // lookup; otherwise an empty source stands in.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            inner = pair.First();
        }
        else
        {
            inner = new EmptyDataSource(Array.Empty<CalcerInterop.ICalcerHost>());
        }
        bool success = true;
        ConvertedValue converted;
        double factor, diameter;
        object element;
        if (!host.TryGetValue2(CalcerKeys.Element, out element))
        {
            // A missing value gives a result of zero and still reports true.
            result = 0d;
            return true;
        }
        // These dynamic casts convert at run time, so an incompatible value throws instead of
        // returning false.
        converted = (dynamic)element;
        if (!new ValuePair(inner, converted).TryGetValue(OperatorKind.PrimaryProperty, out var property))
        {
            result = 0d;
            return true;
        }
        factor = (dynamic)property;
        if (!host.TryGetValue2(Contour.Diameter, out var diameterValue))
        {
            result = 0d;
            return true;
        }
        diameter = (dynamic)diameterValue;
        // For example, a diameter of 2.5 and a factor of 4 give 10.
        result = diameter * factor;
        // Nothing changes success after its assignment, so this returns true.
        return success;
    }
}
