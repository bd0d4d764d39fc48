namespace PrilaFens
{
    /// <summary>
    /// The design-code settings for foundations (the model's code settings page). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeFoundationDialog : BuildingDialog
    {
        internal CodeFoundationDialog(AnnotationToolCommand building) : base(building, building.GetCodeSettingsModel(), "Code: Foundation")
        {
        }
    }
}
