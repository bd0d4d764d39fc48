using System.Collections.Generic;
using System.Linq;

internal abstract partial class IPlaceholder
{
    /// <summary>
    /// The element's nodes, in order: its children, which a scene object gives as its placement points (PileElement,
    /// IFlaggedElement, ConstraintKind), as SegmentProfile walks its source's GetChildObjects as the same nodes.
    /// BlendedSurfaceBuilder pairs them left, right, left, ...
    /// </summary>
    internal IEnumerable<PlacementCalcer> __n8c91571ded3d36ae70fb66a5()
    {
        return GetChildObjects().OfType<PlacementCalcer>();
    }
}
