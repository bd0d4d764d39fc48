using System;
using System.Linq;

/// <summary>
/// The factory methods of a storey's structure that the column tools call and no other file holds:
/// both make a vertical frame (a NodeMerger whose two ends share the plan point) with the section
/// picked in the tool.
/// </summary>
internal sealed partial class BuildingElement
{
    /// <summary>
    /// A hinged member (column) of this storey at the plan point given: a vertical frame from the
    /// storey below (end index -1, the storey offset BeamPlacementTool passes for a lower floor) up
    /// to the storey of the top level (index 0), with the section and the local angle given (the
    /// angle goes where frames keep it, NodeMerger's last value). With <paramref name="withoutFoundation"/>
    /// off, nothing is made on a storey without foundations; with <paramref name="skipOccupied"/> on,
    /// a column already standing at the point is kept and returned instead of a second one.
    /// </summary>
    internal NodeMerger CreateByHoleStrandSection(ISection shape, double x, double y, BuildingLevel bottomLevel, BuildingLevel topLevel, NamedItem3 section, double angle, bool withoutFoundation, bool skipOccupied)
    {
        return PlaceVertical(shape, x, y, bottomLevel, -1, topLevel, 0, section, angle, 0d, withoutFoundation, skipOccupied);
    }

    /// <summary>
    /// A pedestal of this storey at the plan point given: it stands on the storey's foundation (the
    /// tool counts foundations on this storey and passes its level for both ends) and rises by the
    /// height given, which is kept as the top end's height above its level. The flags act as in
    /// CreateByHoleStrandSection (the tool's hybrid mode and its "restrict creation" option).
    /// </summary>
    internal NodeMerger AddPedestal(ISection shape, double x, double y, BuildingLevel bottomLevel, BuildingLevel topLevel, NamedItem3 section, double height, bool withoutFoundation, bool skipOccupied)
    {
        return PlaceVertical(shape, x, y, bottomLevel, 0, topLevel, 0, section, 0d, height, withoutFoundation, skipOccupied);
    }

    private NodeMerger PlaceVertical(ISection shape, double x, double y, BuildingLevel bottomLevel, int bottomIndex, BuildingLevel topLevel, int topIndex, NamedItem3 section, double angle, double height, bool withoutFoundation, bool skipOccupied)
    {
        StoryInfo story = GetStory();
        if (!withoutFoundation && story != null && story.FoundationCount() == 0)
        {
            return null;
        }
        if (skipOccupied)
        {
            // A frame of this storey whose two ends stand on this plan point (within 1 unit, the
            // tolerance FramePlanItem.IsColumn uses) already occupies it.
            NodeMerger existing = Items.OfType<NodeMerger>().FirstOrDefault(frame =>
                frame.GetStartEndpoint() != null && frame.GetEndEndpoint() != null
                && Math.Abs(frame.GetStartEndpoint().GetX() - x) < 1d && Math.Abs(frame.GetStartEndpoint().GetY() - y) < 1d
                && Math.Abs(frame.GetEndEndpoint().GetX() - x) < 1d && Math.Abs(frame.GetEndEndpoint().GetY() - y) < 1d);
            if (existing != null)
            {
                return existing;
            }
        }
        // The tools pass no shape: the frame takes the section picked in the tool.
        NodeMerger column = new NodeMerger(GetOwnedElements(), this, true, x, y, bottomLevel, bottomIndex, x, y, topLevel, topIndex, GetContext(), false, false, true, section, angle);
        if (height != 0d)
        {
            column.GetEndEndpoint().SetCalcerLiteral(PlacementCalcer.OffsetZKey, false, height);
        }
        return column;
    }

    /// <summary>
    /// The element last made on this structure (null while it holds none). The plan, redrawing while
    /// the user draws, stamps each structure's latest element and draws the children of those newer
    /// than its last draw: each drawing step adds one element at the end of a structure.
    /// </summary>
    internal SceneObject GetInnerItem()
    {
        return Items.LastOrDefault();
    }

    /// <summary>
    /// Everything this storey holds: its elements and the points made on it (AddPoint makes them
    /// with the storey as owner, and each placement enters the command's source table). The layout
    /// copies a storey's points from this list (the CoordinateItems among the items).
    /// </summary>
    internal System.Collections.Generic.IEnumerable<object> GetItems()
    {
        System.Collections.Generic.IEnumerable<object> points = GetCommand()?.GetSourceTable()?.OfType<PlacementCalcer>().Where(p => ReferenceEquals(p.GetOwner(), this)) ?? Enumerable.Empty<PlacementCalcer>();
        return Items.Cast<object>().Concat(points).ToArray();
    }

    /// <summary>
    /// A ramp of this storey through the points given, with its section, floor cover and the
    /// conditions at its two ends (the ramp tool's settings), as BuildFoundMat makes a mat.
    /// </summary>
    internal RampElement AddRamp(RequestHandlerBase section, ArgSet cover, EndConditionType leftEnd, EndConditionType rightEnd, params WeightedEntry[] points)
    {
        return new RampElement(this, section, cover, leftEnd, rightEnd, points);
    }
}
