/*
 * Resolves lookups to arc records from ItemSource for a region: FindValue matches by name, while
 * ResolveValues maps a SceneObject to its frame plan item and then to that item's arc record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class NodeLookupScope : NodeBase
{
    internal NodeLookupScope(
        ItemRegistry registry,
        List<NodeBase> children,
        string name,
        Action onChanged,
        Action<NodeBase> onAdded,
        Action<NodeBase, bool, ChangeArgs> onNodeChanged,
        bool isReadOnly,
        Action<NodeBase> onRemoved)
        : base(registry, children, name, onChanged, onAdded, onNodeChanged, isReadOnly, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995007689));
    }

    internal override object FindValue(string name, RegionBuilder2 region)
    {
        // With duplicate names, only the first record in GetArcRecords order is returned; with no
        // match, null.
        ArcRecord record = ItemSource.GetArcRecords(region)
            .Where(item => item.GetName() == name)
            .FirstOrDefault();
        if (record != null)
        {
            return record;
        }
        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 region, object context, bool includeAll)
    {
        SceneObject owner = target as SceneObject;
        if (owner != null)
        {
            FramePlanItem[] planItems = ItemSource.GetVertices(region);
            // Matching uses reference identity, so an equal but distinct key object does not
            // match.
            FramePlanItem planItem = planItems
                .Where(item => ReferenceEquals(item.GetPrimaryKey(), owner))
                .FirstOrDefault();
            if (planItem != null)
            {
                // The filter is deferred, so planItem.GetArcRecord() is compared only when the
                // result is enumerated.
                return ItemSource.GetArcRecords(region)
                    .Where(record => ReferenceEquals(record, planItem.GetArcRecord()));
            }
        }
        // Callers get an empty sequence, not null, for non-SceneObject targets or unmatched
        // objects.
        return new object[0];
    }
}
