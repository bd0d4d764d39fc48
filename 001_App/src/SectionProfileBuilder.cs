/*
 * Builds a flat cross-section on the XY plane from values read through the host: a rectangular
 * ring centred on the origin, plus rectangular blocks stacked outward from each of its four sides.
 * TryEvaluate reads the kind, unit, height, width and two wall offsets, then builds the ring. It
 * then calls AddSideBlocks four times, once per side, with that side's start distance and rotation
 * angle. Block sizes come from the shared DimensionSet: top and bottom use the primary set, left
 * and right the secondary set. All regions are wrapped in one RegionCollection tagged with the
 * kind that was read.
 */
using System;
using System.Collections.Generic;
using Dialogs;
using CompositeCurve = devDept.Eyeshot.Entities.CompositeCurve;
using ICurve = devDept.Eyeshot.Entities.ICurve;
using Line = devDept.Eyeshot.Entities.Line;
using Region = devDept.Eyeshot.Entities.Region;
using Plane = devDept.Geometry.Plane;
using Point2D = devDept.Geometry.Point2D;
using Vector3D = devDept.Geometry.Vector3D;

/// <summary>
/// Builds a hollow rectangular section with stacked blocks along its sides.
/// </summary>
[Serializable]
internal sealed class SectionProfileBuilder : ProfileBuilderBase
{
    /// <summary>
    /// Key whose value gives the OperatorKind that the final region collection is tagged with.
    /// </summary>
    protected readonly NodeKey SlotKey;
    /// <summary>
    /// Source of block sizes: PrimaryChild and FirstVertices feed the top and bottom sides,
    /// SecondaryChild and SecondVertices feed the left and right.
    /// </summary>
    protected readonly BeamSpanCommand DimensionSet;

    internal SectionProfileBuilder(BuilderOwner owner, NodeKey key, NodeKey slotKey, BeamSpanCommand dimensionSet)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        SlotKey = slotKey;
        DimensionSet = dimensionSet;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // Stays null unless the host is a ValuePair; it is the host passed on to AddSideBlocks for
        // reading element sizes.
        ICalcerHost outerHost = null;
        var pair = host as ValuePair;
        if (pair != null)
        {
            outerHost = pair.First();
            pair.Second();
        }

        bool success = true;

        // A missing slot kind clears the success flag but does not stop the build. A missing size
        // below ends the evaluation with an empty set.
        if (!host.TryGetValue2(SlotKey, out dynamic kindValue))
            success = false;
        OperatorKind kind = kindValue;

        LengthUnit unit = default(LengthUnit);
        if (host.TryGetValue2(ContextKey.ArcKey, out dynamic arcValue))
            unit = ((ArcSegmentValue)arcValue).Unit;

        // When the arc value supplies any unit other than the default, evaluation ends with an
        // empty set but reports success.
        if (unit != default(LengthUnit))
        {
            result = new BodySet[0];
            return true;
        }

        // Each of the four sizes is required; if one is missing, the result is an empty set and
        // false.
        if (!host.TryGetValue2(BeamSpanCommand.YCoordinate, out dynamic height))
        {
            result = new BodySet[0];
            return false;
        }
        double heightValue = height;

        if (!host.TryGetValue2(BeamSpanCommand.XCoordinate, out dynamic width))
        {
            result = new BodySet[0];
            return false;
        }
        double widthValue = width;

        if (!host.TryGetValue2(BeamSpanCommand.MRatio, out dynamic offsetX))
        {
            result = new BodySet[0];
            return false;
        }
        double offsetXValue = offsetX;

        if (!host.TryGetValue2(BeamSpanCommand.PRatio, out dynamic offsetY))
        {
            result = new BodySet[0];
            return false;
        }
        double offsetYValue = offsetY;

        var regions = new List<Region>();

        // Outer outline
        var curves = new List<ICurve>();
        curves.Add(new Line(Plane.XY, new Point2D(-width / 2, -height / 2), new Point2D(width / 2, -height / 2)));
        curves.Add(new Line(Plane.XY, new Point2D(width / 2, -height / 2), new Point2D(width / 2, height / 2)));
        curves.Add(new Line(Plane.XY, new Point2D(width / 2, height / 2), new Point2D(-width / 2, height / 2)));
        curves.Add(new Line(Plane.XY, new Point2D(-width / 2, height / 2), new Point2D(-width / 2, -height / 2)));
        // Rectangle centred on the origin: width 200 and height 100 give corners at (±100, ±50).
        var outer = new Region(new CompositeCurve(curves), Plane.XY);

        // Inner opening
        double halfWidth = (widthValue - 2d * offsetXValue) / 2d;
        // The offsets act as wall thicknesses on each side: width 200 with offset 10 gives a half
        // width of (200 - 20) / 2 = 90, so the opening runs from -90 to 90 and the wall is 10
        // thick.
        double halfHeight = (heightValue - 2d * offsetYValue) / 2d;

