/// <summary>
/// Members of the strip owner that its callers use and no other file holds.
/// </summary>
internal sealed partial class BoundaryOwner
{
    /// <summary>
    /// The strip's direction: 0 for the A strips (design and foundation strips along the first
    /// direction), 1 for the B strips; the strip export names the two kinds apart by it.
    /// </summary>
    internal int Direction => Kind == ElementKind.DesignStripB || Kind == ElementKind.StripFoundationB ? 1 : 0;
}
