/*
 * Builds a node's value list from the region's circle records and looks records up by name.
 * ResolveValues keeps those records that also appear among a scene object's child groups, leaving
 * out the source's active item. FindValue returns the first record with the given name.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

[System.SerializableAttribute()]
internal sealed class SymbolNode2 : NodeBase {
    internal SymbolNode2(ItemRegistry registry, System.Collections.Generic.List<NodeBase> children, string title, System.Action action, System.Action<NodeBase> onSelected, System.Action<NodeBase, bool, ChangeArgs> onChanged, bool expanded, System.Action<NodeBase> onRemoved) : 
            base(registry, children, title, action, onSelected, onChanged, expanded, onRemoved) {
        Context = new ResourceKey(21, StringDecoder.GetString(995008223));
    }
    protected override System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object item, RegionBuilder2 region, object context, bool refresh) {
        var target = item as SceneObject;
        if ((target != null)) {
            // The entity is picked by comparing its primary key with target using ==, and the
            // first match wins.
            var member = ItemSource.GetEntities(region).FirstOrDefault(ba => (ba.GetPrimaryKey() == target));
            if ((member != null)) {
                var records = ItemSource.GetCircleRecords(region);
                // The target's ChildrenProperty is read through the matched entity, giving the
                // candidate groups.
                System.Collections.IList linked = member.EvaluateQuery(target, new QueryKey[] { SceneObject.ChildrenProperty });
                var shared = new System.Collections.Generic.List<MaterialGroup>();
                // Every element of the linked list is cast to MaterialGroup, so a different element
                // type throws here.
                foreach (MaterialGroup record in linked) {
                    if ((record != region.GetSource().GetActiveItem())) {
                        shared.Add(record);
                    }
                }
                // Intersect keeps the records' order and drops duplicates, so a group listed twice
                // appears once.
                return records.Intersect(shared);
            }
        }
        // A null or non-SceneObject item, or no matching entity, gives an empty sequence.
        return new object[0];
    }
    internal override object FindValue(string name, RegionBuilder2 region) {
        // Names are matched exactly with ==, and with no match FindValue returns null.
        var matches = ItemSource.GetCircleRecords(region).Where(record => record.GetName() == name);
        var found = matches.FirstOrDefault();
        if ((found != null)) {
            return found;
        }
        return null;
    }
}
#pragma warning restore 1591
