/*
 * A resolver that picks the Source item with the lowest CountKey value and returns the PointList
 * of that item's ChildPagesKey entry. If Source has no items, the result is an empty BDSRRIS
 * array, and both paths report success.
 */
using System;
using System.Linq;

[Serializable]
internal sealed class FirstByKeyResolver
: ResolverBase
{
    protected readonly SpecialMarker Source;

    internal FirstByKeyResolver(
        CalcerNode owner,
        CalcerKey key,
        SpecialMarker source)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Source = source;
    }

    internal override bool
    TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        ValuePair pair;
        Dialogs.ICalcerHost first = null;
        pair = host as ValuePair;
        if (pair != null)
        {
            first = pair.First();
            pair.Second();
        }

        // OrderBy is stable, so among items with equal counts the earliest in Source.Items is
        // chosen; FirstOrDefault gives null when there are none.
        var best = Source.Items
            .OrderBy(item => item.GetValue(ValueHolder2.CountKey))
            .FirstOrDefault();

        bool found = true;
        if (best != null)
        {
            NamedItem3 named = best.GetValue(ValueHolder2.ChildPagesKey);
            new ValuePair(
                first, named);
            result = named.GetValue(
                NamedItem3.PointList
            );
            return true;
        }
        result = new Dialogs.BDSRRIS[0];
        return found;
    }
}
