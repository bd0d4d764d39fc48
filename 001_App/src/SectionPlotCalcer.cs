/*
 * Builds one section chart series from values read off a calculation host: three rebars, width,
 * height, cover, maturity and an optional offset. When the host is a ValuePair, its first part
 * becomes the parent host used later to resolve extent and factor.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SectionPlotCalcer : ValueSourceBase
{
    internal SectionPlotCalcer(CalcerContext context, ParameterKey key) : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // Any missing rebar or dimension read clears this flag, but evaluation goes on and the
        // flag becomes the return value.
        bool complete = true;
        ICalcerHost parentHost = null;
        var pair = host as ValuePair;
        if (pair != null)
        {
            parentHost = pair.First();
            pair.Second();
        }

        if (!host.TryGetValue2(RiskScenario.FirstRebar, out dynamic firstRebarValue))
        {
            complete = false;
        }
        Rebar firstRebar = firstRebarValue;

        if (!host.TryGetValue2(RiskScenario.SecondRebar, out dynamic secondRebarValue))
        {
            complete = false;
        }
        Rebar secondRebar = secondRebarValue;

        if (!host.TryGetValue2(RiskScenario.ThirdRebar, out dynamic thirdRebarValue))
        {
            complete = false;
        }
        Rebar thirdRebar = thirdRebarValue;

        if (!host.TryGetValue2(RiskScenario.Width, out dynamic widthValue))
        {
            complete = false;
        }
        double width = widthValue;

        if (!host.TryGetValue2(RiskScenario.Volatility, out dynamic heightValue))
        {
            complete = false;
        }
        double height = heightValue;

        if (!host.TryGetValue2(RiskScenario.Cover, out dynamic coverValue))
        {
            complete = false;
        }
        double cover = coverValue;

        if (!host.TryGetValue2(RiskScenario.Maturity, out dynamic maturityValue))
        {
            complete = false;
        }
        double maturity = maturityValue;

        // A missing offset flag ends evaluation at once with an empty list and true.
        if (!host.TryGetValue2(RiskScenario.HasOffset, out dynamic hasOffsetValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool hasOffset = hasOffsetValue;

        // Offsets stay zero unless hasOffset is true, and only then are OffsetX and OffsetY read.
        double offsetX = 0d;
        double offsetY = 0d;
        if (hasOffset)
        {
            if (!host.TryGetValue2(RiskScenario.OffsetX, out dynamic offsetXValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            offsetX = offsetXValue;

            if (!host.TryGetValue2(RiskScenario.OffsetY, out dynamic offsetYValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            offsetY = offsetYValue;
        }

        // The points are half extents from the origin: width 300 and height 500 give (150, 0) and
        // (0, 250).
        var origin = new Point2D(0d, 0d);
        var halfWidthPoint = new Point2D(width / 2d, 0d);
        var halfHeightPoint = new Point2D(0d, height / 2d);

        Dimension dimension = secondRebar.GetCalcerValue(Rebar.Label2);
        // The parent host is null when the host was not a ValuePair.
        var combined = new ValuePair(parentHost, dimension);
        double extent = combined.Resolve(Dimension.YieldStress);
        double factor = combined.Resolve(ConvertedValue.ElasticModulus);

        // Both EdgeSpans cover 10 to 90 percent; the trailing array holds geometry, cover,
        // maturity, the rebars and offset settings in a fixed order.
        var series = new ChartSeries(
            new EntityDescriptor(EntityKind.Section),
            secondRebar,
            null,
            5d,
            extent,
            factor,
            new EdgeSpan(RangeKind.Percent, 10d, 90d),
            new EdgeSpan(RangeKind.Percent, 10d, 90d),
            new object[] { origin, halfWidthPoint, halfHeightPoint, cover, maturity, firstRebar, secondRebar, thirdRebar, -1, null, hasOffset, offsetX, offsetY });

        // One series is returned even when values were missing, so callers must check the flag.
        result = new BDSRRIS[] { series };
        return complete;
    }
}
