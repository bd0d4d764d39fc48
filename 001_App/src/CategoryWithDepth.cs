/// <summary>
/// A model sheet of a pile category that stands at a depth below a layer: the pile element shows
/// its X and Y rows only for such a sheet, and the bounded-geometry item reads its depth, its
/// layer (a section whose regions are the walls) and the layer's threshold.
/// </summary>
[System.Serializable]
internal class CategoryWithDepth : ModelSheet
{
    internal static readonly TypedValueNode DepthKey = CalcerKey.FrameworkValue(typeof(CategoryWithDepth), "Depth", AnnotationToolCommand.Standard);

    internal static readonly CalcerKey LayerKey = CalcerKey.Framework(typeof(CategoryWithDepth), "Layer", typeof(NamedItem3));

    internal CategoryWithDepth(CalcerNode owner, AnnotationToolCommand command, string name, double initialAmount, double depth, NamedItem3 layer)
        : base(owner, command, name, initialAmount)
    {
        SetCalcerLiteral(DepthKey, false, depth);
        SetCalcerLiteral(LayerKey, false, layer);
    }
}
