/*
 * Resolves values for one kind of tree node from collections the builder exposes: a name lookup
 * returns a matching rule, and an arc or merger target is mapped to the initial state of its
 * matching measure or vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class SymbolNode : NodeBase {
    internal SymbolNode(ItemRegistry registry, List<NodeBase> children, string name, Action refresh, Action<NodeBase> add, Action<NodeBase, bool, ChangeArgs> change, bool flag, Action<NodeBase> remove)
        : base(registry, children, name, refresh, add, change, flag, remove) {
        Context = new ResourceKey(21, StringDecoder.GetString2(994992499));
    }

    internal override object FindValue(string name, RegionBuilder2 builder) {
        var match = builder.GetSource().SeismicRules.Where(rule => rule.ReadName() == name).FirstOrDefault();
        // Yields null when no rule's read name equals the given name.
        return match ?? null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object index, bool flag) {
        if (target is ArcEntity arc)
        {
            // The first measure whose primary key is this same arc instance wins; later matches are
            // ignored.
            var match = ItemSource.GetMeasures(builder).Where(measure => measure.GetPrimaryKey() == arc).FirstOrDefault();
            // A match lacking an initial state does not return early, so control continues to the
            // merger check and may end with the empty result.
            if (match != null && match.InitialState != null) {
                return new object[] { match.InitialState };
            }
        }

        if (target is NodeMerger merger) {
            var match = ItemSource.GetVertices(builder).Where(vertex => vertex.SourceObject == merger).FirstOrDefault();
            if (match != null && match.InitialState != null) {
                return new object[] { match.InitialState };
            }
        }

        // Reached when the target is neither kind, or when no match has an initial state.
        return new object[0];
    }
}
