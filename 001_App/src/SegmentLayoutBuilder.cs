/*
 * Builds the cross-section drawing for a row of I-shaped profiles as a list of thick line
 * segments, and adds stacked blocks around the row. TryEvaluate reads the section state, operator
 * kind, depth, count, spacing, gap and a split flag from the host. It then looks up flange width,
 * web thickness and flange thickness in StepTables for the section kind and emits web and flange
 * segments for each profile, centred on x = 0. AddSectionLegend then appends rectangles laid end
 * to end along a ray from the origin, once for each direction passed to it.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SegmentLayoutBuilder : SectionBuilderBase
{
    /// <summary>
    /// Supplies the element groups and tuple arrays that TryEvaluate hands to AddSectionLegend for
    /// each block.
    /// </summary>
    protected readonly BindingSiteCache Parameters;

    /// <summary>
    /// The base receives the owner, the key, a false flag and a name taken from StringDecoder; only
    /// the cache is kept here.
    /// </summary>
    internal SegmentLayoutBuilder(CalcerContext owner, CalcerKey key, BindingSiteCache parameters)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.Parameters = parameters;
    }

    /// <summary>
    /// Fills result with an array of IBeamSpec and returns false if any host lookup failed; the
    /// array is built either way.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ICalcerHost owner = null;
        // When host is a ValuePair, its First becomes the host for the block lookups; otherwise
        // owner stays null and is passed on as null.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            owner = pair.First();
            pair.Second();
        }
        List<IBeamSpec> segments = new List<IBeamSpec>();

        // A failed lookup only clears success, and evaluation continues with whatever the out
        // value holds.
        if (!host.TryGetValue2(BindingSiteCache.baseCalcerKey, out dynamic stateValue))
        { success = false; }
        SectionState state = stateValue;

        if (!host.TryGetValue2(NamedItem3.OperatorKey, out dynamic kindValue))
        { success = false; }
        OperatorKind kind = kindValue;

        if (!host.TryGetValue2(BindingSiteCache.depthKey, out dynamic heightValue))
        { success = false; }
        double height = heightValue;

        // BindingSiteCache's keys: the profile count is its plain-number key, the centre spacing the one it
        // keeps as table flange width plus the gap (so flanges never overlap), the gap itself, and the one flag.
        if (!host.TryGetValue2(BindingSiteCache.topWidthKey, out dynamic countValue))
        { success = false; }
        double count = countValue;

        if (!host.TryGetValue2(BindingSiteCache.flangeThicknessKey, out dynamic spacingValue))
        { success = false; }
        double spacing = spacingValue;

        if (!host.TryGetValue2(BindingSiteCache.stemThicknessKey, out dynamic lengthValue))
        { success = false; }
        double length = lengthValue;

        if (!host.TryGetValue2(BindingSiteCache.tensionModifierKey, out dynamic splitValue))
        { success = false; }
        bool split = splitValue;

        // Compact sections are never split, so splitOffset stays 0 for them.
        if (state.Kind == SectionKind.Compact)
        { split = false; }

        double halfHeight = heightValue / 2.0d;

        double splitOffset = 0;
        // Splitting pushes both flanges a quarter of the depth further out; for depth 400 the
        // offset is 100.
        if (split)
        { splitOffset = heightValue / 4.0d; }

        double flangeWidth = 0;
        double webThickness = 0;
        double flangeThickness = 0;

        // For any kind other than these three, the flange and web sizes stay 0.
        if (state.Kind == SectionKind.Standard)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeWidth, height);
            webThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.WebThickness, height);
            flangeThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeThickness, height);
        }
        else if (state.Kind == SectionKind.Alternate)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Alternate, ComponentIndex.FlangeWidth, height);
            webThickness = StepTables.LookupValue(SectionKind.Alternate, ComponentIndex.WebThickness, height);
            flangeThickness = StepTables.LookupValue(SectionKind.Alternate, ComponentIndex.FlangeThickness, height);
        }
        else if (state.Kind == SectionKind.Compact)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Compact, ComponentIndex.FlangeWidth, height);
            webThickness = StepTables.LookupValue(SectionKind.Compact, ComponentIndex.WebThickness, height);
            flangeThickness = StepTables.LookupValue(SectionKind.Compact, ComponentIndex.FlangeThickness, height);
        }

        // Profiles are centred about x = 0; for count 3 and spacing 500, the positions are -500, 0
        // and 500.
        for (int idx = 0; idx < count; idx++)
        {
            double position = -(count - 1) * spacing / 2.0d + idx * spacingValue;

            // With depth 400, flange 20 and split, this gives a lower web piece from -290 to -200,
            // an upper one from 200 to 290, and a middle piece from -200 to 200 built with the
            // extra null and true arguments.
            if (split)
            {
                segments.Add(new SegmentDimension(new Point3D(position, -splitOffset - height / 2.0d + flangeThickness / 2.0d), new Point3D(position, -halfHeight), webThickness, kind));

                segments.Add(new SegmentDimension(new Point3D(position, halfHeight), new Point3D(position, splitOffset + height / 2.0d - flangeThickness / 2.0d), webThickness, kind));

                segments.Add(new SegmentDimension(new Point3D(position, -halfHeight), new Point3D(position, halfHeight), webThickness, kind, null, true));
            }
            else
            {
                // The web runs between the flange centrelines; for depth 400 and flange 20, that
                // is -190 to 190.
                segments.Add(new SegmentDimension(new Point3D(position, -height / 2.0d + flangeThickness / 2.0d), new Point3D(position, height / 2.0d - flangeThickness / 2.0d), webThickness, kind));
            }

            // Both flanges lie at plus and minus (splitOffset + depth/2 - flange/2), span
            // flangeWidth about the profile position and are drawn flangeThickness thick.
            segments.Add(new SegmentDimension(new Point3D(position - flangeWidth / 2.0d, splitOffset + height / 2.0d - flangeThickness / 2.0d), new Point3D(position + flangeWidth / 2.0d, splitOffset + height / 2.0d - flangeThickness / 2.0d), flangeThickness, kind));

            segments.Add(new SegmentDimension(new Point3D(position - flangeWidth / 2.0d, -splitOffset - height / 2.0d + flangeThickness / 2.0d), new Point3D(position + flangeWidth / 2.0d, -splitOffset - height / 2.0d + flangeThickness / 2.0d), flangeThickness, kind));
        }

        // These are looked up again with state.Kind passed directly rather than through the
        // branches above.
        double webWidth = StepTables.LookupValue(state.Kind, ComponentIndex.WebThickness, height);
        double flangeSpan = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeWidth, height);

        // The distance from the centre to the outer face of the outermost web or flange; for web
        // 10, flange 200, count 3 and spacing 500, that is 505 and 600.
        double webOffset = webWidth / 2.0d + (count - 1) * spacing / 2.0d;
        double flangeOffset = flangeSpan / 2.0d + (count - 1) * spacing / 2.0d;

        // Top and bottom blocks start at the outer flange edge and run up (pi/2) and down (-pi/2);
        // the web and flange blocks are drawn on both sides, at angles 0 and pi.
        AddSectionLegend(owner, segments, Parameters.topBars, Parameters.elasticCurve, splitOffset + heightValue / 2.0d, 1.5707963267948966, kindValue);
        AddSectionLegend(owner, segments, Parameters.bottomBars, Parameters.tensionCurve, splitOffset + heightValue / 2.0d, -1.5707963267948966, kindValue);
        AddSectionLegend(owner, segments, Parameters.haunchBars, Parameters.compressionCurve, webOffset, 0d, kindValue);
        AddSectionLegend(owner, segments, Parameters.haunchBars, Parameters.compressionCurve, webOffset, Math.PI, kindValue);
        AddSectionLegend(owner, segments, Parameters.compressionBars, Parameters.crackCurve, flangeOffset, 0d, kindValue);
        AddSectionLegend(owner, segments, Parameters.compressionBars, Parameters.crackCurve, flangeOffset, Math.PI, kindValue);

        result = segments.ToArray();

        return success;
    }

    /// <summary>
    /// Collects one (size, extent) pair per group element, read through a ValuePair, then adds the
    /// extra tuples. Each pair becomes a rectangle built at the origin and moved out along x before
    /// being rotated by angle about Z, so the rectangles stack outward from mainAxisLength.
    /// </summary>
    private void AddSectionLegend(ICalcerHost host, List<IBeamSpec> legend, ElementGroup sectionParameters, (double Item1, double Item2)[] additionalDimensions, double mainAxisLength, double angle, OperatorKind sectionDesign)
    {
        double width = 0;

        List<(double width, double height)> toDraw = new List<(double width, double height)>();

        if (sectionParameters != null)
        {
            foreach (ElementDescriptor item in sectionParameters.Elements)
            {
                ValuePair pair = new ValuePair(host, item);

                pair.TryGetValue(ElementDescriptor.DepthKey, out dynamic firstValue);
                double first = firstValue;
                pair.TryGetValue(ElementDescriptor.Depth, out dynamic secondValue);
                double second = secondValue;

                toDraw.Add((first, second));
            }
        }

        if (additionalDimensions != null)
        {
            foreach ((double itemWidth, double itemHeight) in additionalDimensions)
            {
                toDraw.Add((itemWidth, itemHeight));
            }
        }

        foreach ((double item1, double item2) in toDraw)
        {
            SegmentDimension l = new SegmentDimension(
                            new Point3D(0, -item1 / 2),
                            new Point3D(0, item1 / 2),
                            new Point3D(item2, -item1 / 2),
                            sectionDesign);
            // For mainAxisLength 200 and pairs (50, 30) and (40, 20), the centres land at 215 and
            // 240 before rotation.
            legend.Add(l.CreateTransformed(new Translation(mainAxisLength + width + item2 / 2, 0, 0))
                .ApplyTransform(new Rotation(angle, Vector3D.AxisZ)));

            // The running total makes each next rectangle start where the previous one ended.
            width += item2;
        }
    }
}
