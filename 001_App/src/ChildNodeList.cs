using System;
using System.Collections.Generic;

/// <summary>The name the handle and row owners give CalcerList: the same undoable list of child nodes.</summary>
[Serializable]
internal class ChildNodeList<T> : CalcerList<T>
{
    internal ChildNodeList(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }

    internal IEnumerable<T> apes => Items;
}
