namespace PrilaFens
{
    /// <summary>
    /// The settings of the shear-wall (pier) design code the model uses. Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeShearWallDialog : BuildingDialog
    {
        internal CodeShearWallDialog(AnnotationToolCommand building) : base(building, building.Selected_DesignCode_ShearWall, "Code: Shear Wall")
        {
        }
    }
}
