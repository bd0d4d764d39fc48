/*
 * Yields, for a scene object, one numeric result computed from its matching positive measure, or
 * nothing; construction passes all wiring to NodeBase and only sets Context, and FindValue parses
 * typed text back into a value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MathNet.Numerics.Distributions;
using devDept.Geometry;
using devDept.Eyeshot;
using System.Windows.Documents;
using System.Runtime;

namespace Auto_ETABS_v18.src.VMODEL
{
    [Serializable]
    internal sealed class CalculatedResultNode : NodeBase
    {
        internal CalculatedResultNode(ItemRegistry registry, List<NodeBase>
        children, string title, Action refresh, Action<NodeBase> select, Action<NodeBase, bool,
        ChangeArgs> notify, bool flag, Action<NodeBase> remove) : base(registry, children, title, refresh, select, 
        notify, flag, remove)
        {
            Context = new ResourceKey(21, StringDecoder.GetString(994992276));
        }
        internal override object FindValue(string text, RegionBuilder2 region)
        {
            // Double.Parse follows the current culture and throws on non-numeric text.
            return new NumericValue(Double.Parse(text), 4, 25, StringDecoder.GetString(995008381), true, true);
        }
        protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object source, RegionBuilder2 region, object
        context, bool refresh)
        {
            SceneObject target = source as SceneObject;
            if (target != null)
            {
                // Casting to object makes this a reference comparison: only a key that is this
                // same SceneObject instance matches, and the first match wins.
                DynamicValue measure = ItemSource.GetPositiveMeasures(region).Where(item => (object)item.GetPrimaryKey() == target).FirstOrDefault();
                if (measure != null)
                {
                    // For example, Elevation 3, Margin 2, Tolerance 4 gives 3*10*2/4 = 15.
                    double value = measure.Elevation * 10 * measure.Margin / measure.Tolerance;
                    // Zero or negative results give an empty sequence, like a missing measure or a
                    // source that is not a scene object.
                    if (value <= 0)
                    {
                        return new object[]
                        {
                        };
                    }
                    return new object[]
                    {
                        new NumericValue(value, 2.0 / 3, 5, 
                        measure.Margin + StringDecoder.GetString(994823860) + measure.Elevation * 10 + StringDecoder.GetString(994992969) + measure.Tolerance, true, false)
                    };
                }
            }
            return new object[]
            {
            };
        }
    }
}
