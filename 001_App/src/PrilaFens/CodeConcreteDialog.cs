namespace PrilaFens
{
    /// <summary>
    /// The settings of the concrete frame design code the model uses. Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeConcreteDialog : BuildingDialog
    {
        internal CodeConcreteDialog(AnnotationToolCommand building) : base(building, building.Selected_DesignCode_ConcreteFrame, "Code: Concrete")
        {
        }
    }
}
