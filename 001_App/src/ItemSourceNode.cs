/*
 * Defines a SourceNode that evaluates by having each child of its element set collect result
 * entries into one list. The source is the First() of a ValuePair host, or otherwise an empty data
 * source. Every child runs even after a failure, and the result is the collected array.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ItemSourceNode : SourceNode
{
    private IElementSet elements;

    internal ItemSourceNode(Context context, Calcer calcer, bool multiple, IElementSet elements)
        : base(context, calcer, multiple, StringDecoder.GetString(994725065))
    {
        this.elements = elements;
        this.DoAddValue(elements);
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        ValuePair pair = host as ValuePair;
        ICalcerHost source;
        if (pair != null)
            source = pair.First();
        else
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());

        List<IResultEntry> results = new List<IResultEntry>();
        bool success = true;
        foreach (IChild child in this.elements.GetChildren())
        {
            // One failing child makes TryEvaluate return false, but later children still add their
            // entries.
            if (!child.Collect(source, results, host))
                success = false;
        }

        value = results.ToArray();
        return success;
    }
}
