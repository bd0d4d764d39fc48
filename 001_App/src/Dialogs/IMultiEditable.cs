namespace Dialogs
{
    /// <summary>
    /// A row that edits the same key of several selected items at once.
    /// </summary>
    internal interface IMultiEditable
    {
    }
}
