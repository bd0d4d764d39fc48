/// <summary>
/// Item that passes true for both base flags and adds nothing.
/// </summary>
internal sealed class DefaultCommand : ItemBase
{
    internal DefaultCommand() : base(true, true)
    {
    }
}
