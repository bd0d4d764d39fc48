using System.Linq;

internal abstract partial class AreaRef
{
    /// <summary>
    /// Adds the area's first opening, a boundary marker in Openings, when it has none (the opening
    /// tool offers its command for such areas and passes no reference).
    /// </summary>
    internal void SetOpening(BoundaryMarker reference)
    {
        if (reference == null && !GetMarkers().Any())
        {
            new BoundaryMarker(Zones, GetCommand(), this);
        }
    }
}
