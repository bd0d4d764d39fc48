using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class LineAngle : NodeBase
{
    internal LineAngle(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onSelected, Action<NodeBase, bool, ChangeArgs> onValueChanged, bool isReadOnly, Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onSelected, onValueChanged, isReadOnly, onRemoved)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995007491));
    }

    internal override object FindValue(string text, RegionBuilder2 region)
    {
        // Parses the text with double.Parse, which throws on non-numeric input, and wraps it in
        // the same 0 to 90 "Axis Direction" value that ResolveValues produces.
        return new NumericValue(double.Parse(text), 0, 90, "Axis Direction", true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 region, object value, bool refresh)
    {
        if (target is SceneObject sceneObject)
        {
            // Matches by reference identity, so only the vertex whose primary key is this exact
            // scene object counts.
            var frame = ItemSource.GetVertices(region).FirstOrDefault(s => ReferenceEquals(s.GetPrimaryKey(), sceneObject));
            if (frame != null)
            {
                // Columns produce no axis angle.
                if (frame.IsColumn()) { return new object[] { }; }
                // Atan2 gives the start-to-end direction in degrees, between -180 and 180, rounded
                // next.
                var axisAngle = Math.Atan2(frame.GetEndPoint().Y - frame.GetStartPoint().Y, frame.GetEndPoint().X - frame.GetStartPoint().X) * 180 / Math.PI;
                axisAngle = Math.Round(axisAngle, 0);
                // Folds the direction onto 0 to 180, since a line is undirected: -30 becomes 150.
                if (axisAngle < 0)
                {
                    axisAngle += 180;
                }
                // Measures the angle to the nearest X-axis direction: 150 becomes 30, 60 stays 60,
                // 180 becomes 0.
                axisAngle = 90 - Math.Abs(90 - axisAngle);
                return new object[] { new NumericValue(axisAngle, 0, 90, "Axis Direction", true, true) };
            }
        }
        // Non-scene targets and unmatched objects yield no values.
        return new object[] { };
    }
}
