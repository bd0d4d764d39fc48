/// <summary>
/// The waffle section's rib keys: the reader of the analysis model sets them and the drawing,
/// the area evaluators and the report rows read them. No file declares them; they carry no
/// descriptor of their own.
/// </summary>
internal sealed partial class CurvedEntity
{
    internal static readonly CalcerKey SlabThickness = CalcerKey.Framework(typeof(CurvedEntity), "SlabThickness", typeof(double));
    internal static readonly CalcerKey StemWidthTop = CalcerKey.Framework(typeof(CurvedEntity), "StemWidthTop", typeof(double));
    internal static readonly CalcerKey StemWidthBottom = CalcerKey.Framework(typeof(CurvedEntity), "StemWidthBottom", typeof(double));
    internal static readonly CalcerKey RibSpacing1 = CalcerKey.Framework(typeof(CurvedEntity), "RibSpacing1", typeof(double));
    internal static readonly CalcerKey RibSpacing2 = CalcerKey.Framework(typeof(CurvedEntity), "RibSpacing2", typeof(double));
    internal static readonly CalcerKey OneWay = CalcerKey.Framework(typeof(CurvedEntity), "OneWay", typeof(bool));

    // Wall widths and directions of the waffle's edge beams (RegionBuilder2.WallOpenings.cs).
    internal static readonly CalcerKey GridOffset = CalcerKey.Framework(typeof(CurvedEntity), "axxt", typeof(double));
    internal static readonly CalcerKey WallWidth = CalcerKey.Framework(typeof(CurvedEntity), "axxu", typeof(double));
    internal static readonly CalcerKey GridSeparation = CalcerKey.Framework(typeof(CurvedEntity), "axxv", typeof(double));
    internal static readonly CalcerKey IsXDirectionWall = CalcerKey.Framework(typeof(CurvedEntity), "axxw", typeof(bool));
    internal static readonly CalcerKey IsYDirectionWall = CalcerKey.Framework(typeof(CurvedEntity), "axxx", typeof(bool));
}
