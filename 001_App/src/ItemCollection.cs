using System;

/// <summary>The name some files give CalcerList: the same undoable list of items, nothing added.</summary>
[Serializable]
internal class ItemCollection<T> : CalcerList<T>
{
    internal ItemCollection(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }

    internal ItemCollection(CalcerNode owner, bool ordered, params T[] items) : base(owner, ordered, items)
    {
    }
}
