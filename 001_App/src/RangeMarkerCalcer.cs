/*
 * Produces bounded numeric values. FindValue parses text with fixed bounds of 10 to 80.
 * ResolveValues maps a scene object to its column's layer value, bounded by the minimum and
 * maximum over all layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class RangeMarkerCalcer : NodeBase
{
    internal RangeMarkerCalcer(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onAdded, Action<NodeBase, bool, ChangeArgs> onUpdated, bool isReadOnly, Action<NodeBase> onRemoved)
        : base(registry, children, name, onChanged, onAdded, onUpdated, isReadOnly, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995007925));
    }

    internal override object FindValue(string value1, RegionBuilder2 Analyzer)
    {
        // double.Parse uses the current culture and throws on text that is not a number.
        return new NumericValue(double.Parse(value1), 10d, 80d, StringDecoder.GetString(994829432), true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState story, object component, RegionBuilder2 Analyzer, object _12_groups, bool interval_basedGroups_)
    {
        if (component is SceneObject diaphragm)
        {
            // The match is by reference on the primary key, and only the first match is used.
            FramePlanItem storyVerticalElement = ItemSource.GetVertices(Analyzer).Where(z => ReferenceEquals(z.GetPrimaryKey(), diaphragm)).FirstOrDefault();
            if (storyVerticalElement != null && storyVerticalElement.IsColumn())
            {
                Dictionary<FramePlanItem, double> vertical_drifts_ = ItemSource.GetVertexLayers(Analyzer);
                // The indexer throws if the column is missing from the layer map. For example,
                // layers {2, 5, 9} with this column at 5 give value 5 with bounds 2 and 9.
                double storyRelDispl = vertical_drifts_[storyVerticalElement];
                double minD = vertical_drifts_.Values.Min();
                double maxD = vertical_drifts_.Values.Max();
                return [new NumericValue(storyRelDispl, minD, maxD, string.Empty, true)];
            }
        }
        // Non-scene objects, unmatched vertices and non-column vertices yield an empty sequence.
        return [];
    }
}
