using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Selection node of label 995007305 (ItemRegistry makes it by the same id under the name ValueNode). It
/// stands in both lists right before SubItemNode (section width), among the section-dimension nodes
/// (width, left depth, bottom depth), so it offers the one section dimension none of them shows: the
/// frame's thickness, in SubItemNode's range and unit.
/// </summary>
[Serializable]
internal sealed class ItemKind14Node : NodeBase
{
    internal ItemKind14Node(ItemRegistry registry, List<NodeBase> children, string name, Action changed, Action<NodeBase> selected, Action<NodeBase, bool, ChangeArgs> valueChanged, bool flag, Action<NodeBase> removed)
      : base(registry, children, name, changed, selected, valueChanged, flag, removed)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995007305));
    }

    internal override object FindValue(string text, RegionBuilder2 builder)
    {
        return new NumericValue(double.Parse(text), 10, 80, StringDecoder.GetString(994829432), true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object context, bool flag)
    {
        if (target is SceneObject owner)
        {
            var item = ItemSource.GetVertices(builder).Where(candidate => ReferenceEquals(candidate.GetPrimaryKey(), owner)).FirstOrDefault();
            // No thickness (zero or less) shows no value, as BottomDepthNode does for its depth.
            if (item != null && item.Thickness > 0.0)
            {
                return new object[] { new NumericValue(item.Thickness, 10, 80, StringDecoder.GetString(994829432), true, true) };
            }
        }
        return new object[0];
    }
}
