namespace App.Views
{
    /// <summary>
    /// A ribbon button of a command (the windows' XAML names them; ScenarioPickerWindow makes one for each ItemCommand
    /// of the chosen item, with the command's descriptor as its target and the owner's key as its help key).
    /// </summary>
    internal sealed class CommandButton : Fluent.Button
    {
        private CalcerDescriptor target;

        internal string HelpKey { get; set; }

        internal void SetTarget(CalcerDescriptor target)
        {
            this.target = target;
        }
    }
}
