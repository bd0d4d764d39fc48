/*
 * Builds the drawing entities for the reinforcement layout of a rectangular column section from
 * values read off the evaluation host. TryEvaluate reads the section size, cover, bar choices, bar
 * counts and optional spacing, works out bar centre positions, and then uses the output record's
 * flag to choose a layout: one Pattern series, runs of Line series, or single Point series placed
 * by AddBars. A missing core input makes the evaluation fail with a null result, while a missing
 * IsClosed or spacing value gives success with an empty list. AddBars only appends to the list it
 * is given, so every entity collects in one list that is returned as an array.
 */
#pragma warning disable 1591, 436

#region Using directives

using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

[Serializable]
internal sealed class RectangularColumnPattern : ValueSourceBase
{
    /// <summary>
    /// Forwards parent and key to the base along with a fixed false flag and a fixed string;
    /// nothing else is set here.
    /// </summary>
    internal RectangularColumnPattern(CalcerNode parent, CalcerKey key) : base(parent, key, false, "https://docs.example/column-pattern")
    {

    }

    /// <summary>
    /// Returns false with null when a required input is missing: cover, operator, main, tie and
    /// secondary bars, both counts, width, depth or label. Returns true with an empty list when
    /// IsClosed is missing, or, with spacing on, when Margin, Tolerance or a bar diameter is
    /// missing. Inputs are read in order, so an earlier empty-list return wins over a later missing
    /// value such as the label.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        // When the host is a ValuePair, its first member is the data source used to resolve bar
        // properties; otherwise an EmptyDataSource with no members is used.
        if ((object)host is ValuePair pair)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        CalcerRecord record = null;
        // The output record is optional; without it the final else branch emits a single pattern
        // series and the flag is never used.
        if (host.TryGetValue2(CalcerKeys.OutputKey, out dynamic output))
        {
            record = output;
        }

        bool sideBars = true;
        // sideBars defaults to true. It decides whether intermediate bars along the depth go on
        // the two vertical sides or in extra horizontal rows.
        if (host.TryGetValue2(ColumnDesign.IsReversed, out dynamic sides))
        {
            sideBars = sides;
        }

