/*
 * Spreads each qualifying element's load onto overlapping supports from the child calculator. It
 * also lazily builds a cached list of distinct members, with point sets, segment rings and cap,
 * spacing and curvature settings for plan items. DistributeLoads averages neighbour loads and has
 * the finish's distribution object write Step, Phase and Pattern. It then measures overlap areas
 * with ComputePolygonArea and passes shares to supports through Trim and ControlPoints2.
 * GetDistinctItems fills distinctItems, Fragments, TagSets, SegmentLists and Model.itemStates
 * together, and while distinctItems is non-null later calls return it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class FrameAnalysis : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Moves part of each item's load onto the supports it overlaps, in proportion to overlap area,
    /// and records each transfer on the support.
    /// </summary>
    internal void DistributeLoads(RegionBuilder2 builder, IEnumerable<SceneObject> selection)
    {
        // Work happens only when selection is null; any non-null selection, even an empty one,
        // returns before any load is touched.
        if (selection != null) { return; }
        // Takes elements keyed as IFlaggedElement or IPlaceholder whose finish name differs from
        // the StringDecoder name.
        IEnumerable<DynamicValue> items = GetAllElements()
            .Where
            (
                member => member is DynamicValue value &&
                (value.GetPrimaryKey() is IFlaggedElement || value.GetPrimaryKey() is IPlaceholder) &&
                value.GetFinish().GetName() != StringDecoder.GetString(994825215)
            )
            .Cast<DynamicValue>();
        // Supports stay null without a Child, which leaves magnitudes empty so no load is
        // transferred; the query is lazy and re-runs for every item.
        IEnumerable<DynamicValue> supports = null;
        if (Child != null)
        {
            supports = Child.GetElements()
                .Where
                (
                    member => member is DynamicValue value &&
                    value.GetFinish().GetName() != StringDecoder.GetString(994825215) &&
                    value.IsSymmetric &&
                    value.GetPrimaryKey() is IFlaggedElement
                )
                .Cast<DynamicValue>();
        }
        foreach (DynamicValue item in items)
        {
            // Neighbour loads 4 and 6 with Shift 2 give 5; with Shift 0 the double division yields
            // infinity or NaN rather than throwing.
            double averageLoad = item.Neighbors2.Sum(entry => entry.Item2) / item.Shift;
            Bounds bounds;
            DynamicResultC distribution;
            double top, bottom;
            // Without a finish, default bounds and distribution with zero height and depth are
            // used, so Distribute still runs.
            if (item.Finish != null)
            {
                bounds = (Bounds)ResolveCached(item.Finish, new QueryKey[] { ArgSet.SectionProperty });
                distribution = (DynamicResultC)ResolveCached(item.Finish, new QueryKey[] { ArgSet.MaterialProperty });
                top = (double)ResolveCached(item.Finish, new QueryKey[] { ArgSet.HeightProperty });
                bottom = (double)ResolveCached(item.Finish, new QueryKey[] { ArgSet.DepthProperty });
            }
            else
            {
                bounds = new Bounds(null, 0, string.Empty, 0, 0, false, false, false);
                distribution = new DynamicResultC(DisplayMode.None);
                top = 0;
                bottom = 0;
            }
            // Width is Shrink when positive, otherwise the section width, or 0 without bounds;
            // Distribute writes Step, Phase and Pattern back through ref.
            if (bounds != null)
            {
                distribution.Distribute(bottom, top, item.Shrink > 0 ? item.Shrink : bounds.GetWidth(), averageLoad, item.Shift, ref item.Step, ref item.Phase, ref item.Pattern);
            }
            else
            {
                distribution.Distribute(bottom, top, 0, averageLoad, item.Shift, ref item.Step, ref item.Phase, ref item.Pattern);
            }
            // Overlap areas are summed per support, so a support listed twice accumulates both
            // areas.
            Dictionary<DynamicValue, double> magnitudes = new Dictionary<DynamicValue, double>();
            if (supports != null)
            {
                foreach (DynamicValue support in supports)
                {
                    double overlap = 0;
                    // The intersection may split into several regions; each region's area is
                    // added, using a closure tolerance of 1.0.
                    foreach (Region region in Region.Intersection(support.OuterRegion, item.OuterRegion))
                    {
                        overlap += ComputePolygonArea(region.GetPointsForBb(), 1.0);
                    }
                    if (magnitudes.TryGetValue(support, out double current))
                    {
                        magnitudes[support] = current + overlap;
                    }
                    else
                    {
                        magnitudes[support] = overlap;
                    }
                }
            }
            double total = magnitudes.Sum(pair => pair.Value);
            // A total overlap of 1 square unit or less counts as no contact, so the item keeps its
            // full load.
            if (magnitudes.Count > 0 && total > 1)
            {
                // The item gives up half of Step plus Phase; the supports receive that half.
                item.Trim -= (item.Step + item.Phase) / 2;
                // Shares are divided by the total over all supports, so any share a support loses
                // to IsSignificant is not given to the others.
                foreach (DynamicValue support in magnitudes.Keys.Where(key => IsSignificant(magnitudes, key)).ToArray())
                {
                    // Overlap 30 of 40, Step plus Phase 2, item Shift 3 and support Shift 1.5 give
                    // 0.5 * 0.75 * 6 / 1.5 = 1.5.
                    support.Trim += 0.5 * (magnitudes[support] / total) * ((item.Step + item.Phase) * item.Shift) / support.Shift;
                    // The tuple holds the area fraction, the Step plus Phase amount and the ratio
                    // of the two Shift values.
                    support.ControlPoints2.Add
                    (
                        (
                            magnitudes[support] / total,
                            item.Step + item.Phase,
                            item.Shift / support.Shift)
                    );
                }
            }
        }
    }

    /// <summary>
    /// Returns the XY area of a closed point ring, or 0 for fewer than four points, an open ring,
    /// or when the NeighborFilter check matches for a point.
    /// </summary>
    private double ComputePolygonArea(IList<Point3D> points, double tolerance)
    {
        if (points.Count < 4) { return 0; }
        if (!AnnotationToolCommand.AreEqual3D(points.First(), points.Last(), tolerance)) { return 0; }
        foreach (Point3D point in points)
        {
            if (points.Any(new NeighborFilter { Origin = point, Context = new ClipContext { Threshold = tolerance } }.IsWithinTolerance))
            {
                return 0;
            }
        }
        double sum = 0;
        for (int i = 0; i < points.Count - 1; i++)
        {
            // Trapezoid rule with Z ignored: the square (0,0),(2,0),(2,2),(0,2),(0,0) sums to -4,
            // and the absolute value makes it 4.
            sum += (points[i + 1].X - points[i].X) * (points[i + 1].Y + points[i].Y) / 2;
        }
        return Math.Abs(sum);
    }

    /// <summary>
    /// Joins body members, the edges of symmetric solid profiles and the edges of flagged groups;
    /// Cast throws while enumerating if an entry is not a DynamicValue.
    /// </summary>
    internal IEnumerable<DynamicValue> GetSurfaceItems()
    {
        return Elements.Where(member => IsBodyCheck(member))
            .Concat(Elements
                .Where(member => member is SegmentProfile profile && profile.IsSymmetric && profile.Direction.MemberKind == MemberKind.Solid)
                .SelectMany(member => BodyEdges(member)))
            .Concat(Elements
                .Where(member => IsGroupWithFlagAlt(member))
                .SelectMany(member => GroupEdges(member)))
            .Cast<DynamicValue>();
    }
    /// <summary>
    /// Keeps elements that fail the validation flag and pass the layer check.
    /// </summary>
    internal IEnumerable<RegionProfile> GetCurveItems()
    {
        return Elements.Where(member => !member.GetValidationFlag()).Where(member => IsLayerCheck(member)).Cast<RegionProfile>();
    }
    internal IEnumerable<HatchFill> GetSolidItems()
    {
        return Elements.Where(member => IsNotHidden(member)).Where(member => member is HatchFill).Cast<HatchFill>();
    }
    /// <summary>
    /// Top maps to minY and bottom to maxY, so Y grows downward for these limits.
    /// </summary>
    internal double GetLeftLimit() { return minX; }
    internal void SetLeftLimit(double value) { minX = value; }
    internal double GetRightLimit() { return maxX; }
    internal void SetRightLimit(double value) { maxX = value; }
    internal double GetTopLimit() { return minY; }
    internal void SetTopLimit(double value) { minY = value; }
    internal double GetBottomLimit() { return maxY; }
    internal void SetBottomLimit(double value) { maxY = value; }

    /// <summary>
    /// Builds everything on the first call only; later calls return the same array.
    /// </summary>
    internal StructuralMember[] GetDistinctItems()
    {
        if (distinctItems == null)
        {
            distinctItems = GetAllElements().Where(member => IsSelectableNode(member)).Distinct().ToArray();
            // Fragments are connection nodes that have at least one of the six link flags set.
            Fragments = GetAllElements()
                .Where(member => member is ConnectionNode node && (node.HasFirstLink || node.HasSecondLink || node.HasMiddleLink || node.HasThirdLink || node.HasFourthLink || node.HasFifthLink))
                .Cast<ConnectionNode>()
                .Distinct()
                .ToArray();
            Point3D[] points;
            HashSet<PointKey> keys;
            List<Segment2D> segments;
            ItemCalcer tag;
            int i;

            foreach (StructuralMember member in distinctItems)
            {
                tag = member.EvaluateQuery(member.GetPrimaryKey(), new QueryKey[] { SceneObject.ParentProperty }); // the element's group: its parent link, the ItemCalcer it belongs to
                if (tag != null)
                {
                    // Each member's points join its group's PointKey set and add a closed ring of
                    // segments to that group's list: three points give three segments. Each member
                    // needs at least one sample point, since the closing segment reads the last
                    // point.
                    points = member.GetSamplePoints().ToArray();
                    if (!TagSets.TryGetValue(tag, out keys))
                    {
                        keys = new HashSet<PointKey>();
                        keys.UnionWith(points.Select(point => new PointKey(point)));
                        TagSets[tag] = keys;
                    }
                    else
                    {
                        keys.UnionWith(points.Select(point => new PointKey(point)));
                    }
                    if (!SegmentLists.TryGetValue(tag, out segments))
                    {
                        segments = new List<Segment2D>();
                        for (i = 0; i < points.Count() - 1; i++)
                        {
                            segments.Add(new Segment2D(points[i], points[i + 1]));
                        }
                        segments.Add(new Segment2D(points[points.Count() - 1], points[0]));
                        SegmentLists[tag] = segments;
                    }
                    else
                    {
                        for (i = 0; i < points.Count() - 1; i++)
                        {
                            segments.Add(new Segment2D(points[i], points[i + 1]));
                        }
                        segments.Add(new Segment2D(points[points.Count() - 1], points[0]));
                    }
                }
            }
            // Only segment nodes among the distinct members get plan settings and joint caps.
            FramePlanItem[] planItems = distinctItems.Where(member => IsSegmentNode(member)).Cast<FramePlanItem>().ToArray();
            (bool, double, double, double, DynamicResult17) state;
            foreach (FramePlanItem item in planItems)
            {
                if (!item.IsColumn())
                {
                    // Columns keep their Offset2D; other items derive it from their plan segment's
                    // end points.
                    item.Offset2D = GetLineAngleAndOffset(item.PlanSegment.P0, item.PlanSegment.P1);
                }
                if (item.GetPrimaryKey() is NodeMerger merger)
                {
                    GetDimensions(item, false);
                    GetDimensions(item, true);
                    DynamicResult16 settings = (DynamicResult16)item.EvaluateQuery(merger, new QueryKey[] { NodeMerger.ScaleProperty });
                    // Items that share a settings object evaluate its queries once and reuse the
                    // cached tuple.
                    if (!Model.itemStates.TryGetValue(settings, out state))
                    {
                        // The caps are the settings' Width and Height, the two values it shows only while
                        // Visible (open) is off, as the caps are taken from it only then.
                        bool isOpen = item.EvaluateQuery(settings, new QueryKey[] { DynamicResult16.Visible });
                        double startCap = item.EvaluateQuery(settings, new QueryKey[] { DynamicResult16.Width });
                        double endCap = item.EvaluateQuery(settings, new QueryKey[] { DynamicResult16.Height });
                        double spacing = item.EvaluateQuery(settings, new QueryKey[] { DynamicResult16.Margin });
                        DynamicResult17 mode = item.EvaluateQuery(settings, new QueryKey[] { DynamicResult16.Alignment });
                        state = (isOpen, startCap, endCap, spacing, mode);
                        Model.itemStates[settings] = state;
                    }
                    item.IsOpen = state.Item1;
                    item.Spacing = state.Item4;
                    // Open items keep their current caps here; the joint passes below may set them
                    // from the matching column.
                    if (!state.Item1)
                    {
                        item.StartCap = state.Item2;
                        item.EndCap = state.Item3;
                    }
                    // Automatic makes every non-column curved; any other mode leaves IsCurved as
                    // it was.
                    switch (state.Item5.Mode)
                    {
                        case LoadMode.Curved:
                            item.IsCurved = true;
                            break;
                        case LoadMode.Straight:
                            item.IsCurved = false;
                            break;
                        case LoadMode.Automatic:
                            item.IsCurved = !item.IsColumn();
                            break;
                        default:
                            break;
                    }
                }
                else if (item.GetPrimaryKey() is ConstraintKind)
                {
                    // Constraint items get unit extents, unit spacing, zero caps and a straight
                    // closed shape.
                    item.ExtentsA = (1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d);
                    item.ExtentsB = (1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d);
                    item.IsOpen = false;
                    item.Spacing = 1;
                    item.StartCap = 0;
                    item.EndCap = 0;
                    item.IsCurved = false;
                }
            }
            FramePlanItem[] verticals = planItems.Where(item => IsSegmentVerticalCheck(item)).Distinct().ToArray();
            // ToDictionary throws if two distinct columns produce the same coordinate key.
            Dictionary<(double, double, double), FramePlanItem> midSegments = planItems
                .Where(item => item.IsColumn())
                .Distinct()
                .ToDictionary(item => SegmentCoordinatesGet(item));
            // Groups vertical members by start point and matches each group to the column at that
            // point. The factor 0.5 * (1 + |cos 2θ|) is 1 at θ = 0 and 0.5 at θ = π/4.
            foreach (IGrouping<(double, double, double), FramePlanItem> group in verticals.GroupBy(item => (item.GetStartPoint().X, item.GetStartPoint().Y, item.GetStartPoint().Z)))
            {
                if (midSegments.TryGetValue(group.Key, out FramePlanItem reference))
                {
                    foreach (FramePlanItem member in group)
                    {
                        if (member.IsOpen)
                        {
                            member.StartCap = 0.5 * (1 + Math.Abs(Math.Cos(2 * member.RotationAngle))) * ComputeWeightedDistance(reference.SectionHeight, reference.SectionWidth, reference.RotationAngle + Math.PI / 2, Math.Atan2(member.GetEndPoint().Y - member.GetStartPoint().Y, member.GetEndPoint().X - member.GetStartPoint().X));
                        }
                    }
                    if (reference.IsOpen)
                    {
                        // The column's EndCap only grows: it becomes the largest weight among the
                        // joined members when that exceeds the current value.
                        reference.EndCap = Math.Max(reference.EndCap, group.Max(member => new PairContextB { Reference = reference }.ComputeWeight(member)));
                    }
                }
            }
            // Second pass groups by PointCoordinates and sets the open members' EndCap with the
            // same factor, then raises the column's EndCap again.
            foreach (IGrouping<(double, double, double), FramePlanItem> group in verticals.GroupBy(item => PointCoordinates(item)))
            {
                if (midSegments.TryGetValue(group.Key, out FramePlanItem reference))
                {
                    foreach (FramePlanItem member in group)
                    {
                        if (member.IsOpen)
                        {
                            member.EndCap = 0.5 * (1 + Math.Abs(Math.Cos(2 * member.RotationAngle))) * ComputeWeightedDistance(reference.SectionHeight, reference.SectionWidth, reference.RotationAngle + Math.PI / 2, Math.Atan2(member.GetEndPoint().Y - member.GetStartPoint().Y, member.GetEndPoint().X - member.GetStartPoint().X));
                        }
                    }
                    if (reference.IsOpen)
                    {
                        reference.EndCap = Math.Max(reference.EndCap, group.Max(member => new PairContextB { Reference = reference }.ComputeWeight(member)));
                    }
                }
            }
        }
        return distinctItems;
    }
}
