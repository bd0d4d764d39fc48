using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A calculation node holding a set of items (CalcerList, Params): the items are kept in an
/// undoable set, so adding and removing them are steps of the context's history.
/// </summary>
[Serializable]
internal abstract partial class IItemSource<T> : CalcerNode, IEnumerable<T>
{
    protected UndoableSet<T> values;

    internal IItemSource(CalcerNode owner, CalcerContext context) : base(owner, context)
    {
        values = new UndoableSet<T>(GetContext(), this);
    }

    internal abstract bool RemoveValue(T value);

    /// <summary>A node made with this list as its owner joins the list.</summary>
    protected override void OnChildCreated(CalcerNode child)
    {
        if (child is T item && this is CalcerList<T> list)
        {
            list.DoAddValue(item);
        }
    }

    /// <summary>A node of the list that is deleted leaves the list (the twin of OnChildCreated).</summary>
    internal override bool ReleaseChild(CalcerNode child)
    {
        return child is T item && Contains(item) && RemoveValue(item);
    }

    internal int Count => values.GetCount();

    internal int ItemCount()
    {
        return values.GetCount();
    }

    internal IEnumerable<T> Items => values;

    internal IEnumerable<T> Entries => values;

    internal int GetCount() => Count;
    internal int CountItems() => Count;
    internal int NextIndex() => Count;
    internal bool ContainsItem(T value) => Contains(value);
    internal bool DoRemoveValue(T value) => RemoveValue(value);
    internal bool RemoveItem(T value) => RemoveValue(value);
    internal bool TryRemove(T value) => RemoveValue(value);

    /// <summary>Removes every item; false when one of them cannot be removed now.</summary>
    internal bool DoClear()
    {
        bool ok = true;
        foreach (T item in new List<T>(values))
        {
            ok &= RemoveValue(item);
        }
        return ok;
    }

    internal bool Clear() => DoClear();
    internal bool ClearItems() => DoClear();
    internal bool ResetItems() => DoClear();

    private int version;

    /// <summary>A number that changes whenever the list or an item it depends on changes.</summary>
    internal int GetVersion()
    {
        return version;
    }

    protected override void OnChanged()
    {
        version++;
        base.OnChanged();
    }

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
