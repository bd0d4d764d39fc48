using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A calculation node holding a set of items (CalcerList, Params): the items are kept in an
/// undoable set, so adding and removing them are steps of the context's history.
/// </summary>
[Serializable]
internal abstract class IItemSource<T> : CalcerNode, IEnumerable<T>
{
    protected UndoableSet<T> values;

    internal IItemSource(CalcerNode owner, CalcerContext context) : base(owner, context)
    {
        values = new UndoableSet<T>(GetContext(), this);
    }

    internal abstract bool RemoveValue(T value);

    internal int Count => values.GetCount();

    internal int ItemCount()
    {
        return values.GetCount();
    }

    internal IEnumerable<T> Items => values;

    internal bool Contains(T value)
    {
        return values.Contains(value);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
