namespace Dialogs
{
    /// <summary>
    /// Marks what can be placed as a cell of a layout map (tiles, operators); a map row hands
    /// one back from GetItem.
    /// </summary>
    internal interface IMapCell
    {
    }
}
