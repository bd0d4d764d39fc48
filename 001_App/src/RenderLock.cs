/// <summary>
/// The render lock a scene viewport holds while it rebuilds (ViewportScene.ruf): the views reset it
/// (new RenderLock(false)) before every rebuild of the building scene.
/// </summary>
internal sealed class RenderLock
{
    internal RenderLock(bool locked)
    {
        IsLocked = locked;
    }

    internal bool IsLocked { get; }
}
