/*
 * Defines a SourceNode whose TryEvaluate ignores the host and always succeeds with a new, empty
 * list of (string, object[]) sequences; its base gets false for the flag ItemSourceNode passes as
 * multiple.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class EmptySourceNode : SourceNode
{
    internal EmptySourceNode(Context context, Calcer calcer)
        : base(context, calcer, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        List<IEnumerable<(string, object[])>> items = new List<IEnumerable<(string, object[])>>();
        value = items;
        return true;
    }
}
