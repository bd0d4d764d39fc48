/*
 * A resolver whose evaluation always succeeds with a new, empty list of row sequences, whatever
 * host it is given; a ValuePair host has First() called, but that value does not shape the result.
 */
using System;

[Serializable]
internal sealed class
EmptyListResolver :
    ResolverBase
{
    internal EmptyListResolver(
        CalcerNode owner,
        CalcerKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool
    TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        ValuePair pair =
            host as ValuePair;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource();
        }

        const bool success = true;
        var rows = new System.Collections.Generic.List<
            System.Collections.Generic.IEnumerable<
                System.ValueTuple<string, object[]>>>();
        // A new list is returned on each call, so callers never share one instance.
        result = rows;
        return success;
    }
}
