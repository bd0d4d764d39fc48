internal sealed partial class StopLayout
{
    /// <summary>
    /// The level the layout edits: the one the plan shows and the tools place new elements on
    /// (PlacementTool and the others read it as WinMain.CurrentLevel).
    /// </summary>
    internal BuildingLevel GetCurrentLevel() => PrilaFens.WinMain.CurrentLevel;
}

internal sealed partial class StopLayout
{
    /// <summary>
    /// Brings the edits still open into the model before a save: the views that hold pending edits
    /// are told (the session's ShowPendingAlert, raised before a change is made), and the steps since
    /// the last stop point are closed as one user action (Commit), so the saved state is a stop point.
    /// </summary>
    internal void CommitPendingChanges()
    {
        EditSession session = GetContext();
        if (session == null)
        {
            return;
        }
        session.ShowPendingAlert();
        session.Commit();
    }
}
