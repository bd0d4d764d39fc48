namespace PrilaFens
{
    /// <summary>
    /// The design-code settings for composite beams (the model's fourth design-code list, DimensionLayers4). Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class CodeCompositeBeamDialog : BuildingDialog
    {
        internal CodeCompositeBeamDialog(AnnotationToolCommand building) : base(building, building.DimensionLayers4, "Code: Composite Beam")
        {
        }
    }
}
