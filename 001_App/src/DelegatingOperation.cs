/*
 * Two operations evaluate against a host and both return true. One yields an empty list of
 * name/argument sequences. The other uses the pair's first element as the host, or an empty data
 * source when the host is not a ValuePair, and returns whatever the stored footer source produces
 * for that host.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class EmptyResultOperation : CalcerOperation
{
    internal EmptyResultOperation(OperationOwner b, CalcerProperty e) : base(b, e, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        ValuePair i = b as ValuePair;
        if (i != null)
        {
            i.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<ICalcerHost>());

        }
        bool p = true;
        // A new empty list is made on each call, so callers get a non-null result with no items.
        List<IEnumerable<(string, object[])>> m = new List<IEnumerable<(string, object[])>>();
        e = m;
        return p;
    }

}

[Serializable]
internal sealed class DelegatingOperation : CalcerOperation
{
    private FooterSource footerSource;
    internal DelegatingOperation(OperationOwner b, CalcerProperty e, FooterSource i) : base(b, e, false, StringDecoder.GetString(994725065))
    {
        // The footer source must be non-null, because evaluation calls it without a check.
        footerSource = i;
    }

    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        e = null;
        bool p = true;
        ICalcerHost i;
        ValuePair m = b as ValuePair;
        if (m != null)
        {
            i = m.First();
        }
        else
        {
            // This fallback host has no elements, so GetFooterItems always receives a non-null
            // host.
            i = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        e = footerSource.GetFooterItems(i);
        return p;
    }

}