        if (!host.TryGetValue2(ColumnDesign.Diameter, out dynamic coverValue))
        {
            result = null;
            return false;
        }
        // Conversions from dynamic happen at run time, so a stored value that cannot convert
        // throws here rather than returning false.
        double cover = coverValue;

        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic operatorValue))
        {
            result = null;
            return false;
        }
        OperatorKind operatorKind = operatorValue;

        if (!host.TryGetValue2(ColumnDesign.Roughness, out dynamic mainBarValue))
        {
            result = null;
            return false;
        }
        Rebar mainBar = mainBarValue;

        if (!host.TryGetValue2(ColumnDesign.Width, out dynamic tieBarValue))
        {
            result = null;
            return false;
        }
        Rebar tieBar = tieBarValue;

        // Yield stress and elastic modulus are resolved by pairing the data source with each bar's
        // dimension; they are passed into every series that bar produces.
        Dimension mainDimension = mainBar.GetValue(Rebar.Operator);
        var mainPair = new ValuePair(source, mainDimension);
        double mainSpanS = mainPair.GetValue(Dimension.YieldStress);
        double mainSpanX = mainPair.GetValue(ConvertedValue.ElasticModulus);

        Dimension tieDimension = tieBar.GetValue(Rebar.Operator);
        var tiePair = new ValuePair(source, tieDimension);
        double tieSpanS = tiePair.GetValue(Dimension.YieldStress);
        double tieSpanX = tiePair.GetValue(ConvertedValue.ElasticModulus);

        if (!host.TryGetValue2(ColumnDesign.Height, out dynamic secondaryValue))
        {
            result = null;
            return false;
        }
        Rebar secondaryBar = secondaryValue;

        if (!host.TryGetValue2(ColumnDesign.Slope, out dynamic countXValue))
        {
            result = null;
            return false;
        }
        double countX = countXValue;

        if (!host.TryGetValue2(ColumnDesign.Pressure, out dynamic countYValue))
        {
            result = null;
            return false;
        }
        double countY = countYValue;

        if (!host.TryGetValue2(AngleKeys.FirstValue, out dynamic widthValue))
        {
            result = null;
            return false;
        }
        double width = widthValue;

        if (!host.TryGetValue2(AngleKeys.SecondValue, out dynamic depthValue))
        {
            result = null;
            return false;
        }
        double depth = depthValue;

        // Unlike the inputs above, a missing IsClosed value ends in success with an empty list,
        // not failure.
        if (!host.TryGetValue2(ColumnDesign.IsClosed, out dynamic spacingFlag))
        {
            result = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        bool useSpacing = spacingFlag;

        // Spacings stay 0 when spacing is off, and they are still passed in the series payloads.
        double spacingY = 0d;
        double spacingX = 0d;
        if (useSpacing)
        {
            if (!host.TryGetValue2(ColumnDesign.Margin, out dynamic spacingYValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            spacingY = spacingYValue;

            if (!host.TryGetValue2(ColumnDesign.Tolerance, out dynamic spacingXValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            spacingX = spacingXValue;
        }

        if (!host.TryGetValue2(NamedItem3.ConcreteType, out dynamic labelValue))
        {
            result = null;
            return false;
        }
        string label = labelValue;

        var entities = new List<BDSRRIS>();

        var origin = new devDept.Geometry.Point2D(0, 0);
        // halfX and halfY are the section's half-extents less the cover; only the pattern series
        // use them.
        var halfX = new devDept.Geometry.Point2D(width / 2 - cover, 0);
        var halfY = new devDept.Geometry.Point2D(0, depth / 2 - cover);

        // Distance from the section edge to a main bar centre. Example: cover 40, secondary
        // diameter 10 and main diameter 20 give 40 + 10 + 10 = 60, so for width 400 the left bar
        // centres sit at x = -140.
        var offset = cover + secondaryBar.GetDiameter() + mainBar.GetDiameter() / 2;

        if (useSpacing)
        {
            // The same keys as mainBar and secondaryBar are read again, and their diameters are
            // resolved through the data source rather than through GetDiameter.
            if (!host.TryGetValue2(ColumnDesign.Roughness, out dynamic firstBarValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            Rebar firstBar = firstBarValue;

            if (!host.TryGetValue2(ColumnDesign.Height, out dynamic secondBarValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            Rebar secondBar = secondBarValue;

            if (!new ValuePair(source, firstBar).TryGetValue2(Rebar.DiameterKey, out dynamic firstDiameterValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            double firstDiameter = firstDiameterValue;

            if (!new ValuePair(source, secondBar).TryGetValue2(Rebar.DiameterKey, out dynamic secondDiameterValue))
            {
                result = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            double secondDiameter = secondDiameterValue;

            // With spacing on, both counts read from the host are replaced. Example: depth 500,
            // cover 40, second diameter 10 and first diameter 20 leave 500 - 120 = 380; 0.99 × 380
            // / 150 = 2.508, ceiling 3, so countY is 4. The 0.99 factor stops a quotient up to
            // about 1% over a whole number from adding a bar: 380 / 190 gives 1.98, ceiling 2,
            // countY 3.
            countY = 1 + Math.Ceiling(0.99 * (depth - 2 * (cover + secondDiameter + firstDiameter / 2)) / spacingY);
            countX = 1 + Math.Ceiling(0.99 * (width - 2 * (cover + secondDiameter + firstDiameter / 2)) / spacingX);
        }

        var flag = NodeFlag.Auto;
        if (record != null)
        {
            flag = record.Flag;
        }
        // Without side bars and with more than two rows, Outline and Auto are switched to Lines so
        // interior rows can be drawn as separate runs; Bars is left as it is.
        if (!sideBars && countY > 2)
        {
            if (flag == NodeFlag.Outline || flag == NodeFlag.Auto)
            {
                flag = NodeFlag.Lines;
            }
        }

        // A flag value matched by no case adds nothing, and the method still returns true with an
        // empty array.
        if (record != null)
        {
            switch (flag)
            {
                case NodeFlag.Outline:
                    // Outline passes -1 and null in the slots where Auto passes cover and
                    // operatorKind.
                    entities.Add(new ChartSeries(new SeriesSource(EntityKind.Pattern), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { origin, halfX, halfY, countX, countY, tieBar, mainBar, secondaryBar, -1d, null, useSpacing, spacingY, spacingX }));
                    break;
                case NodeFlag.Lines:
                    var bottomLeft = new devDept.Geometry.Point2D(-width / 2 + offset, -depth / 2 + offset);
                    var bottomRight = new devDept.Geometry.Point2D(width / 2 - offset, -depth / 2 + offset);
                    var topLeft = new devDept.Geometry.Point2D(-width / 2 + offset, depth / 2 - offset);
                    var topRight = new devDept.Geometry.Point2D(width / 2 - offset, depth / 2 - offset);
                    // When main and tie diameters are equal, the top and bottom runs carry their
                    // corner bars and get true as the fourth payload item. Otherwise the corners
                    // are placed as single tie-bar points and the runs get false, as the Bars case
                    // does when it leaves out run ends after placing corners.
                    if (mainBar.GetDiameter() == tieBar.GetDiameter())
                    {
                        entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { bottomLeft, bottomRight, countX, true, mainBar, useSpacing, spacingX }));
                        entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { topLeft, topRight, countX, true, mainBar, useSpacing, spacingX }));
                    }
                    else
                    {
                        AddBars(entities, bottomLeft, bottomLeft, 1, true, tieBar, tieSpanS, tieSpanX);
                        AddBars(entities, bottomRight, bottomRight, 1, true, tieBar, tieSpanS, tieSpanX);
                        AddBars(entities, topLeft, topLeft, 1, true, tieBar, tieSpanS, tieSpanX);
                        AddBars(entities, topRight, topRight, 1, true, tieBar, tieSpanS, tieSpanX);

                        entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { bottomLeft, bottomRight, countX, false, mainBar, useSpacing, spacingX }));
                        entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { topLeft, topRight, countX, false, mainBar, useSpacing, spacingX }));
                    }
                    // Side runs go from a bottom corner to the corner above it, so their ends fall
                    // on corner positions already covered; they get false and use countY and
                    // spacingY.
                    if (countY > 2)
                    {
                        if (sideBars)
                        {
                            entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { bottomLeft, topLeft, countY, false, mainBar, useSpacing, spacingY }));
                            entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { bottomRight, topRight, countY, false, mainBar, useSpacing, spacingY }));
                        }
                        else
                        {
                            // Rows are spaced evenly between the bottom and top bar centres. The
                            // loop covers the rows above the bottom and below the top; those two
                            // rows come from the bottom and top runs.
                            var rowPitch = (depth - 2 * offset) / (countY - 1);
                            // Example: depth 500, offset 60 and countY 4 give a pitch of 380 / 3 ≈
                            // 126.7, so rows 1 and 2 sit at y ≈ -63.3 and 63.3.
                            for (double row = 1; row < countY - 1; row++)
                            {
                                var rowStart = new devDept.Geometry.Point2D(-width / 2 + offset, -depth / 2 + offset + row * rowPitch);
                                var rowEnd = new devDept.Geometry.Point2D(width / 2 - offset, -depth / 2 + offset + row * rowPitch);
                                // Interior rows get true because, without side runs, nothing else
                                // draws the bars at their ends.
                                entities.Add(new ChartSeries(new SeriesSource(EntityKind.Line), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { rowStart, rowEnd, countX, true, mainBar, useSpacing, spacingX }));
                            }
                        }
                    }
                    break;
                case NodeFlag.Bars:
                    var cornerBottomLeft = new devDept.Geometry.Point2D(-width / 2 + offset, -depth / 2 + offset);
                    var cornerBottomRight = new devDept.Geometry.Point2D(width / 2 - offset, -depth / 2 + offset);
                    var cornerTopLeft = new devDept.Geometry.Point2D(-width / 2 + offset, depth / 2 - offset);
                    var cornerTopRight = new devDept.Geometry.Point2D(width / 2 - offset, depth / 2 - offset);

                    // Corners use the tie bar and its properties; with count 1 and includeEnds
                    // true, AddBars emits exactly one point at the start.
                    AddBars(entities, cornerBottomLeft, cornerBottomLeft, 1, true, tieBar, tieSpanS, tieSpanX);
                    AddBars(entities, cornerBottomRight, cornerBottomRight, 1, true, tieBar, tieSpanS, tieSpanX);
                    AddBars(entities, cornerTopLeft, cornerTopLeft, 1, true, tieBar, tieSpanS, tieSpanX);
                    AddBars(entities, cornerTopRight, cornerTopRight, 1, true, tieBar, tieSpanS, tieSpanX);

                    // These runs leave out their end positions because those are the corner points
                    // just added, so a countX of 2 adds no main bars here.
                    AddBars(entities, cornerBottomLeft, cornerBottomRight, countX, false, mainBar, mainSpanS, mainSpanX);
                    AddBars(entities, cornerTopLeft, cornerTopRight, countX, false, mainBar, mainSpanS, mainSpanX);
                    if (countY > 2)
                    {
                        if (sideBars)
                        {
                            AddBars(entities, cornerBottomLeft, cornerTopLeft, countY, false, mainBar, mainSpanS, mainSpanX);
                            AddBars(entities, cornerBottomRight, cornerTopRight, countY, false, mainBar, mainSpanS, mainSpanX);
                        }
                        else
                        {
                            var rowPitch = (depth - 2 * offset) / (countY - 1);
                            for (double row = 1; row < countY - 1; row++)
                            {
                                var rowStart = new devDept.Geometry.Point2D(-width / 2 + offset, -depth / 2 + offset + row * rowPitch);
                                var rowEnd = new devDept.Geometry.Point2D(width / 2 - offset, -depth / 2 + offset + row * rowPitch);
                                // Interior rows include their ends, since without side bars
                                // nothing else places bars at the row edges.
                                AddBars(entities, rowStart, rowEnd, countX, true, mainBar, mainSpanS, mainSpanX);
                            }
                        }
                    }

                    break;
                case NodeFlag.Auto:
                    // Auto is the only case that passes the real cover and operatorKind into the
                    // pattern payload.
                    entities.Add(new ChartSeries(new SeriesSource(EntityKind.Pattern), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { origin, halfX, halfY, countX, countY, tieBar, mainBar, secondaryBar, cover, operatorKind, useSpacing, spacingY, spacingX }));
                    break;
            }
        }
        else
        {
            // Without an output record, spacing is reported as off with zero spacings, even when
            // useSpacing was true and the counts were recomputed from it.
            entities.Add(new ChartSeries(new SeriesSource(EntityKind.Pattern), mainBar, null, 5, mainSpanS, mainSpanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { origin, halfX, halfY, countX, countY, tieBar, mainBar, secondaryBar, -1d, null, false, 0, 0 }));
        }
        result = entities.ToArray();
        return true;
    }

    /// <summary>
    /// Appends one Point series per bar, spaced evenly on the segment from start to end at fraction
    /// index / (count - 1). The int index runs while it is below count, so a fractional count
    /// rounds up. Example: count 4 without ends gives fractions 1/3 and 2/3; count 1 gives one
    /// point at start with ends and nothing without; count 2 without ends gives nothing.
    /// </summary>
    private void AddBars(List<BDSRRIS> entities, devDept.Geometry.Point2D start, devDept.Geometry.Point2D end, double count, bool includeEnds, Rebar bar, double spanS, double spanX)
    {
        var segment = new devDept.Geometry.Segment2D(start, end);
        for (int index = 0; index < count; index++)
        {
            if (index == 0 && !includeEnds) continue;
            if (index == count - 1 && !includeEnds) continue;
            // The count > 1 test keeps a single bar from dividing by zero. Because count is a
            // double, the division is done in floating point and the fraction is not truncated.
            var position = count > 1 ? index / (count - 1) : 0;
            var point = segment.PointAt(position);
            entities.Add(new ChartSeries(new SeriesSource(EntityKind.Point), bar, null, 5, spanS, spanX, new EdgeSpan(RangeKind.Fixed, 10, 90), new EdgeSpan(RangeKind.Fixed, 10, 90), new object[] { point }));
        }
    }
}
