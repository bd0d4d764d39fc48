using System;

/// <summary>The name some files give CalcerList: the same undoable list of items, nothing added.</summary>
[Serializable]
internal class ItemManager<T> : CalcerList<T>
{
    internal ItemManager(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }

    internal ItemManager(CalcerNode owner, bool ordered, params T[] items) : base(owner, ordered, items)
    {
    }
}
