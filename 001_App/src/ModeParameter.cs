/*
 * Reads values from an OffsetKind source and turns its cached doubles into NumericValue entries
 * rounded to three decimals. A path lookup always yields null. An integer index within range
 * selects one entry. Any other index returns every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ModeParameter : NodeBase
{
    internal ModeParameter(ItemRegistry registry, List<NodeBase> children, string name, Action refresh, Action<NodeBase> onSelected, Action<NodeBase, bool, ChangeArgs> onChanged, bool isEnabled, Action<NodeBase> onRemoved) : base(registry, children, name, refresh, onSelected, onChanged, isEnabled, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994993141));
    }

    internal override object FindValue(string path, RegionBuilder2 region)
    {
        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object source, RegionBuilder2 region, object index, bool flag)
    {
        if (source is OffsetKind)
        {
            OffsetKind offsets = (OffsetKind)source;
            if (offsets.cachedValues != null)
            {
                if (index is int)
                {
                    int position = Convert.ToInt32(index);
                    // An index outside the range falls back to the full list, not to an empty
                    // result. For example, -1 or 5 with five cached values gives all five.
                    if (position >= 0 && offsets.cachedValues.Length > position)
                    {
                        return new object[]
						{
							new NumericValue(Math.Round(offsets.cachedValues[position], 3), 0.5, 1.0, string.Empty, true, true)
						};
                    } else
                    {
                        // This query is deferred, so the array elements are read only when the
                        // result is enumerated.
                        return from x in offsets.cachedValues select new NumericValue(Math.Round(x, 3), 0.5, 1.0, string.Empty, true, true);
                    }
                } else
                {
                    return from x in offsets.cachedValues select new NumericValue(Math.Round(x, 3), 0.5, 1.0, string.Empty, true, true);
                }
            } else
            {
                // A missing cache or a source that is not an OffsetKind gives an empty array,
                // never null.
                return new object[0];
            }
        }
        return new object[0];
    }
}
