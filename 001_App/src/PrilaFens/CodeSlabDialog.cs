namespace PrilaFens
{
    /// <summary>
    /// The design-code settings for slabs (the model's fifth design-code list, DimensionLayers5). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeSlabDialog : BuildingDialog
    {
        internal CodeSlabDialog(AnnotationToolCommand building) : base(building, building.DimensionLayers5, "Code: Slab")
        {
        }
    }
}
