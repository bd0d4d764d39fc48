/// <summary>
/// A ribbon group that holds renamable item buttons.
/// </summary>
internal interface IItemHost
{
}
