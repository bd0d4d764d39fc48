using System;
using System.Linq;

internal partial class CalcerNode
{
    /// <summary>True once the node is removed (as NodeMerger reads it).</summary>
    internal bool IsRemoved() => IsVerified();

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

    /// <summary>
    /// Whether the node is a point of the model; points stay when the elements on them are removed
    /// (the mirror tool's removal skips them). A plain node is none; a placement point says so.
    /// </summary>
    internal virtual bool IsPoint() => false;

    /// <summary>
    /// A node a reference has let go gets the chance to go too (TrackedReference): it is removed
    /// when it is not protected, nothing depends on it and its owner no longer holds it, as the
    /// dependency base's TryVerify removes a node only when nothing still lists it. True when the
    /// node is (or already was) removed, false when it is still held.
    /// </summary>
    internal bool TryVerify()
    {
        if (!CanBeVerified())
        {
            return true;
        }
        CalcerNode owner = GetOwnerNode();
        if (IsExempt() || GetSubscribers().Any() || (owner != null && owner.HasSubscriber(this)))
        {
            return false;
        }
        Remove();
        return true;
    }

    /// <summary>A locked node is a protected one (SetProtected): the copy tools leave it when they delete their originals, as Delete refuses it.</summary>
    internal bool IsLocked() => IsExempt();
}
