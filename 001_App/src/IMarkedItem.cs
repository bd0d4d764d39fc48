/// <summary>
/// A panel row that names the item it stands for, so the panel can find the row of an item.
/// </summary>
internal interface IMarkedItem
{
    object GetItemKey();
}
