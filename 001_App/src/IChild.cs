using System.Collections.Generic;
using Dialogs;

/// <summary>
/// A child of an element set: the item it stands for, and what it adds to the lists a
/// calculation over the set gathers (each call false when the child cannot give its part).
/// </summary>
internal interface IChild
{
    object GetItem();

    bool Collect(ICalcerHost source, List<IResultEntry> results, ICalcerHost host);

    bool Collect(ICalcerHost source, EntityRegistry registry, ICalcerHost host);

    bool TryAddSegments(ICalcerHost source, List<IBeamSpec> segments, ICalcerHost host, CalcerKey key);
}
