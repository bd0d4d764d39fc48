namespace PrilaFens
{
    /// <summary>
    /// The model's own parameters (the building's property set). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class DialogParameters : BuildingDialog
    {
        internal DialogParameters(AnnotationToolCommand building) : base(building, building, "Parameters")
        {
        }
    }
}
