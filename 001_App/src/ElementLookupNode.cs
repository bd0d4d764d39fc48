/*
 * Declares two serializable types. ElementLookupNode looks up a named seismic rule from the
 * builder's source and turns a non-negative ArcEntity value into one rounded NumericValue.
 * ValuePairCommand calls both steps on a ValuePair host and yields an empty body set on every
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ElementLookupNode : NodeBase
{
    internal ElementLookupNode(ItemRegistry b, List<NodeBase> e, string i,
        Action m, Action<NodeBase> p, Action<NodeBase, bool, ChangeArgs> r,
        bool s, Action<NodeBase> x)
        : base(b, e, i, m, p, r, s, x)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994992609));
    }

    internal override object FindValue(string b, RegionBuilder2 e)
    {
        // Takes the first rule whose name equals b exactly. It yields null when nothing matches or
        // the list is empty.
        NamedItem4 arz =
            System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(e.GetSource().SeismicRules,
                x => x.GetName() == b));
        return arz != null ? (object)arz : null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState b, object e, RegionBuilder2 i, object m, bool p)
    {
        ArcEntity r = e as ArcEntity;
        // Non-ArcEntity inputs and negative values give an empty sequence. For example, 2.34567
        // rounds to 2.346.
        if (r != null && r.Value >= 0.0)
        {
            return new object[]
            {
                new NumericValue(Math.Round(r.Value, 3), 0.5, 1.0, string.Empty, r.Tag, true)
            };
        }
        return new object[0];
    }
}

[Serializable]
internal sealed class ValuePairCommand : ValueSourceBase
{
    protected readonly SchemaHost Target;

    internal ValuePairCommand(CommandContext b,
        CalcerKey e, SchemaHost i)
        : base(b, e, false, StringDecoder.GetString(994725065))
    {
        Target = i;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost b, out object e)
    {
        ValuePair ce = b as ValuePair;
        if (ce != null)
        {
            // Both calls run only when b is a ValuePair. Their results are discarded and never
            // reach e.
            ce.First();
            ce.Second();
        }
        e = new Dialogs.BodySet[0];
        return true;
    }
}
