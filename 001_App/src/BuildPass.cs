/// <summary>The stage of reading or writing a model through the analysis program (sections, structure, slabs, walls, loads ...).</summary>
internal enum BuildPass
{
    Default,
    Annotation,
    Contour,
    Drift,
    Elements,
    Foundation,
    Slab,
    Structure,
    Walls,
    csiInGravity,
    csiInSeismicity
}
