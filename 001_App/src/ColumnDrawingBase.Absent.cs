using System.Collections.Generic;

/// <summary>
/// The members of the grid-system base (ColumnDrawingBase, named LayoutBase, GridModelBase and the like by
/// its subclasses) that the subclasses and their users read and the first part does not hold.
/// </summary>
internal abstract partial class ColumnDrawingBase
{
    /// <summary>
    /// The angle a grid node's marker is drawn at (AnalysisDrawing's grid pass): the node's own angle, which a placement
    /// stores under DescriptionDescriptor (PlacementCalcer's constructor and its angle row) and the grid systems read there.
    /// </summary>
    internal static TypedValueNode LabelKey => DescriptionDescriptor;

    /// <summary>The objects a system links to (a dimension layout's openings); none by default.</summary>
    internal virtual IEnumerable<object> GetLinks()
    {
        return new object[0];
    }

    /// <summary>
    /// The system's place among the drawing's grid systems (the list that holds it), which the grid
    /// dialogs keep as the selected system's index; -1 when no list holds it.
    /// </summary>
    internal int GetIndex()
    {
        if (GetOwnerNode() is IEnumerable<ColumnDrawingBase> systems)
        {
            int index = 0;
            foreach (ColumnDrawingBase system in systems)
            {
                if (ReferenceEquals(system, this))
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }
}
