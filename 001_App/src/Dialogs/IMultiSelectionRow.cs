namespace Dialogs
{
    /// <summary>
    /// Marks a row that combines the rows of several selected items into one.
    /// </summary>
    internal interface IMultiSelectionRow
    {
    }
}
