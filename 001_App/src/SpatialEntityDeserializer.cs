/*
 * Builds section chart data for a beam from values held by the evaluation host. TryEvaluate reads
 * a length, an operator kind, two rebar values, a height and a width from the host, and fails with
 * a null result as soon as any of them is missing. An output record is optional and only chooses
 * the layout of the data array. Material figures come from the rebar's dimension, read through a
 * pair with the host's first source. On success the result is an array holding at most one series.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SpatialEntityDeserializer : ValueSourceBase
{
    internal SpatialEntityDeserializer(EvaluatorContext context, ValueKey key)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        // When the host is a pair, its first element is the source for the material lookups below;
        // otherwise an empty data source is used.
        ValuePair pair = (object)host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        object lengthValue;
        // Each required value follows the same pattern: a missing key ends evaluation with a null
        // result and false, so none of the later reads run.
        if (!host.TryGetValue2(BeamDesign.Length, out lengthValue))
        {
            result = null;
            return false;
        }
        double length = (dynamic)lengthValue;

        object operatorValue;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out operatorValue))
        {
            result = null;
            return false;
        }
        OperatorKind operatorKind = (dynamic)operatorValue;

        object diameterValue;
        if (!host.TryGetValue2(BeamDesign.Diameter, out diameterValue))
        {
            result = null;
            return false;
        }
        Rebar rebar = (dynamic)diameterValue;

        object innerDiameterValue;
        if (!host.TryGetValue2(BeamDesign.InnerDiameter, out innerDiameterValue))
        {
            result = null;
            return false;
        }
        Rebar innerRebar = (dynamic)innerDiameterValue;

        Dimension dimension = (dynamic)rebar.GetValue(Rebar.Label2);
        // Yield stress and the secondary property are read from the rebar's dimension paired with
        // the source, not from the host directly.
        ValuePair measured = new ValuePair(source, dimension);
        double primary = (dynamic)measured.Get(Dimension.YieldStress);
        double secondary = (dynamic)measured.Get(ConvertedValue.SecondaryProperty);

        object thicknessValue;
        if (!host.TryGetValue2(BeamDesign.Height, out thicknessValue))
        {
            result = null;
            return false;
        }
        double thickness = (dynamic)thicknessValue;

        object widthValue;
        if (!host.TryGetValue2(ColumnDesignLegacyJob.WidthKey, out widthValue))
        {
            result = null;
            return false;
        }
        double width = (dynamic)widthValue;

        CalcerRecord record = null;
        object recordValue;
        // The output record is optional; without it the six-element data layout ending in -1 is
        // used.
        if (host.TryGetValue2(CalcerKeys.OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        List<BDSRRIS> series = new List<BDSRRIS>();
        Point2D start = new Point2D(0d, 0d);
        // The end point lies on the x axis at half the width minus the length, so a width of 400
        // and a length of 50 give x = 150.
        Point2D end = new Point2D(width / 2d - length, 0d);

        object[] data;
        if (record == null)
        {
            data = new object[] { start, end, thickness, rebar, innerRebar, -1d };
        }
        else
        {
            // Standard, Simple and Extended flags share the six-element layout ending in -1, while
            // Custom ends with the length and the operator kind instead.
            switch (record.Flag)
            {
                case NodeFlag.Standard:
                case NodeFlag.Simple:
                case NodeFlag.Extended:
                    data = new object[] { start, end, thickness, rebar, innerRebar, -1d };
                    break;
                case NodeFlag.Custom:
                    data = new object[] { start, end, thickness, rebar, innerRebar, length, operatorKind };
                    break;
                default:
                    // Any other flag leaves data null, so no series is added.
                    data = null;
                    break;
            }
        }

        if (data != null)
        {
            series.Add(new ChartSeries(
                new EntityDescriptor(EntityKind.Section),
                rebar,
                null,
                5d,
                primary,
                secondary,
                new EdgeSpan(RangeKind.Degrees, 10d, 90d),
                new EdgeSpan(RangeKind.Degrees, 10d, 90d),
                data));
        }

        // Evaluation still succeeds when no series was added, and the result is then an empty
        // array.
        result = series.ToArray();
        return true;
    }
}
