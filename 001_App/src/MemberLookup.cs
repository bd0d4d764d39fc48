/*
 * Finds records held by ItemSource for a region. FindValue looks a name up in text, dimension and
 * solid records, in that order. ResolveValues takes an element, finds the measure or block whose
 * primary key is that same object, and returns the records that are identical to its Finish, Hatch
 * or Template.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class MemberLookup : NodeBase
{
    internal MemberLookup(ItemRegistry registry, System.Collections.Generic.List<NodeBase> children, string name, System.Action onChanged, System.Action<NodeBase> onAdded, System.Action<NodeBase, bool, ChangeArgs> onStateChanged, bool flag, System.Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onAdded, onStateChanged, flag, onRemoved)
    {
        // Each instance gets the same Context, built from 21 and a decoded string.
        Context = new ResourceKey(21, StringDecoder.GetString(995007598));
    }

    /// <summary>
    /// Text records take precedence, so a dimension or solid record with the same name is never
    /// returned; null if none of the three sets holds the name.
    /// </summary>
    internal override object FindValue(string name, RegionBuilder2 region)
    {
        var a = ItemSource.GetTextRecords(region).Where(item => item.ReadName() == name).FirstOrDefault();
        if (a != null)
        {
            return a;
        }
        var v = ItemSource.GetDimensionRecords(region).Where(item => item.ReadName() == name).FirstOrDefault();
        if (v != null)
        {
            return v;
        }
        var va = ItemSource.GetSolidRecords(region).Where(item => item.ReadName() == name).FirstOrDefault();
        if (va != null)
        {
            return va;
        }

        return null;
    }
    protected override System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object element, RegionBuilder2 region, object index, bool flag)
    {
        if (element is IFlaggedElement)
        {
            var identificationName = (element as IFlaggedElement);
            // The key is compared by reference after casting to object, so an equal but distinct
            // key object does not match.
            var va = ItemSource.GetMeasures(region).Where(id => (object)id.GetPrimaryKey() == identificationName).FirstOrDefault();
            // Returns a lazy query of the text records that are the same object as the measure's
            // Finish.
            if (va != null) return ItemSource.GetTextRecords(region).Where(b2 => (object)b2 == (object)va.Finish);
        }
        else if (element is IPlaceholder)
        {
            var identificationName = (element as IPlaceholder);
            var va = ItemSource.GetMeasures(region).Where(id => (object)id.GetPrimaryKey() == identificationName).FirstOrDefault();
            if (va != null) return ItemSource.GetTextRecords(region).Where(b2 => (object)b2 == (object)va.Finish);
        }
        else if (element is AreaRef)
        {
            var identificationName = (element as AreaRef);
            var va = ItemSource.GetMeasures(region).Where(id => (object)id.GetPrimaryKey() == identificationName).FirstOrDefault();
            // AreaRef uses Hatch and dimension records instead of Finish and text records.
            if (va != null) return ItemSource.GetDimensionRecords(region).Where(b2 => (object)b2 == (object)va.Hatch);
        }
        else if (element is ConstraintKind)
        {
            var identificationName = (element as ConstraintKind);
            // ConstraintKind searches blocks rather than measures and matches solid records
            // against Template.
            var va = ItemSource.GetBlocks(region).Where(id => (object)id.GetPrimaryKey() == identificationName).FirstOrDefault();
            if (va != null) return ItemSource.GetSolidRecords(region).Where(b2 => (object)b2 == (object)va.Template);
        }

        // Reached for unmatched types, or when no measure or block is keyed by the element; an
        // element implementing both IFlaggedElement and IPlaceholder only ever tries the first
        // branch.
        return new object[0];
    }
}
