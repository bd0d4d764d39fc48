using System;

/// <summary>
/// A holder of at most one child node: a node made with the holder as its owner takes the single
/// slot (replacing the one held before), as LoadCaseElement's modifiers do.
/// </summary>
[Serializable]
internal sealed class ChildHolder<T> : CalcerHolder<T> where T : class
{
    internal ChildHolder(CalcerNode owner, CalcerContext context, bool transient, bool tracksValue) : base(owner, context, transient, tracksValue)
    {
    }

    protected override void OnChildCreated(CalcerNode child)
    {
        if (child is T item)
        {
            SetValue(item);
        }
    }

    internal T GetChild()
    {
        return GetValue();
    }

    internal void ClearChild()
    {
        SetValue(null);
    }
}
