namespace Dialogs
{
    /// <summary>
    /// A panel item that selects things in the drawing when chosen.
    /// </summary>
    internal interface ISelectable
    {
    }
}
