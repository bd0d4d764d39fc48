/*
 * Wraps a RefreshTarget in a serializable action whose Perform refreshes its marker, doing nothing
 * when the target is null.
 */
using System;

[Serializable()]
internal sealed class RefreshTargetAction : DaDB.UI.ActionDaX
{
    private RefreshTarget target;

    public RefreshTargetAction(RefreshTarget target)
    {
        this.target = target;
    }

    internal override void Perform()
    {
        if (target != null)
        {
            target.RefreshMarker();
        }
    }
}
