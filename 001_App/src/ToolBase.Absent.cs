internal abstract partial class ToolBase
{
    /// <summary>
    /// Selects nothing, as the main window's "select none" does (WinMain.Button_Click_SelectClear
    /// sets the selection to an empty list).
    /// </summary>
    internal void ClearSelection()
    {
        PrilaFens.WinMain.SelectedObjects = new object[0];
    }
}
