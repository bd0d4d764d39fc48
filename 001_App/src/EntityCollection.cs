using System;

/// <summary>The name the annotation files give CalcerList: the same undoable list of items, nothing added.</summary>
[Serializable]
internal class EntityCollection<T> : CalcerList<T>
{
    internal EntityCollection(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }
}
