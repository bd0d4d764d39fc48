/*
 * Evaluates a host by reading a key value and the item list from it, then pairing the host's first
 * part with a list item and looking up that item's region list. When the host is a ValuePair, its
 * first part becomes the left side of the new pair; otherwise that side is null. An empty item
 * list yields an empty body set.
 */
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
internal sealed class RegionMatchEvaluator : ValueSourceBase
{
    protected readonly CalcerProperty Key;
    protected readonly ItemKeys Source;

    internal RegionMatchEvaluator(CalcerNode owner, CalcerProperty property, CalcerProperty key)
        : base(owner, property, false, StringDecoder.GetString(994725065))
    {
        Key = key;
        Source = Source;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool ok;

        ValuePair pair;
        Dialogs.ICalcerHost first = null;
        pair = host as ValuePair;
        if (pair != null)
        {
            first = pair.First();
            pair.Second();
        }

        ok = true;

        dynamic keyValue;
        // A failed read of the key or the item list ends evaluation with a null result and false.
        if (!host.TryGetValue2(Key, out keyValue))
        {
            result = null;
            return false;
        }
        OperatorKind kind = keyValue;

        dynamic sourceValue;
        if (!host.TryGetValue2(ItemKeys.ItemList, out sourceValue))
        {
            result = null;
            return false;
        }

        IList items = sourceValue;
        foreach (NamedItem3 item in items)
        {
            ValuePair itemPair = new ValuePair(first, item);
            object found;
            if (!itemPair.TryLookup(NamedItem3.RegionList, out found))
                ok = false;
            // Returns on the first item, passing the lookup output through even when the lookup
            // failed; ok reports that failure.
            result = found;
            return ok;
        }

        result = new Dialogs.BodySet[0];
        return ok;
    }
}
