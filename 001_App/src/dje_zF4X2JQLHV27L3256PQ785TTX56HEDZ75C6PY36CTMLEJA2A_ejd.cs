using System;
using System.Collections.Generic;

/// <summary>The name the handle and row owners give CalcerList: the same undoable list of child nodes.</summary>
[Serializable]
internal class dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<T> : CalcerList<T>
{
    internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, ordered, context, allowNull)
    {
    }

    internal IEnumerable<T> apes => Items;
}
