namespace Dialogs
{
    /// <summary>
    /// A row that a property panel shows as a row of its own.
    /// </summary>
    internal interface IPropertyItemView
    {
    }
}
