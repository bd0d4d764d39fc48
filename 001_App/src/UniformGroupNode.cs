/*
 * A processing node over a list of scaled features that checks whether features sharing an index
 * agree on value bounds. Features are grouped by GetIndex(), and within a group only those whose
 * sort key is at most the node's last index count. Each counted feature's sort key selects a
 * ValueHolder from the node's sources, and the holder's inner minimum and maximum are compared.
 * The node accepts only if every group has one distinct minimum and one distinct maximum.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class UniformGroupNode : ProcessorBase
{
    private List<ScaledFeature> features;

    public UniformGroupNode(FrameSectionDesigner designer, List<ScaledFeature> features) : base(designer)
    {
        this.features = features;
    }

    /// <summary>
    /// The features themselves are returned as the children.
    /// </summary>
    internal override IEnumerable<IndexedNode> GetChildren()
    {
        return this.features;
    }

    internal override void Refresh()
    {
    }

    /// <summary>
    /// Example: a group whose two candidate sources have minimums 0 and 0 and maximums 10 and 20
    /// yields two distinct maximums and is rejected. A group with no candidates passes.
    /// </summary>
    internal override bool Accepts(SplitNode node)
    {
        foreach (IGrouping<int, ScaledFeature> group in this.features.GroupBy((ScaledFeature feature) => feature.GetIndex()))
        {
            IEnumerable<ScaledFeature> candidates = from feature in @group
                                                    where feature.GetSortKey() <= node.GetLastIndex()
                                                    select feature;
            if (candidates.Select((ScaledFeature feature) => ((ValueHolder)node.GetSources()[feature.GetSortKey()]).GetInner().GetMinValue()).Distinct().ToArray().Length > 1)
            {
                return false;
            }
            if (candidates.Select((ScaledFeature feature) => ((ValueHolder)node.GetSources()[feature.GetSortKey()]).GetInner().GetMaxValue()).Distinct().ToArray().Length > 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same check as above, but the provider's bounds also join each group's comparison.
    /// </summary>
    internal override bool Accepts(SplitNode node, IndexedNode child, ZeroValueProvider provider)
    {
        foreach (IGrouping<int, ScaledFeature> group in this.features.GroupBy((ScaledFeature feature) => feature.GetIndex()))
        {
            IEnumerable<ScaledFeature> candidates = from feature in @group
                                                    where feature.GetSortKey() <= node.GetLastIndex()
                                                    select feature;
            // The provider's minimum is prepended, so a group with no candidates passes trivially,
            // while any candidate must match the provider's minimum; the maximum check below works
            // the same way.
            if ((from value in Enumerable.Repeat(((ValueHolder)provider).GetInner().GetMinValue(), 1).Concat(candidates.Select((ScaledFeature feature) => ((ValueHolder)node.GetSources()[feature.GetSortKey()]).GetInner().GetMinValue()))
                 select value).Distinct().ToArray().Length > 1)
            {
                return false;
            }
            if ((from value in Enumerable.Repeat(((ValueHolder)provider).GetInner().GetMaxValue(), 1).Concat(candidates.Select((ScaledFeature feature) => ((ValueHolder)node.GetSources()[feature.GetSortKey()]).GetInner().GetMaxValue()))
                 select value).Distinct().ToArray().Length > 1)
            {
                return false;
            }
        }
        return true;
    }
}
