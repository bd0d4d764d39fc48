/*
 * Supplies square-metre values for a node bound to a fixed resource key. FindValue turns text into
 * a value, and ResolveValues derives one from the first matching vertex of the current area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class LinkedItemResolver : NodeBase
{
    internal LinkedItemResolver(ItemRegistry building, List<NodeBase> myList, string name, Action onClose, Action<NodeBase> select, Action<NodeBase, bool, ChangeArgs> loadAsDrop, bool load, Action<NodeBase> onEditCurve)
        : base(building, myList, name, onClose, select, loadAsDrop, load, onEditCurve)
    {
        Context = new ResourceKey(21, "Elevator core location");
    }

    internal override object FindValue(string elem, RegionBuilder2 fr)
    {
        // double.Parse throws on text that is not a number, and it reads the text using the
        // current culture.
        return new NumericValue(double.Parse(elem), 4, 25, "m²", true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState ds, object b, RegionBuilder2 currArea, object element, bool forced)
    {
        if (b is SceneObject owner)
        {
            // The casts to object make this a reference-identity match against the owner.
            var LevelsChosen = ItemSource.GetVertices(currArea).Where(i => (object)i.GetPrimaryKey() == (object)owner);
            var Bldg_Levels = LevelsChosen.FirstOrDefault();

            if (Bldg_Levels != null)
            {
                // For example, a RightDepth of 2.5 gives 25.
                double area = (Bldg_Levels.RightDepth * 10);

                // An area of zero or less yields an empty sequence.
                return area <= 0 ? new object[] { } :
                    new object[] { new NumericValue(area, 4, 25, "m²", true, true) };
            }
        }

        return new object[] { };
    }
}
