using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A node of the designer's best-first search for sections (FrameSectionDesigner.BuildGroups):
/// the geometries of one group in their sort order, with a candidate section chosen for the first
/// ones (GetSources, indexed by sort key). A child chooses a candidate for the next geometry;
/// the cost is the sum of the geometries' scaled values for their choices, so the cheapest open
/// node is expanded first, and the search ends at a complete node (every geometry has a choice).
/// </summary>
internal sealed class SplitNode
{
    private readonly FrameSectionDesigner designer;
    private readonly ScaledGeometryBase[] segments;
    private readonly List<ZeroValueProvider> sources;
    private readonly double cost;

    internal SplitNode(FrameSectionDesigner designer, ScaledGeometryBase[] segments, SplitNode parent)
    {
        this.designer = designer;
        this.segments = segments;
        sources = new List<ZeroValueProvider>();
        cost = 0d;
    }

    private SplitNode(SplitNode parent, ZeroValueProvider choice)
    {
        designer = parent.designer;
        segments = parent.segments;
        sources = new List<ZeroValueProvider>(parent.sources) { choice };
        cost = parent.cost + segments[sources.Count - 1].ComputeScaledValue(choice);
    }

    /// <summary>The geometries of the group, in sort order.</summary>
    internal ScaledGeometryBase[] GetSegments()
    {
        return segments;
    }

    /// <summary>The choices made so far, by sort key.</summary>
    internal List<ZeroValueProvider> GetSources()
    {
        return sources;
    }

    /// <summary>The sort key of the last geometry with a choice (-1 for the root).</summary>
    internal int GetLastIndex()
    {
        return sources.Count - 1;
    }

    internal bool IsComplete()
    {
        return sources.Count == segments.Length;
    }

    internal double GetCost()
    {
        return cost;
    }

    /// <summary>One child per candidate of the next geometry that every constraint of the designer accepts.</summary>
    internal IEnumerable<SplitNode> GetChildren()
    {
        if (IsComplete())
        {
            return Enumerable.Empty<SplitNode>();
        }
        ScaledGeometryBase next = segments[sources.Count];
        IEnumerable<ZeroValueProvider> candidates = new[] { next.GetData() }.Concat(next.GetProviders()).Where(c => c != null).Distinct();
        return candidates
            .Where(c => !designer.GetConstraints().Any(constraint => !constraint.Accepts(this, next, c)))
            .Select(c => new SplitNode(this, c))
            .ToList();
    }
}
