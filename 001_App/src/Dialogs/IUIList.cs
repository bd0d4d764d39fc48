namespace Dialogs
{
    /// <summary>
    /// A list of rows that a dialog shows as a list.
    /// </summary>
    internal interface IUIList
    {
    }
}
