/*
 * Supplies numeric values for a script node: typed text is parsed straight into a NumericValue,
 * while a SceneObject item is matched to a region vertex and reports that vertex's awwu value when
 * its key is a NodeMerger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Converters;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
[System.Serializable()]
internal sealed class ScriptNode : NodeBase
{
    internal ScriptNode(ItemRegistry registry, System.Collections.Generic.List<NodeBase> nodes, string title, System.Action refresh, System.Action<NodeBase> select, System.Action<NodeBase, bool, ChangeArgs> change, bool flag, System.Action<NodeBase> remove) : base(registry, nodes, title, refresh, select, change, flag, remove)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995008113));
    }
    internal override object FindValue(string text, RegionBuilder2 region)
    {
        // double.Parse uses the current culture and throws on non-numeric text; there is no
        // fallback value.
        return new NumericValue(double.Parse(text), 0.4, 1, string.Empty, true, true);
    }
    protected override System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object item, RegionBuilder2 region, object context, bool flag)
    {
        if (item is SceneObject div)
        {
            // The cast to object makes this a reference comparison, so only the exact item
            // instance matches.
            var lateralLoad = ItemSource.GetVertices(region)
                .Where(v => (object)v.GetPrimaryKey() == div)
                .FirstOrDefault();

            if (lateralLoad != null)
            {
                if (lateralLoad.GetPrimaryKey() is NodeMerger xSpan)
                {
                    // Negative awwu yields an empty result; otherwise it is rounded to three
                    // decimals, e.g. 1.23456 becomes 1.235.
                    if (xSpan.awwu >= 0)
                    {
                        return new object[]
                        {
                            new NumericValue(Math.Round(xSpan.awwu, 3), 0.5, 1, string.Empty, true, true)
                        };
                    }
                }
            }
            else { return new object[0]; }
        }
        else { return new object[0]; }
        return new object[0];
    }
}
