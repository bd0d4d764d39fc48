internal sealed partial class ProgramOptions
{
    /// <summary>
    /// Ends the edit just made on the options (the new auto-save folder) as one step of the options'
    /// own history, as a command ends its edits. The main window copies the options to the saved
    /// settings when its options dialog is confirmed.
    /// </summary>
    private void SaveChanges()
    {
        GetContext().Commit();
    }
}
