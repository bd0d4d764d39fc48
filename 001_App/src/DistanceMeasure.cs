/*
 * Reports the straight-line length of the frame plan item tied to a scene object as a rounded
 * numeric value. It finds the item by matching the target against each item's primary key, and
 * parses typed text into the same value form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class DistanceMeasure : NodeBase
{
    internal DistanceMeasure(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onSelected, Action<NodeBase, bool, ChangeArgs> onStateChanged, bool isEnabled, Action<NodeBase> onRemoved)
        : base(registry, children, name, onChanged, onSelected, onStateChanged, isEnabled, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994793043));
    }

    internal override object FindValue(string text, RegionBuilder2 builder)
    {
        // double.Parse throws on non-numeric text and reads it with the current culture.
        return new NumericValue(double.Parse(text), 1d, 10d, StringDecoder.GetString(994830532), true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object context, bool isPreview)
    {
        SceneObject sceneObject = target as SceneObject;
        if (sceneObject != null)
        {
            // The match uses reference identity, not Equals, and the first match wins.
            FramePlanItem item = ((IEnumerable<FramePlanItem>)ItemSource.GetVertices(builder))
                .Where(candidate => ReferenceEquals(candidate.GetPrimaryKey(), sceneObject))
                .FirstOrDefault();
            if (item != null)
            {
                // Points 250 apart give 2.5, which is then rounded to two decimals.
                double length = item.GetStartPoint().DistanceTo(item.GetEndPoint()) / 100d;
                length = Math.Round(length, 2);
                return new object[] { new NumericValue(length, 1d, 10d, StringDecoder.GetString(994830532), true, true) };
            }
        }
        // An empty result means the target is not a SceneObject or no item matched.
        return new object[0];
    }
}
