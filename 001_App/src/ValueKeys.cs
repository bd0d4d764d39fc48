/// <summary>Keys of the geometry an arch or curved member is computed from (centre, elevation, half span, rise).</summary>
internal static class ValueKeys
{
    internal static readonly CalcerKey CenterX = CalcerKey.Framework(typeof(ValueKeys), "CenterX", typeof(double));
    internal static readonly CalcerKey CenterY = CalcerKey.Framework(typeof(ValueKeys), "CenterY", typeof(double));
    internal static readonly CalcerKey Elevation = CalcerKey.Framework(typeof(ValueKeys), "Elevation", typeof(double));
    internal static readonly CalcerKey HalfSpan = CalcerKey.Framework(typeof(ValueKeys), "HalfSpan", typeof(double));
    internal static readonly CalcerKey Rise = CalcerKey.Framework(typeof(ValueKeys), "Rise", typeof(double));
}
