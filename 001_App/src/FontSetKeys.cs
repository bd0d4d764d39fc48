/// <summary>
/// The page settings read on the model's font set (RegionBuilder2 lays its drawings out on a
/// page of this width and height). Unset, they give the builder's own defaults, 300 by 100.
/// </summary>
internal static class FontSetKeys
{
    internal static readonly CalcerKey PageWidth = new CalcerKey(typeof(FontSetKeys), CalcerKey.Framework(typeof(FontSetKeys), "PageWidth", typeof(double)).GetDescriptor(), typeof(double), 300d);

    internal static readonly CalcerKey PageHeight = new CalcerKey(typeof(FontSetKeys), CalcerKey.Framework(typeof(FontSetKeys), "PageHeight", typeof(double)).GetDescriptor(), typeof(double), 100d);
}
