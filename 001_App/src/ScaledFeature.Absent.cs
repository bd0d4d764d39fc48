internal sealed partial class ScaledFeature
{
    /// <summary>
    /// A feature over the base's providers (the first to the base, the rest kept as extras), whose
    /// value holders are scaled by the area unit given.
    /// </summary>
    internal ScaledFeature(FrameSectionDesigner designer, ZeroValueProvider provider, double areaUnit, params ZeroValueProvider[] others)
        : base(designer, provider, others)
    {
        AreaUnit = areaUnit;
    }
}
