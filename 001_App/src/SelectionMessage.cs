/*
 * A report-bar notice for one 3D position, showing each coordinate divided by 100 and rounded to
 * two decimals. Its select action adds the components found at that position to the main window's
 * current selection, or makes them the whole selection when nothing is selected yet.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed class SelectionMessage : ValidationNotice
{
    private Point3D PositionArrow;
    private IEnumerable<SelectableEsentity> ComponentsOfThatPosition;

    internal SelectionMessage(Point3D positionArrow, IEnumerable<SelectableEsentity> componentsOfThatPosition) : base(DialogKind.ReportBar, string.Empty, string.Empty,
                                                                           null, null)
    {
        Title                = StringDecoder.GetString(994836381);
        // Each coordinate is divided by 100 and rounded, e.g. X = 12345 is shown as 123.45.
        Text                 = StringDecoder.GetString(994836351) + Math.Round(positionArrow.X / 100, 2).ToString() +
                               StringDecoder.GetString(994836342) + Math.Round(positionArrow.Y / 100, 2).ToString() +
                               StringDecoder.GetString(994836230) + Math.Round(positionArrow.Z / 100, 2).ToString();
        // The lambda reads the ComponentsOfThatPosition field when it runs, not when it is
        // created, so it sees the value assigned at the end of this constructor.
        Action_Select        = () => {
            if (PrilaFens.WinMain.SelectedObjects != null)
            {
                // Concat appends without removing duplicates, so selecting the same position twice
                // lists its components twice.
                PrilaFens.WinMain.SelectedObjects = PrilaFens.WinMain.SelectedObjects.Concat(ComponentsOfThatPosition);
            }
            else
            {
                PrilaFens.WinMain.SelectedObjects = ComponentsOfThatPosition;
            }
        };

        PositionArrow           = positionArrow;
        ComponentsOfThatPosition = componentsOfThatPosition;
    }

    internal void Reset()
    {
    }
}
