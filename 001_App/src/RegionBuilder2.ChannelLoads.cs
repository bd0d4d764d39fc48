/*
 * Turns outlines and analysis samples into hatch lines, channel loads and point loads.
 * GenerateHatchSegments cuts a closed outline with parallel lines perpendicular to a given angle,
 * sets the target's anchor from the first line that yields a segment, and collects the rest as 3D
 * segments. ApplyHatching walks frame plan items gathered by the collection helpers further down,
 * turning completed and pending samples into ChannelLoads and ChannelResults entries, each with a
 * new fill child item. It then splits the parameter ranges of qualifying dynamic values into point
 * loads in HatchEntries. ClipSegment and PolygonArea are static geometry helpers for collinear
 * overlap and polygon area, and the remaining members read and write the offset fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot;
using devDept.Geometry;
using Math = System.Math;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    internal void GenerateHatchSegments(double divisions, FrameAnalysis analysis, DynamicValue target, devDept.Eyeshot.Entities.Region region, List<Segment3D> segments, double angle, double width, bool useRegion, double depth, bool closed)
    {
        // Slicing lines run along this perpendicular, while the slices are spaced out along the
        // angle itself.
        var perpendicular = angle + Math.PI / 2d;

        // The appended copy of the first point closes the loop, so the edge walk below also tests
        // the closing edge. Region points are used as returned, without that extra point.
        var outline = useRegion && region != null ? region.GetPointsForBb() : target.GetPointList().Concat(new[] { target.GetPointList()[0] })
            .Select(point => new Point3D(point.X, point.Y, point.Z)).ToArray();
        // A unit direction from the origin, used to find the outline points furthest back and
        // furthest forward along the angle.
        var direction = new Segment3D(0, 0, 0, Math.Cos(angle), Math.Sin(angle), 0);
        var minPoint = outline[0];
        var maxPoint = outline[0];
        var minProjection = direction.Project(minPoint);
        var maxProjection = direction.Project(maxPoint);
        foreach (var point in outline)
        {
            var projection = direction.Project(point);
            if (projection < minProjection)
            {
                minProjection = projection;
                minPoint = point;
            }

            if (projection > maxProjection)
            {
                maxProjection = projection;
                maxPoint = point;
            }
        }

        // The outline's width measured along the angle; all slice offsets are fractions of it.
        var extent = maxProjection - minProjection;
        var polygon = outline.Select(point => new Point3D(point.X, point.Y, point.Z)).ToArray();
        var halfX = 10000d * Math.Cos(perpendicular);
        var halfY = 10000d * Math.Sin(perpendicular);
        // A 20000-long line through the rearmost point, perpendicular to the angle; every slice is
        // this line shifted by an offset.
        var baseLine = new Segment2D(minPoint.X - halfX, minPoint.Y - halfY, minPoint.X + halfX, minPoint.Y + halfY);
        var hits = 0;
        List<double> offsets;

        // The middle offset comes first, then a pair of offsets 5 units either side of each
        // division. An extent of 100 with 3 divisions gives 50, 20, 30, 45, 55, 70, 80.
        offsets = new List<double> { extent / 2 };
        for (var index = 1; index <= divisions; index++)
        {
            offsets.Add(extent / (divisions + 1d) * index - 5);
            offsets.Add(extent / (divisions + 1d) * index + 5);
        }

        {
            var first = true;
            foreach (var offset in offsets)
            {
                var line = baseLine.Offset(offset);
                var crossings = new List<Point3D>();
                // Crossings and hits are reset for each slice, so each slice gives at most one
                // segment.
                hits = 0;
                for (var edge = 0; edge < polygon.Length - 1; edge++)
                {
                    // Item4 is used as the crossing point and Item3 as the fraction along the
                    // polygon edge, which interpolates Z below.
                    var intersection = AnnotationToolCommand.IntersectLines(line.P0, line.P1, polygon[edge], polygon[edge + 1], true, true, 0d, 0d);
                    if (intersection != null)
                    {
                        // A crossing within 20 in both X and Y of the first one is skipped, such
                        // as the same vertex reported by two neighbouring edges.
                        if (crossings.Count() > 0 && AnnotationToolCommand.AreClose(crossings[0].X, intersection.Value.Item4.X, 20d) &&
                            AnnotationToolCommand.AreClose(crossings[0].Y, intersection.Value.Item4.Y, 20d))
                        {
                            continue;
                        }


                        // Z is interpolated along the hit edge, so a sloped outline gives sloped
                        // segments.
                        var crossing = new Point3D(intersection.Value.Item4.X, intersection.Value.Item4.Y,
                            polygon[edge].Z + intersection.Value.Item3 * (polygon[edge + 1].Z - polygon[edge].Z));
                        crossings.Add(crossing);
                        hits++;
                    }

                    // Checked after every edge, so the slice stops at its first two distinct
                    // crossings even if the outline is crossed more often.
                    if (hits == 2)
                    {
                        // Two coincident crossings produce nothing for this slice.
                        if (crossings[0].DistanceTo(crossings[1]) < 0.00001)
                        {
                            break;
                        }


                        {
                            var segment = new Segment3D(crossings[0].X, crossings[0].Y, crossings[0].Z, crossings[1].X, crossings[1].Y, crossings[1].Z);
                            // The first slice that yields a segment, normally the middle one, only
                            // places the target's anchor at its midpoint and is not added to the
                            // list.
                            if (first)
                            {
                                first = false;
                                target.Anchor = segment.MidPoint;
                                break;
                            }

                            segments.Add(segment);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums trapezoids under each edge. The square (0,0),(1,0),(1,1),(0,1),(0,0) gives terms 0, 0,
    /// -1, 0, so the area is 1.
    /// </summary>
    internal static double PolygonArea(IList<Point3D> points)
    {
        var area = 0d;
        // There is no wrap-around from the last point to the first, so the list must repeat its
        // first point at the end; fewer than two points give 0.
        for (var index = 0; index < points.Count - 1; index++)
        {
            area += (points[index + 1].X - points[index].X) * (points[index + 1].Y + points[index].Y) / 2d;
        }


        // The absolute value makes clockwise and counter-clockwise outlines give the same area.
        return Math.Abs(area);
    }

    internal void ApplyHatching(RegionBuilder2 source, IEnumerable<SceneObject> entities)
    {
        // All of the work below runs only when no entity collection is passed.
        if (entities != null)
        {
            return;
        }


        // First pass: completed samples of symmetric plans, including child items, become halved
        // positive channel loads on the same plan.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(member => member is FramePlanItem))
        {
            if (plan.IsSymmetric)
            {
                foreach (var sample in plan.CompletedSamples)
                {
                    var cost = sample.Item7.Cost;

                    // Item8 decides which adjustment each end gets: when set, the start subtracts
                    // Turn and the end Curvature; otherwise they are the other way round.
                    var start = sample.Item5 - (sample.Item8 ? sample.Item7.Turn : sample.Item7.Curvature);

                    var end = sample.Item6 - (sample.Item8 ? sample.Item7.Curvature : sample.Item7.Turn);

                    LoadCaseElement load = null;
                    var child = new ChildItem(this, FillLayerName, FillStyleName, new NamedItem[]
                    {
                        new FillPattern(
                            new FillCoordinates(load, 0d, 0, sample.Item7.Steps, sample.Item7.GetFinish()),
                            new ConcentratedLoad(load, 0d, sample.Item7.Steps, sample.Item7.Hatch))
                    });

                    // A positive Angle overrides both ends with a flat value; otherwise each end
                    // level is scaled by Cost. Both are halved.
                    plan.ChannelLoads.Add((sample.Item1, sample.Item2, 0.5 * (sample.Item7.Angle > 0 ? sample.Item7.Angle : start * cost),
                        0.5 * (sample.Item7.Angle > 0 ? sample.Item7.Angle : end * cost),
                        child));
                }
            }
        }

        // Second pass: each sample's range is overlapped with every pending result of its value,
        // and the overlapping part becomes a negative channel load on the result's owner.
        foreach (var plan in GetAllItemsFiltered().Where(member => member is FramePlanItem candidate && candidate.CompletedSamples.Any()).Cast<FramePlanItem>().ToArray())
        {
            foreach (var sample in plan.CompletedSamples)
            {
                var value = sample.Item7;
                var low = sample.Item3;
                var high = sample.Item4;

                // Ordering the bounds lets the overlap below use plain Max and Min.
                if (low > high)
                {
                    (low, high) = (high, low);
                }

                foreach (var result in value.PendingResults)
                {
                    var resultLow = result.Item3;
                    var resultHigh = result.Item4;
                    var lowLevel = result.Item5;
                    var highLevel = result.Item6;


                    // Levels are swapped together with the bounds, so each level stays tied to its
                    // own end of the range.
                    if (resultLow > resultHigh)
                    {
                        (resultLow, resultHigh) = (resultHigh, resultLow);
                        (lowLevel, highLevel) = (highLevel, lowLevel);
                    }


                    // With a sample of 0..10 and a result of 4..14 with levels 2..12, the overlap
                    // is 4..10. The start level is 2 and the end level is 2 + 10 * 6 / 10 = 8,
                    // each before the Turn or Curvature is subtracted.
                    var overlapStart = Math.Max(low, resultLow);
                    var overlapEnd = Math.Min(high, resultHigh);
                    var startLevel = lowLevel + (highLevel - lowLevel) * (overlapStart - resultLow) / (resultHigh - resultLow) - (result.Item8 ? value.Turn : value.Curvature);
                    var endLevel = lowLevel + (highLevel - lowLevel) * (overlapEnd - resultLow) / (resultHigh - resultLow) - (result.Item8 ? value.Curvature : value.Turn);
                    // When Item8 is set, the level pair is swapped back and, below, the positions
                    // run from Item2 to Item1.
                    if (result.Item8)
                    {
                        (startLevel, endLevel) = (endLevel, startLevel);
                    }

                    double firstPosition, secondPosition;
                    if (result.Item8)
                    {
                        firstPosition = result.Item2;
                        secondPosition = result.Item1;
                    }
                    else
                    {
                        firstPosition = result.Item1;
                        secondPosition = result.Item2;
                    }


                    // The unsorted Item3 and Item4 are used here. With positions 0..100 over a
                    // result of 4..14 and an overlap of 4..10, this gives positions 0 and 60.
                    var startPosition = firstPosition + (secondPosition - firstPosition) * (overlapStart - result.Item3) / (result.Item4 - result.Item3);
                    var endPosition = firstPosition + (secondPosition - firstPosition) * (overlapEnd - result.Item3) / (result.Item4 - result.Item3);
                    var owner = result.Item7;

                    var cost = value.Cost;
                    LoadCaseElement load = null;
                    var child = new ChildItem(this, FillLayerName, FillStyleName, new NamedItem[]
                    {
                        new FillPattern(
                            new FillCoordinates(load, 0d, 0, value.Steps, value.GetFinish()),
                            new ConcentratedLoad(load, 0d, value.Steps, value.Hatch))
                    });

                    // The load goes to the result's Item7 rather than the sample's plan, with both
                    // ends negated and halved.
                    owner.ChannelLoads.Add((startPosition, endPosition,
                        -0.5 * (value.Angle > 0 ? value.Angle : startLevel * cost),
                        -0.5 * (value.Angle > 0 ? value.Angle : endLevel * cost),
                        child));
                }
            }
        }

        // Third pass: pending samples of symmetric plans become full, unhalved positive entries in
        // ChannelResults, using the same level rules as the first pass.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(member => member is FramePlanItem))
        {
            if (plan.IsSymmetric)
            {
                foreach (var sample in plan.PendingSamples)
                {
                    var cost = sample.Item7.Cost;

                    var start = sample.Item5 - (sample.Item8 ? sample.Item7.Turn : sample.Item7.Curvature);

                    var end = sample.Item6 - (sample.Item8 ? sample.Item7.Curvature : sample.Item7.Turn);


                    LoadCaseElement load = null;
                    var child = new ChildItem(this, FillLayerName, FillStyleName, new NamedItem[]
                    {
                        new FillPattern(
                            new FillCoordinates(load, 0d, 0, sample.Item7.Steps, sample.Item7.GetFinish()),
                            new ConcentratedLoad(load, 0d, sample.Item7.Steps, sample.Item7.Hatch))
                    });


                    plan.ChannelResults.Add((sample.Item1, sample.Item2, sample.Item7.Angle > 0 ? sample.Item7.Angle : start * cost,
                        sample.Item7.Angle > 0 ? sample.Item7.Angle : end * cost,
                        child));
                }
            }
        }

        // State, step length and load case are all read through conversions of the same layout.
        var layout = GetSource().GetLayout();
        EntityState state = ApplyConversions(layout, new CalcerKey[] { ArgumentFlags.StateKey });
        double step = ApplyConversions(layout, new CalcerKey[] { ArgumentFlags.LimitKey });
        LoadCaseElement loadCase = ApplyConversions(layout, new CalcerKey[] { ArgumentFlags.CaseKey03 });

        // Point loads are generated only in the rkqm state and only when a load case is resolved.
        if (state.Status == StateKind.rkqm)
        {
            if (loadCase != null)
            {
                // Only symmetric, non-reversed values whose finish is not the root item, and whose
                // ranges pass the dnb check, are used.
                foreach (DynamicValue item in GetAllItemsFiltered()
                             .Where(member =>
                                 member is DynamicValue candidate && !candidate.GetFinish().IsRootItem() && candidate.IsSymmetric && !candidate.IsReversed &&
                                 CollectionHelpers.dnb(candidate.ParameterRanges)))
                {
                    foreach (var range in item.ParameterRanges)
                    {
                        // Range bounds are ratios of the base segment, scaled here to lengths;
                        // ranges of length 1 or less are skipped.
                        var start = range.Item1 * item.BaseSegmentLength;
                        var end = range.Item2 * item.BaseSegmentLength;
                        if (end - start > 1d && step > 0d)
                        {
                            // Splits the range into equal pieces no longer than `step`. A range of
                            // 10 with step 3 gives 4 pieces of 2.5, each loaded at its midpoint. A
                            // zero step adds no point loads.
                            var count = Math.Ceiling((end - start) / step);
                            var length = (end - start) / count;
                            for (var index = 0; index < count; index++)
                            {
                                // The ratio of each piece's midpoint. Pieces of 2.5 starting at 0
                                // give midpoints 1.25, 3.75 and so on, divided by the base length.
                                var ratio = (start + length / 2d + index * length) / item.BaseSegmentLength;
                                // Spacing varies linearly from Spacing at the segment start to Gap
                                // at its end.
                                var spacing = item.Spacing + (item.Gap - item.Spacing) * ratio;


                                // Each point load is the piece length times the local spacing,
                                // negated and applied at the piece midpoint on the base segment.
                                HatchEntries.Add((item.GetOwnerModel(), new Bucket(item.BaseSegment.PointAt(ratio)), loadCase, 0d, 0d, -length * spacing));
                            }
                        }
                    }
                }
            }
        }
    }

    internal FrameAnalysis FindEntity(StoryInfo story)
    {
        // Returns the first analysis whose spec equals the story, or the default value when none
        // matches.
        return GetItems().FirstOrDefault(item => item.GetSpec() == story);

    }

    internal IEnumerable<StructuralMember> GetAllItems()
    {
        // Flattens the elements of every layer in layer order.
        return Layers.SelectMany(analysis => analysis.GetElements());
    }

    internal IEnumerable<StructuralMember> GetAllItemsFiltered()
    {
        // Same as GetAllItems but uses each layer's distinct items.
        return Layers.SelectMany(analysis => analysis.GetDistinctItems());
    }

    internal IEnumerable<StructuralMember> GetAllItemsWithChildren()
    {
        // Builds an eager list, so later changes to the layers do not show in a list already
        // returned.
        var items = new List<StructuralMember>();
        foreach (var analysis in Layers)
        {
            items.AddRange(analysis.GetElements());
            // Adds only one level of children: vertices and boundaries of symmetric profiles and
            // faces of symmetric blended surfaces, after all elements of the layer.
            items.AddRange(analysis.GetElements().Where(member => member is SegmentProfile { IsSymmetric: true, Vertices: not null }).SelectMany(member => ((SegmentProfile)member).Vertices));
            items.AddRange(analysis.GetElements().Where(member => member is SegmentProfile { IsSymmetric: true, Boundaries: not null }).SelectMany(member => ((SegmentProfile)member).Boundaries));
            items.AddRange(analysis.GetElements().Where(member => member is BlendedSurfaceBuilder { IsSymmetric: true, Faces: not null }).SelectMany(member => ((BlendedSurfaceBuilder)member).Faces));
        }

        return items;
    }

    internal double GetOffsetFirst()
    {
        return FirstOffset;
    }

    internal void SetOffsetFirst(double value)
    {
        FirstOffset = value;
    }

    internal double GetOffsetSecond()
    {
        return SecondOffset;
    }

    internal void SetOffsetSecond(double value)
    {
        SecondOffset = value;
    }

    internal double GetOffsetThird()
    {
        return ThirdOffset;
    }

    internal void SetOffsetThird(double value)
    {
        ThirdOffset = value;
    }

    internal double GetOffsetFourth()
    {
        return FourthOffset;
    }

    internal void SetOffsetFourth(double value)
    {
        FourthOffset = value;
    }

    internal double GetScale()
    {
        return BaseOffset;
    }

    /// <summary>
    /// Scale is kept in the BaseOffset field.
    /// </summary>
    internal void SetScale(double value)
    {
        BaseOffset = value;
    }

    /// <summary>
    /// Tests whether the segment other lies on the line through start and end and overlaps this
    /// segment, returning the overlap as ratios on both segments. The values given for other's ends
    /// are interpolated at the clipped ends.
    /// </summary>
    internal static (bool Overlaps, double StartRatio, double EndRatio, double StartValue, double EndValue, double OtherStartRatio, double OtherEndRatio) ClipSegment(
        Point3D start, Point3D end, Point3D otherStart, Point3D otherEnd, double startValue, double endValue)
    {
        double startRatio, endRatio;
        // The ratio equals (other point - start) / (end - start) on the first axis where the
        // segment has length, so a segment parallel to X uses Y, and one parallel to both X and Y
        // uses Z.
        if (Math.Abs(start.X - end.X) > 0.00001)
        {
            startRatio = -(start.X - otherStart.X) * (end.X - start.X) / Math.Pow(end.X - start.X, 2);
            endRatio = -(start.X - otherEnd.X) * (end.X - start.X) / Math.Pow(end.X - start.X, 2);
        }
        else if (Math.Abs(start.Y - end.Y) > 0.00001)
        {
            startRatio = -(start.Y - otherStart.Y) * (end.Y - start.Y) / Math.Pow(end.Y - start.Y, 2);
            endRatio = -(start.Y - otherEnd.Y) * (end.Y - start.Y) / Math.Pow(end.Y - start.Y, 2);
        }
        else
        {
            startRatio = -(start.Z - otherStart.Z) * (end.Z - start.Z) / Math.Pow(end.Z - start.Z, 2);
            endRatio = -(start.Z - otherEnd.Z) * (end.Z - start.Z) / Math.Pow(end.Z - start.Z, 2);
        }

        // The distance from each other point to its projected position on the line; both must be
        // near zero for the segments to be collinear.
        var startDistance = Math.Sqrt(Math.Pow(start.X - otherStart.X + (end.X - start.X) * startRatio, 2) + Math.Pow(start.Y - otherStart.Y + (end.Y - start.Y) * startRatio, 2) +
                          Math.Pow(start.Z - otherStart.Z + (end.Z - start.Z) * startRatio, 2));
        double otherStartRatio;
        double otherEndRatio;
        double clippedStart;
        var endDistance = Math.Sqrt(Math.Pow(start.X - otherEnd.X + (end.X - start.X) * endRatio, 2) + Math.Pow(start.Y - otherEnd.Y + (end.Y - start.Y) * endRatio, 2) +
                           Math.Pow(start.Z - otherEnd.Z + (end.Z - start.Z) * endRatio, 2));

        // Any offset from the line means no overlap, and the values come back unchanged.
        if (startDistance > 0.00001 || endDistance > 0.00001)
        {
            return (false, 0, 0, startValue, endValue, 0, 0);
        }

        // Both other ends at or before start, or both at or past end, count as no overlap,
        // including touching at one point.
        if (startRatio < 0.00001 && endRatio < 0.00001)
        {
            return (false, 0, 0, startValue, endValue, 0, 0);
        }

        if (startRatio > 0.99999 && endRatio > 0.99999)
        {
            return (false, 0, 0, startValue, endValue, 0, 0);
        }

        // The reverse projection gives where this segment's start and end fall on the other
        // segment.
        if (Math.Abs(otherStart.X - otherEnd.X) > 0.00001)
        {
            otherStartRatio = -(otherStart.X - start.X) * (otherEnd.X - otherStart.X) / Math.Pow(otherEnd.X - otherStart.X, 2);
            otherEndRatio = -(otherStart.X - end.X) * (otherEnd.X - otherStart.X) / Math.Pow(otherEnd.X - otherStart.X, 2);
        }
        else if (Math.Abs(otherStart.Y - otherEnd.Y) > 0.00001)
        {
            otherStartRatio = -(otherStart.Y - start.Y) * (otherEnd.Y - otherStart.Y) / Math.Pow(otherEnd.Y - otherStart.Y, 2);
            otherEndRatio = -(otherStart.Y - end.Y) * (otherEnd.Y - otherStart.Y) / Math.Pow(otherEnd.Y - otherStart.Y, 2);
        }
        else
        {
            otherStartRatio = -(otherStart.Z - start.Z) * (otherEnd.Z - otherStart.Z) / Math.Pow(otherEnd.Z - otherStart.Z, 2);
            otherEndRatio = -(otherStart.Z - end.Z) * (otherEnd.Z - otherStart.Z) / Math.Pow(otherEnd.Z - otherStart.Z, 2);
        }


        // startValue and endValue belong to other's ends, and an end that sticks out is replaced
        // by the value at this segment's nearer end. Worked case: this segment (0,0,0)-(10,0,0),
        // other (5,0,0)-(15,0,0), values 100..200. The ratios are 0.5 and 1.5, and this start and
        // end fall at -0.5 and 0.5 on other. The end therefore sticks out and its value becomes
        // 100 + 100 * 0.5 = 150.
        clippedStart = startValue;
        var clippedEnd = endValue;

        if (startRatio < -0.00001 || startRatio > 1.00001)
        {
            if (startRatio > endRatio)
            {
                clippedStart = startValue + (endValue - startValue) * otherEndRatio;
            }
            else
            {
                clippedStart = startValue + (endValue - startValue) * otherStartRatio;
            }
        }

        // Which of this segment's ends clips other's end depends on whether the two segments point
        // the same way.
        if (endRatio < -0.00001 || endRatio > 1.00001)
        {
            if (startRatio > endRatio)
            {
                clippedEnd = startValue + (endValue - startValue) * otherStartRatio;
            }
            else
            {
                clippedEnd = startValue + (endValue - startValue) * otherEndRatio;
            }
        }

        // Segments pointing opposite ways are flipped so the result always runs from the lower
        // ratio to the higher one.
        if (startRatio > endRatio)
        {
            (startRatio, endRatio) = (endRatio, startRatio);
            (otherStartRatio, otherEndRatio) = (otherEndRatio, otherStartRatio);
            (clippedStart, clippedEnd) = (clippedEnd, clippedStart);
        }


        // Each ratio below 0.00001 becomes 0 and each above 0.99999 becomes 1, which clamps all
        // four to 0..1. The worked case returns ratios 0.5 and 1, values 100 and 150, and other
        // ratios 0 and 0.5.
        if (startRatio < 0.00001)
        {
            startRatio = 0;
        }

        if (startRatio > 0.99999)
        {
            startRatio = 1;
        }

        if (endRatio < 0.00001)
        {
            endRatio = 0;
        }

        if (endRatio > 0.99999)
        {
            endRatio = 1;
        }

        if (otherStartRatio < 0.00001)
        {
            otherStartRatio = 0;
        }

        if (otherStartRatio > 0.99999)
        {
            otherStartRatio = 1;
        }

        if (otherEndRatio < 0.00001)
        {
            otherEndRatio = 0;
        }

        if (otherEndRatio > 0.99999)
        {
            otherEndRatio = 1;
        }

        return (true, startRatio, endRatio, clippedStart, clippedEnd, otherStartRatio, otherEndRatio);
    }
}
