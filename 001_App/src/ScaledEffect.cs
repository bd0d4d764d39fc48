/*
 * Turns either parsed text or a scene object's first positive measure into a NumericValue, scaling
 * the measure's elevation by ten; both paths build the value with the same settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ScaledEffect : NodeBase
{
    internal ScaledEffect(ItemRegistry row, List<NodeBase> all, string type,
        Action action, Action<NodeBase> nodeAction, Action<NodeBase, bool, ChangeArgs> navigateAction,
        bool flag, Action<NodeBase> secondNodeAction) : base(row, all, type, action, nodeAction, navigateAction, flag, secondNodeAction)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994992334));
    }

    internal override object FindValue(string text, RegionBuilder2 region)
    {
        // double.Parse uses the current culture and throws on text that is not a number.
        return new NumericValue(double.Parse(text), 4, 25, StringDecoder.GetString(995008381), true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 region, object context, bool p)
    {
        var owner = target as SceneObject;
        if (owner != null)
        {
            // Matches by reference identity, so an equal but distinct key object is not found.
            var st = ItemSource.GetPositiveMeasures(region).FirstOrDefault(j =>

               ReferenceEquals(j.GetPrimaryKey(), owner));

            if (st != null)
            {
                // For example, an elevation of 0.5 gives 5.
                double nd = st.Elevation * 10;
                // A zero or negative scaled value gives an empty result, the same as when no
                // measure matches.
                if (nd <= 0) return new object[] { };
                return new object[] { new NumericValue(nd, 4, 25, StringDecoder.GetString(995008381), true, true) };
            }
        }
        return new object[] { };
    }
}
