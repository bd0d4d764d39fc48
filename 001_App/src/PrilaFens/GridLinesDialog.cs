namespace PrilaFens
{
    /// <summary>
    /// The grid systems of the model and the selected grid's lines. Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class GridLinesDialog : BuildingDialog
    {
        internal GridLinesDialog(AnnotationToolCommand building) : base(building, building.UIListCoordinateSystems, "Grid Lines")
        {
        }
    }
}
