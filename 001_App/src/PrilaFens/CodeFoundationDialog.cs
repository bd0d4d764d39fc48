namespace PrilaFens
{
    /// <summary>
    /// The design-code settings for foundations (the model's sixth design-code list, DimensionLayers6). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeFoundationDialog : BuildingDialog
    {
        internal CodeFoundationDialog(AnnotationToolCommand building) : base(building, building.DimensionLayers6, "Code: Foundation")
        {
        }
    }
}
