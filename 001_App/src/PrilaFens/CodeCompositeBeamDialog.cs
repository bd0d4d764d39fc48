namespace PrilaFens
{
    /// <summary>
    /// The design-code settings for composite beams (the model's code settings page). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeCompositeBeamDialog : BuildingDialog
    {
        internal CodeCompositeBeamDialog(AnnotationToolCommand building) : base(building, building.GetCodeSettingsModel(), "Code: Composite Beam")
        {
        }
    }
}
