internal sealed partial class StopLayout
{
    /// <summary>
    /// The level the layout edits: the one the plan shows and the tools place new elements on
    /// (PlacementTool and the others read it as WinMain.CurrentLevel).
    /// </summary>
    internal BuildingLevel GetCurrentLevel() => PrilaFens.WinMain.CurrentLevel;
}
