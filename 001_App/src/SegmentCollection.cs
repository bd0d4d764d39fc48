using System;

/// <summary>The list a sketch keeps its segments in: CalcerList in the sketch's context, nothing added.</summary>
[Serializable]
internal class SegmentCollection<T> : CalcerList<T>
{
    internal SegmentCollection(CalcerNode owner, bool ordered, bool allowNull) : base(owner, ordered, owner.GetContext(), allowNull)
    {
    }
}
