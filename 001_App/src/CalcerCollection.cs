using System;

/// <summary>The name some files give CalcerList: the same undoable list of items, nothing added.</summary>
[Serializable]
internal class CalcerCollection<T> : CalcerList<T>
{
    internal CalcerCollection(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }

    internal CalcerCollection(CalcerNode owner, bool ordered, params T[] items) : base(owner, ordered, items)
    {
    }
}
