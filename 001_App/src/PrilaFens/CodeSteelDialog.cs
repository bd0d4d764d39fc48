namespace PrilaFens
{
    /// <summary>
    /// The settings of the steel frame design code the model uses. Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeSteelDialog : BuildingDialog
    {
        internal CodeSteelDialog(AnnotationToolCommand building) : base(building, building.Selected_DesignCode_SteelFrame, "Code: Steel")
        {
        }
    }
}
