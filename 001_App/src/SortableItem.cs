/*
 * Wraps a named contents sequence with an id taken from a static counter, so items sort in
 * construction order, plus a lock flag that only SetContentsIfUnlocked respects.
 */
using System;
using System.Collections.Generic;

internal sealed class SortableItem : IComparable
{
    private static int nextId;
    private int id;
    private string name;
    private bool locked;
    private IEnumerable<object> contents;

    internal SortableItem(string name, IEnumerable<object> contents)
    {
        id = nextId++;
        this.name = name;
        this.contents = contents;
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    internal IEnumerable<object> GetContents()
    {
        return contents;
    }

    /// <summary>
    /// Replaces contents even when the item is locked.
    /// </summary>
    internal void SetContents(IEnumerable<object> value)
    {
        contents = value;
    }

    internal void SetContentsIfUnlocked(IEnumerable<object> value)
    {
        if (!IsLocked())
        {
            contents = value;
        }
    }

    public int CompareTo(object obj)
    {
        SortableItem other = obj as SortableItem;
        if (other != null)
        {
            // Ids 3 and 7 give -4; a null or non-SortableItem argument compares as equal (0).
            return id - other.id;
        }
        return 0;
    }

    /// <summary>Whether this item sorts after the other one (it was created later).</summary>
    internal bool IsAfter(SortableItem other)
    {
        return CompareTo(other) > 0;
    }

    public override string ToString()
    {
        // An empty name shows the id instead; a null name is returned as is.
        if (name == string.Empty)
        {
            return id.ToString();
        }
        return name;
    }

    internal void Lock()
    {
        SetLocked(true);
    }
}
