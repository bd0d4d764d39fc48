using System;

internal partial class CalcerNode
{
    /// <summary>True once the node is removed (as NodeMerger reads it).</summary>
    internal bool IsRemoved() => atet();

    /// <summary>
    /// Deletes the node from the model: the collection that holds it lets it go, a step of the
    /// context's history (so the delete command can probe it and revert). False when the node is
    /// protected, removed or being removed, is held by no collection, or the collection refuses.
    /// </summary>
    internal bool Delete()
    {
        if (!CanBeVerified() || IsExempt())
        {
            return false;
        }
        CalcerNode owner = GetOwnerNode();
        return owner != null && owner.ReleaseChild(this);
    }

    /// <summary>Lets a node made under this one go (a collection removes it, see IItemSource); a plain node holds none.</summary>
    internal virtual bool ReleaseChild(CalcerNode child)
    {
        return false;
    }
}
