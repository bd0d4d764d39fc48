/*
 * Reports a bottom depth for a scene object by finding the frame plan item whose primary key is
 * that object and wrapping its BottomDepth in a NumericValue. Typed text is parsed into the same
 * kind of value. A missing item or a non-positive depth yields an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class BottomDepthNode : NodeBase
{
    internal BottomDepthNode(ItemRegistry registry, List<NodeBase> children, string name, Action changed, Action<NodeBase> selected, Action<NodeBase, bool, ChangeArgs> valueChanged, bool flag, Action<NodeBase> removed)
      : base(registry, children, name, changed, selected, valueChanged, flag, removed)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995008296));
    }

    internal override object FindValue(string text, RegionBuilder2 builder)
    {
        // double.Parse uses the current culture and throws on text that isn't a number.
        return new NumericValue(double.Parse(text), 4.0, 40.0, string.Empty, true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object context, bool flag)
    {
        MatchContext match = new MatchContext();
        // Targets that aren't SceneObject become null here and fall through to the empty result.
        match.owner = target as SceneObject;
        if (match.owner != null)
        {
            // Only the first matching item counts, so any later items with the same owner are
            // ignored.
            FramePlanItem item = Enumerable.FirstOrDefault<FramePlanItem>(Enumerable.Where<FramePlanItem>((IEnumerable<FramePlanItem>)ItemSource.GetVertices(builder), new Func<FramePlanItem, bool>(match.MatchesOwner)));
            if (item != null)
            {
                double depth = item.BottomDepth;
                // Zero or negative depth is treated as unset, so a depth of 0.0 returns an empty
                // array.
                if (depth <= 0.0)
                {
                    return new object[0];
                }
                return new object[] {
                    new NumericValue(depth, 4.0, 40.0, string.Empty, true, true)
                };
            }
        }
        return new object[0];
    }

    private sealed class MatchContext
    {
        public SceneObject owner;

        internal bool MatchesOwner(FramePlanItem item)
        {
            // The casts to object force a reference comparison, so only the same instance matches,
            // not an equal one.
            return (object)item.GetPrimaryKey() == (object)owner;
        }
    }
}