        curves = new List<ICurve>();
        curves.Add(new Line(Plane.XY, new Point2D(-halfWidth, -halfHeight), new Point2D(halfWidth, -halfHeight)));
        curves.Add(new Line(Plane.XY, new Point2D(halfWidth, -halfHeight), new Point2D(halfWidth, halfHeight)));
        curves.Add(new Line(Plane.XY, new Point2D(halfWidth, halfHeight), new Point2D(-halfWidth, halfHeight)));
        curves.Add(new Line(Plane.XY, new Point2D(-halfWidth, halfHeight), new Point2D(-halfWidth, -halfHeight)));
        var inner = new Region(new CompositeCurve(curves), Plane.XY);

        // Subtracting the opening leaves the ring; only the first region returned by Difference is
        // kept.
        regions.Add(Region.Difference(outer, inner)[0]);

        // Blocks start at the ring's outer edge: half the height for the top (π/2) and bottom
        // (-π/2), half the width for the right (0) and left (π). Rotating about the origin carries
        // a stack built along +X onto the matching side.
        AddSideBlocks(outerHost, regions, DimensionSet.PrimaryChild, DimensionSet.FirstVertices, heightValue / 2d, Math.PI / 2d);
        AddSideBlocks(outerHost, regions, DimensionSet.PrimaryChild, DimensionSet.FirstVertices, heightValue / 2d, -Math.PI / 2d);
        AddSideBlocks(outerHost, regions, DimensionSet.SecondaryChild, DimensionSet.SecondVertices, widthValue / 2d, 0d);
        AddSideBlocks(outerHost, regions, DimensionSet.SecondaryChild, DimensionSet.SecondVertices, widthValue / 2d, Math.PI);

        var collection = new RegionCollection(kind, regions.ToArray());
        result = new BodySet[] { collection };
        // Returns false when the slot kind was missing, although the collection is still built and
        // returned.
        return success;
    }

    /// <summary>
    /// Stacks rectangular blocks outward from the given distance and rotates them to the side's angle.
    /// </summary>
    private void AddSideBlocks(ICalcerHost host, List<Region> regions, ElementGroup group, (double, double)[] sizes, double distance, double angle)
    {
        // Running radial distance already covered by earlier blocks on this side.
        double offset = 0d;
        var blocks = new List<(double, double)>();

        if (group != null)
        {
            // Element sizes come first in the stack, each read through a ValuePair of the host and
            // the element.
            foreach (ElementDescriptor element in group.Elements)
            {
                var elementPair = new ValuePair(host, element);

                elementPair.TryGet(ElementDescriptor.DepthKey, out dynamic heightObject);
                double blockHeight = heightObject;

                elementPair.TryGet(ElementDescriptor.Depth, out dynamic widthObject);
                double blockWidth = widthObject;

                blocks.Add((blockHeight, blockWidth));
            }
        }

        // Fixed size pairs follow the element sizes, each taken as (height, width).
        if (sizes != null)
        {
            foreach ((double, double) size in sizes)
                blocks.Add((size.Item1, size.Item2));
        }

        foreach ((double, double) block in blocks)
        {
            double blockHeight = block.Item1;
            double blockWidth = block.Item2;

            var outline = new CompositeCurve(new List<ICurve>
            {
                new Line(Plane.XY, new Point2D(-blockWidth / 2d, -blockHeight / 2d), new Point2D(blockWidth / 2d, -blockHeight / 2d)),
                new Line(Plane.XY, new Point2D(blockWidth / 2d, -blockHeight / 2d), new Point2D(blockWidth / 2d, blockHeight / 2d)),
                new Line(Plane.XY, new Point2D(blockWidth / 2d, blockHeight / 2d), new Point2D(-blockWidth / 2d, blockHeight / 2d)),
                new Line(Plane.XY, new Point2D(-blockWidth / 2d, blockHeight / 2d), new Point2D(-blockWidth / 2d, -blockHeight / 2d))
            });

            // Width is the block's radial extent: with distance 50 and widths 10 then 20, the
            // first block is centred at 55 and covers 50 to 60, the second is centred at 50 + 10 +
            // 10 = 70 and covers 60 to 80.
            outline.Translate(distance + offset + blockWidth / 2d, 0d, 0d);
            // The rotation about the Z axis turns the whole stack from +X onto the side chosen by
            // angle.
            outline.Rotate(angle, Vector3D.AxisZ);
            regions.Add(new Region(outline, Plane.XY));

            // Advancing by the width makes the next block start where this one ends.
            offset += blockWidth;
        }
    }
}
