/*
 * Finds line records in a region, either by name or through the vertex whose primary key is a
 * given scene object, whose arc record is then matched among the line records; misses yield null
 * or an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class MemberLookupNode : NodeBase
{
    internal MemberLookupNode(ItemRegistry registry, List<NodeBase> children, string title, Action refresh, Action<NodeBase> select, Action<NodeBase, bool, ChangeArgs> change, bool flag, Action<NodeBase> remove) : base(registry, children, title, refresh, select, change, flag, remove)
    {
        this.Context = new ResourceKey(21, StringDecoder.GetString(995007714));
    }

    internal override object FindValue(string name, RegionBuilder2 region)
    {
        var records = ItemSource.GetLineRecords(region);
        // String equality is ordinal and case-sensitive; the first match wins and none gives null.
        var matches = records.Where(record => record.GetName() == name);
        var found = matches.FirstOrDefault();
        return found;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object item, RegionBuilder2 region, object tag, bool flag)
    {
        if (item is SceneObject owner)
        {
            var vertices = ItemSource.GetVertices(region);
            // The object cast makes this a reference comparison, so only the very same instance
            // matches.
            var child = vertices.FirstOrDefault(vertex => (object)vertex.GetPrimaryKey() == owner);
            if (child != null)
            {
                // Keeps only records that are the same instance as that vertex's arc record.
                return ItemSource.GetLineRecords(region).Where(record => (object)record == (object)child.GetArcRecord());
            }
        }
        // Reached when the item is no scene object or no vertex matched.
        return new object[] { };
    }
}
