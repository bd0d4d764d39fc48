/*
 * Resolves a node's final-state value for a target object in a node tree. An arc entity is matched
 * to a measure, and a node merger is matched to a vertex. Either way the match's FinalState comes
 * back as a one-element sequence. FindValue separately looks up wind rules by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class FinalStateNode
    : NodeBase
{
    internal FinalStateNode(
        ItemRegistry registry,
        System.Collections.Generic.List<NodeBase> children,
        string name,
        System.Action onChanged,
        Action<NodeBase> onAdded,
        Action<NodeBase, bool,
            ChangeArgs> onStateChanged,
        bool isEnabled,
        Action<NodeBase> onRemoved)
        : base(registry, children, name, onChanged, onAdded, onStateChanged, isEnabled, onRemoved)
    {
        // After the base constructor stores the shared arguments, Context is set to a fixed key
        // built from a constant code and a decoded string.
        Context = new ResourceKey(
            ((byte)21),
            StringDecoder.GetString(((int)994992224)));
    }

    internal override object FindValue(
        string name,
        RegionBuilder2 builder)
    {
        // FirstOrDefault takes the first wind rule whose name equals the argument exactly, so
        // duplicate names resolve to the earliest rule, and the result is null when none match.
        var match = builder.GetSource().WindRules.Where(
            a => a.GetName() == name).FirstOrDefault();
        return match == null ? null : match;
    }

    protected override System.Collections.Generic.IEnumerable<object>
        ResolveValues(
        ViewDisplayState state,
        object target,
        RegionBuilder2 builder,
        object index,
        bool recursive)
    {
        var arc = target as ArcEntity;
        if (arc != null)
        {
            // Casting to object makes == compare references, so a measure matches only when its
            // primary key is this very arc instance.
            var measure = ItemSource.GetMeasures(builder)
                .Where(a => (object)a.GetPrimaryKey() == arc).FirstOrDefault();
            if (measure != null && measure.FinalState != null)
            {
                return new object[] { measure.FinalState };
            }
        }

        // This check is reached when the target is not an arc, or when the arc had no matching
        // measure or its FinalState was null.
        var merger = target as NodeMerger;
        if (merger != null)
        {
            var vertex = ItemSource.GetVertices(builder)
                .Where(a => (object)a.GetPrimaryKey() == merger).FirstOrDefault();
            if (vertex != null && vertex.FinalState != null)
            {
                return new object[] { vertex.FinalState };
            }
        }

        // Returning an empty array rather than null lets callers enumerate the result without a
        // null check.
        return new object[0];
    }
}
