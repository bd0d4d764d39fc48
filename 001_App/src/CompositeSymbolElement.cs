/*
 * Gathers the outline segments of every child in the stored element set into one array when
 * evaluated. The host passed to TryEvaluate decides which data source the children read from.
 */
using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// Collects the outline segments of every child of an element set.
/// </summary>
[Serializable]
internal sealed class CompositeSymbolElement : SegmentSourceBase
{
    private IElementSet elementSet;

    internal CompositeSymbolElement(ModelNode owner, ParameterKey key, bool isLocked, IElementSet elements)
        : base(owner, key, isLocked, StringDecoder.GetString(994725065))
    {
        elementSet = elements;
        DoAddValue(elements);
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ValuePair pair = host as ValuePair;
        ICalcerHost source;
        if (pair != null)
        {
            // When the host is a ValuePair, its first item becomes the data source handed to every
            // child.
            source = pair.First();
            pair.Second();
        }
        else
        {
            // Any other host gives the children an empty data source with no inputs.
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        List<IBeamSpec> segments = new List<IBeamSpec>();
        bool success = true;
        // A child that fails only clears the success flag, so the remaining children still add
        // their segments. An empty set gives an empty array and true.
        foreach (IChild child in elementSet.GetChildren())
        {
            if (!child.TryAddSegments(source, segments, host, NamedItem3.Inherited))
            {
                success = false;
            }
        }

        result = segments.ToArray();
        return success;
    }
}
