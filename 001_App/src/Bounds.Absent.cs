internal sealed partial class Bounds
{
    // The width a finish's section gives its load split (FrameAnalysis.LoadDistribution, unless the item's Shrink replaces it): the limit,
    // the section's one length (the rate is a ratio, printed scaled by 10000).
    internal double GetWidth() => GetLimit();
}
