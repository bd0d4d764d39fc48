/*
 * Builds a drawable line series for a rebar field. It reads the start and end points, length,
 * offset, visibility and reversal flag from the host, then lays out a horizontal segment centred
 * on the origin. It pairs that segment with yield stress and elastic modulus values and returns it
 * as a ChartSeries. If the reversal flag, or the scale for a reversed line, cannot be read, it
 * returns an empty list and reports true.
 */
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class RebarLineCalcer : FieldCalcer
{
    internal RebarLineCalcer(CalcerOwner owner, CalcerKey field)
        : base(owner, field, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;

        // When the host is a ValuePair, its first element becomes the parent for the material
        // lookups below; otherwise parent stays null.
        ICalcerHost parent = null;
        if (host is ValuePair pair)
        {
            parent = pair.First();
            pair.Second();
        }

        if (!host.TryGetValue2(PointCalcField.StartPoint, out dynamic startValue))
        {
            success = false;
        }
        Rebar startPoint = startValue;

        if (!host.TryGetValue2(PointCalcField.EndPoint, out dynamic endValue))
        {
            success = false;
        }
        Rebar endPoint = endValue;

        if (!host.TryGetValue2(PointCalcField.Length, out dynamic lengthValue))
        {
            success = false;
        }
        // A missing length falls back to 0.0, which collapses the segment to a single point at the
        // origin.
        double length = lengthValue ?? 0.0;

        if (!host.TryGetValue2(PointCalcField.Offset, out dynamic offsetValue))
        {
            success = false;
        }
        double offset = offsetValue;

        if (!host.TryGetValue2(PointCalcField.IsVisible, out dynamic visibleValue))
        {
            success = false;
        }
        bool isVisible = visibleValue;

        if (!host.TryGetValue2(PointCalcField.IsReversed, out dynamic reversedValue))
        {
            result = new List<IEnumerable<(string name, object[] args)>>();
            return true;
        }
        bool isReversed = reversedValue;

        // The scale is read only for reversed lines; otherwise it stays 0 in the series arguments.
        double scale = 0;
        if (isReversed)
        {
            if (!host.TryGetValue2(PointCalcField.Scale, out dynamic scaleValue))
            {
                result = new List<IEnumerable<(string name, object[] args)>>();
                return true;
            }
            scale = scaleValue;
        }

        // Construct geom
        var coord1 = new Point2D(-length / 2, 0);
        // The endpoints sit symmetrically about the origin, so a length of 4 gives (-2, 0) and (2,
        // 0).
        var coord2 = new Point2D(length / 2, 0);

        Dimension dimension = startPoint.GetValue(Rebar.Label2);
        // The dimension from the start point is paired with the parent to read yield stress and
        // elastic modulus.
        var dimensionPair = new ValuePair(parent, dimension);
        double x = dimensionPair.GetValue(Dimension.YieldStress);
        double y = dimensionPair.GetValue(ConvertedValue.ElasticModulus);

        var series = new ChartSeries(
            new SeriesSource(EntityKind.Line),
            startPoint,
            null,
            5,
            x,
            y,
            new EdgeSpan(RangeKind.Fixed, 10, 90),
            new EdgeSpan(RangeKind.Fixed, 10, 90),
            new object[] { coord1, coord2, offset, isVisible, startPoint, isReversed, scale });

        result = new BDSRRIS[] { series };

        // The series is returned even when one of the earlier reads failed, in which case success
        // is false.
        return success;
    }
}
