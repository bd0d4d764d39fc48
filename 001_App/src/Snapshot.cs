/*
 * Captures an index with new arrays of the current change records and labeled values, so adding or
 * removing items in the source collections afterwards doesn't alter it; the done flag starts false
 * until MarkDone.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class Snapshot
{
    internal int Index;
    internal ChangeRecord2[] Items;
    internal LabeledValue[] Entries;
    private bool done;

    internal Snapshot(int index, List<ChangeRecord2> items, ObservableCollection<LabeledValue> entries)
    {
        Index = index;
        Items = items.ToArray();
        Entries = entries.ToArray();
        done = false;
    }

    internal bool IsDone() => done;
    internal void MarkDone() => done = true;
}
