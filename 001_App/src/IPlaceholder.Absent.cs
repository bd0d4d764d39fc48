using System.Collections.Generic;
using System.Linq;

internal abstract partial class IPlaceholder
{
    /// <summary>
    /// The element's nodes, in order: its children, which a scene object gives as its placement points (PileElement,
    /// IFlaggedElement, ConstraintKind), as SegmentProfile walks its source's GetChildObjects as the same nodes.
    /// BlendedSurfaceBuilder pairs them left, right, left, ...
    /// </summary>
    internal IEnumerable<PlacementCalcer> GetCorners()
    {
        return GetChildObjects().OfType<PlacementCalcer>();
    }
}
