/*
 * Tree node that looks up rules by name in the builder's source and shows an arc entity's ratio as
 * one rounded numeric value compared against the arc's limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class RoundedRatioNode : NodeBase {
    internal RoundedRatioNode(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onAdded, Action<NodeBase, bool, ChangeArgs> onUpdated, bool flag, Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onAdded, onUpdated, flag, onRemoved) {
        Context = new ResourceKey(21, StringDecoder.GetString(994992420));
    }

    internal override object FindValue(string name, RegionBuilder2 builder) {
        // Takes the first rule whose name matches exactly, or null when none does.
        NamedItem4 item = builder.GetSource().SeismicRules.Where(i => i.ReadName() == name).FirstOrDefault();
        if (item != null) { return item; }
        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object source, RegionBuilder2 builder, object context, bool flag) {
        ArcEntity arc = source as ArcEntity;
        // Negative ratios and non-arc sources give no values; otherwise 0.123456 rounds to 0.1235,
        // and the label picks the first string only when the ratio strictly exceeds the limit.
        if (arc != null && arc.Ratio >= 0) { return new object[] { new NumericValue(Math.Round(arc.Ratio, 4), 0, arc.Limit, arc.Ratio > arc.Limit ? StringDecoder.GetString(994992601) : StringDecoder.GetString(994817972), true, true) }; }
        return new object[0];
    }
}
