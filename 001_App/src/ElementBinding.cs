/*
 * Resolves targets to the entity records of the item source for a given builder. FindValue looks
 * records up by name, and ResolveValues maps a relation, placeholder or constraint to records
 * through the measure or block whose primary key is that same target object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ElementBinding : NodeBase
{
    internal ElementBinding(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onSelected, Action<NodeBase, bool, ChangeArgs> onUpdated, bool isEnabled, Action<NodeBase> onRemoved)
        : base(registry, children, name, onChanged, onSelected, onUpdated, isEnabled, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994992149));
    }

    internal override object FindValue(string name, RegionBuilder2 builder)
    {
        // Returns the first record whose name matches exactly, or null when none does.
        EntityRecord record = ItemSource.GetEntityRecords(builder).FirstOrDefault(r => r.GetName() == name);
        if (record != null)
            return record;
        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object mode, bool flag)
    {
        // Any mode that is not a boxed int leaves side at 0, which selects both ends below.
        int side = 0;
        if (mode is int value)
            side = value;

        EntityRelation relation = target as EntityRelation;
        if (relation != null)
        {
            // Matching is by reference, and the first matching measure wins; when none matches,
            // the code falls through to the later checks.
            DynamicValue measure = ItemSource.GetMeasures(builder).FirstOrDefault(v => ReferenceEquals(v.GetPrimaryKey(), relation));
            if (measure != null)
                return ItemSource.GetEntityRecords(builder).Where(r => ReferenceEquals(r, measure.GetFinish()));
        }

        IPlaceholder placeholder = target as IPlaceholder;
        if (placeholder != null)
        {
            DynamicValue measure = ItemSource.GetMeasures(builder).FirstOrDefault(v => ReferenceEquals(v.GetPrimaryKey(), placeholder));
            if (measure != null)
                return ItemSource.GetEntityRecords(builder).Where(r => ReferenceEquals(r, measure.GetFinish()));
        }

        ConstraintKind constraint = target as ConstraintKind;
        if (constraint != null)
        {
            List<EntityRecord> matches = new List<EntityRecord>();
            SegmentProfile segment = ItemSource.GetBlocks(builder).FirstOrDefault(b => ReferenceEquals(b.GetPrimaryKey(), constraint));
            if (segment != null)
            {
                EntityRecord[] records = ItemSource.GetEntityRecords(builder);
                // Side 1 yields only EndMark, side 2 only StartMark, and 0 yields both with
                // EndMark first. Any other value returns an empty list.
                if (side == 0 || side == 1)
                    matches.AddRange(records.Where(r => ReferenceEquals(r, segment.EndMark)));
                if (side == 0 || side == 2)
                    matches.AddRange(records.Where(r => ReferenceEquals(r, segment.StartMark)));
                return matches;
            }
        }

        // A target with no match returns an empty array, not null.
        return new object[0];
    }
}
