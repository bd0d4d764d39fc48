using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The filters and selectors of the storey analysis's item lists and of its frame end caps, which
/// its methods name and no other file holds.
/// </summary>
internal sealed partial class FrameAnalysis
{
    /// <summary>A drawn body of the storey itself (GetSurfaceItems casts every pick to DynamicValue).</summary>
    private static bool IsBodyCheck(StructuralMember member)
    {
        return member is DynamicValue;
    }

    /// <summary>The bodies (boundaries) of a symmetric solid profile.</summary>
    private static IEnumerable<StructuralMember> BodyEdges(StructuralMember member)
    {
        return ((SegmentProfile)member).Boundaries ?? new List<DynamicValue>();
    }

    /// <summary>A symmetric blended surface (the same test as the cache's IsGroupWithFlag).</summary>
    private static bool IsGroupWithFlagAlt(StructuralMember member)
    {
        return DelegateCache.Instance.IsGroupWithFlag(member);
    }

    /// <summary>The faces of a blended surface (the same selector as the cache's GroupItems).</summary>
    private static IEnumerable<StructuralMember> GroupEdges(StructuralMember member)
    {
        return DelegateCache.Instance.GroupItems(member);
    }

    /// <summary>A region profile (GetCurveItems casts every pick to RegionProfile).</summary>
    private static bool IsLayerCheck(StructuralMember member)
    {
        return member is RegionProfile;
    }

    /// <summary>A member not set aside, as GetCurveItems spells the same test out (!GetValidationFlag()).</summary>
    private static bool IsNotHidden(StructuralMember member)
    {
        return !member.GetValidationFlag();
    }

    /// <summary>
    /// A member GetDistinctItems can tag: it has an element behind it and points to merge (the loop
    /// closes each member's points into a loop, so a member without points cannot take part).
    /// </summary>
    private static bool IsSelectableNode(StructuralMember member)
    {
        return member.GetPrimaryKey() != null && member.GetSamplePoints().Any();
    }

    /// <summary>A frame member (the pick is cast to FramePlanItem).</summary>
    private static bool IsSegmentNode(StructuralMember member)
    {
        return member is FramePlanItem;
    }

    /// <summary>A member with a plan line (a beam): every frame member but the vertical ones.</summary>
    private static bool IsSegmentVerticalCheck(FramePlanItem item)
    {
        return !item.IsColumn();
    }

    /// <summary>Where a vertical member meets the floor its beams stand on: its top point.</summary>
    private static (double, double, double) SegmentCoordinatesGet(FramePlanItem item)
    {
        return (item.TopPoint.X, item.TopPoint.Y, item.TopPoint.Z);
    }

    /// <summary>The end point of a member, to match the beams ending at a vertical member.</summary>
    private static (double, double, double) PointCoordinates(FramePlanItem item)
    {
        return (item.GetEndPoint().X, item.GetEndPoint().Y, item.GetEndPoint().Z);
    }

    /// <summary>
    /// Half the extent of a rectangular section (height along the axis at angle, width across it)
    /// in the direction given: the distance from its centre to its face there.
    /// </summary>
    private static double ComputeWeightedDistance(double height, double width, double angle, double direction)
    {
        double relative = direction - angle;
        return 0.5 * (height * Math.Abs(Math.Cos(relative)) + width * Math.Abs(Math.Sin(relative)));
    }

    /// <summary>A support whose overlap is more than one square unit (the same bound the total is held to).</summary>
    private static bool IsSignificant(Dictionary<DynamicValue, double> magnitudes, DynamicValue key)
    {
        return magnitudes[key] > 1;
    }

    /// <summary>
    /// Reads the stiffness modifiers of a beam's modifier set into the member: the first set
    /// (RatioProperty) into ExtentsA, the second (MinimumProperty) into ExtentsB, in the order
    /// FrameElement applies them (area, shear areas 2 and 3, torsion, inertias 22 and 33, mass,
    /// weight); a beam without a set keeps the unit modifiers.
    /// </summary>
    private static void GetDimensions(FramePlanItem item, bool second)
    {
        NodeMerger merger = (NodeMerger)item.GetPrimaryKey();
        QueryKey setKey = second ? NodeMerger.MinimumProperty : NodeMerger.RatioProperty;
        (double, double, double, double, double, double, double, double) modifiers = (1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d);
        if (item.EvaluateQuery(merger, new QueryKey[] { setKey }) is CalcerKeys set)
        {
            modifiers = (
                ReadModifier(item, set, CalcerKeys.ModifierArea),
                ReadModifier(item, set, CalcerKeys.ModifierShearArea2),
                ReadModifier(item, set, CalcerKeys.ModifierShearArea3),
                ReadModifier(item, set, CalcerKeys.ModifierTorsion),
                ReadModifier(item, set, CalcerKeys.ModifierInertia22),
                ReadModifier(item, set, CalcerKeys.ModifierInertia33),
                ReadModifier(item, set, CalcerKeys.ModifierMass),
                ReadModifier(item, set, CalcerKeys.ModifierWeight));
        }
        if (second)
        {
            item.ExtentsB = modifiers;
        }
        else
        {
            item.ExtentsA = modifiers;
        }
    }

    private static double ReadModifier(FramePlanItem item, CalcerKeys set, QueryKey key)
    {
        return item.EvaluateQuery(set, new QueryKey[] { key }) is double value ? value : 1d;
    }

    /// <summary>
    /// The joint GetOrCreateVertex looks for when no joint has the point's exact key: one within 1
    /// unit of it in plan and in height, as ProximityFilter takes a nearby point.
    /// </summary>
    private sealed class KeyMatchFilter
    {
        public PointKey Point;

        internal bool MatchesKey(KeyValuePair<PointKey, ConnectionNode> b)
        {
            return Math.Sqrt(Math.Pow(b.Key.GetX() - Point.GetX(), 2) + Math.Pow(b.Key.GetY() - Point.GetY(), 2)) < 1 && Math.Abs(b.Key.GetZ() - Point.GetZ()) < 1;
        }
    }
}

/// <summary>
/// The storey's row as the main window writes the stories back to ETABS (Story.SetStories_2, in the order of its
/// arrays after names and elevations): master storey, similar-to storey, splice above, splice height and display colour.
/// No reader of the model fills them (the story reads keep name, height and elevation only), so each storey goes
/// out as its own master with no splice: the values a storey of this model stands for.
/// </summary>
internal sealed partial class FrameAnalysis
{
    internal bool IsMasterStory { get; set; } = true;

    // A master storey is similar to none.
    internal string SimilarToStory { get; set; } = string.Empty;

    internal bool met { get; set; }

    internal double SpliceHeight { get; set; }

    // The colour as ETABS takes it (an OLE colour, 0x00BBGGRR); 0 leaves the storey black.
    internal int Color { get; set; }

    /// <summary>
    /// A level's value in this analysis (its elevation, resolved here), kept per level in sampleWeights, the analysis's
    /// level-to-double store that nothing else fills: the placements read it for their Z once per level (PlacementCalcer).
    /// A level whose value is not a number gives that value uncached.
    /// </summary>
    internal object GetCachedValue(BuildingLevel level)
    {
        if (level == null)
        {
            return null;
        }
        if (sampleWeights.TryGetValue(level, out double cached))
        {
            return cached;
        }
        object value = ResolveCached(level, new CalcerKey[] { BuildingLevel.ElevationKey });
        if (value is double elevation)
        {
            sampleWeights[level] = elevation;
        }
        return value;
    }
}
