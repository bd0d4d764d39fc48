/*
 * Shows an angle read from a DynamicValue measure as a whole number folded into 0 to 180, wrapped
 * in the same kind of NumericValue that FindValue builds from typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;


[Serializable]
internal sealed class NormalizedAngle : NodeBase
{


    internal NormalizedAngle(ItemRegistry b, List<NodeBase> e, string i, Action m, Action<NodeBase> p, Action<NodeBase, bool, ChangeArgs> r, bool s, Action<NodeBase> x) : base(b, e, i, m, p, r, s, x)

    {

        Context = new ResourceKey(21, StringDecoder.GetString(994992961));
    }

    internal override object FindValue(string b, RegionBuilder2 e)
    {

        // double.Parse uses the current culture and throws on non-numeric text; the parsed value
        // is neither rounded nor folded.
        return new NumericValue(double.Parse(b), 0, 180, StringDecoder.GetString(995007540), true, true);
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState b, object e, RegionBuilder2 i, object m, bool p)
    {

        IFlaggedElement source = e as IFlaggedElement;
        if (source != null
           )
        {

            DynamicValue value = ItemSource.GetMeasures(i).Where(candidate => candidate.
GetPrimaryKey() == source).FirstOrDefault();
            if (value != null
)
            {

                // The unboxing cast throws unless EvaluateQuery returns a boxed double.
                double angle = (double)value.EvaluateQuery(source, new CalcerKey[] { EntityRelation.OverrideRequestedTasks });
                angle = Math.Round(angle, 0
  );
                // Folding steps by 180: -30 becomes 150 and 200 becomes 20, while 360 stops at 180
                // because only values above 180 are reduced.
                for (; angle < 0;
   angle += 180
   ) ;
                for (; angle > 180;
   angle -= 180
   ) ;
                return new object[] { new NumericValue(angle, 0, 180, StringDecoder.GetString(995007540), true, true) };
            }

        }

        return new object[] { };
    }

}
