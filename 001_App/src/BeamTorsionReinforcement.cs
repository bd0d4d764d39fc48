/*
 * Computes a four-place ratio for a shape element from values read off the calculation host. The
 * shape and a property looked up through a source pair must resolve first, otherwise the result is
 * 0. Spacing, the value read below, a limit and height are then read in order, and any missing one
 * yields an empty list instead of a number.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class BeamTorsionReinforcement : CalcFormulaBase
{
    private ShapeElement shapeElement;

    internal BeamTorsionReinforcement(CalcerRegistry registry, CalcElementKey key, ShapeElement element)
        : base(registry, key, false, StringDecoder.GetString(994725065))
    {
        shapeElement = element;
    }

    /// <summary>
    /// Every path returns true, so callers can only tell a missing input by the type of result: 0d,
    /// an empty list or a rounded double.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        // A ValuePair host supplies its first element as the lookup source, and any other host
        // gets an empty source.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        dynamic shapeValue;
        if (!host.TryGetValue2(CalcElementBase.Shape, out shapeValue))
        {
            result = 0d;
            return true;
        }
        ConvertedValue shape = shapeValue;

        dynamic lookupValue;
        if (!new ValuePair(source, shape).TryGetValue(OperatorKind.PrimaryProperty, out lookupValue))
        {
            result = 0d;
            return true;
        }
        double lookup = lookupValue;

        dynamic spacingValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out spacingValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double d = spacingValue;

        dynamic baseValue;
        // Read in the slot where its twins (MarginRatioCalcer, NetAreaRatioCalc) read FinalStiffness.
        if (!host.TryGetValue2(ShapeElement.FinalStiffness, out baseValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double h = baseValue;

        dynamic limitValue;
        if (!host.TryGetValue2(ShapeElement.LimitValue, out limitValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double limit = limitValue;

        dynamic heightValue;
        if (!host.TryGetValue2(ShapeElement.Height, out heightValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double b = heightValue;

        // The value read below acts as a lower bound here, so h below the limit is raised to it
        // before the inertia step.
        if (h < limit)
        {
            h = limit;
        }

        // The b and d factors cancel in the ratio, leaving 1 − (h/d)³: with d = 10 and h = 5, this
        // gives 1 − 0.125 = 0.875.
        double fullInertia = b * d * d * d / 12d;
        double reducedInertia = fullInertia - b * h * h * h / 12d;
        result = Math.Round(reducedInertia / fullInertia, 4);
        return true;
    }
}
