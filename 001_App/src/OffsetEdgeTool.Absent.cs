using System.Collections.Generic;
using System.Linq;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Geometry;

internal sealed partial class OffsetEdgeTool
{
    /// <summary>The mats the command started with (a copy of its parameter).</summary>
    private IEnumerable<object> _Selection;

    /// <summary>
    /// Offsets one edge of the selected mats, in the form of the chamfer tool (ChamferCommand), which
    /// edits the same outlines: OffsetEdge takes the selection and the state Cancel returns to; each
    /// pick then moves, on every selected mat of the picked storey, the outline edge nearest the pick
    /// by the offset value toward the pick's side, and the mat is rebuilt through that outline (the
    /// storey's BuildFoundMat) with its properties and replaces the old one. Ok ends the tool;
    /// Cancel restores the state from the start.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComOffsetEdge.OffsetEdge)
        {
            ResetState();
            StartRestorePoint = nrt().TakeRestorePoint();
            _Selection = (state.GetCommandParameter() as IEnumerable<object>)?.ToArray() ?? new object[0];
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == BuildingCommands.PointTwoD && _Selection != null && state.GetCommandParameter() is ProfileSpec pick)
        {
            Point2D picked = new Point2D(pick.GetWidth(), pick.GetHeight());
            foreach (MatFoundationElement mat in _Selection.OfType<MatFoundationElement>().Distinct().ToArray())
            {
                OffsetNearestEdge(mat, picked);
            }
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            ResetState();
            state.SetEnabled(true);
            return CommandResult.Done;
        }
        if (state.GetCommand() == CommonCommandsDa.Cancel || state.GetCommand() == CommonCommandsDa.RightClick)
        {
            if (StartRestorePoint.HasValue)
            {
                nrt().RestoreSnapshot(StartRestorePoint);
            }
            ResetState();
            state.SetEnabled(true);
            return CommandResult.Cancel;
        }
        return CommandResult.None;
    }

    private void OffsetNearestEdge(MatFoundationElement mat, Point2D picked)
    {
        // The plan positions of the corners, read as the chamfer tool reads them: from the analysis
        // of the storey that holds the mat's storey element.
        StoryInfo story = (nry() as StopLayout).GetDrawing().ElementRules.FirstOrDefault(s => s.GetChildrenCache().Contains<object>(mat.GetSourceInfo()));
        FrameAnalysis model = PrilaFens.WinMain.MBuilding.ujj().FirstOrDefault(analysis => analysis.Spec == story);
        List<PlacementCalcer> corners = mat.Corners;
        int count = corners.Count;
        if (model == null || count < 3)
        {
            return;
        }
        Point2D[] points = corners.Select(c => new Point2D(model.GetNodeStates()[c].X, model.GetNodeStates()[c].Y)).ToArray();
        int nearest = 0;
        double best = double.MaxValue;
        for (int i = 0; i < count; i++)
        {
            double distance = picked.DistanceTo(new Segment2D(points[i], points[(i + 1) % count]));
            if (distance < best)
            {
                best = distance;
                nearest = i;
            }
        }
        Point2D start = points[nearest];
        Point2D end = points[(nearest + 1) % count];
        Point2D foot = new Segment2D(start, end).PointAt(new Segment2D(start, end).Project(picked));
        Vector2D toward = new Vector2D(foot, picked);
        // A pick on the edge itself gives no side: nothing moves.
        if (toward.Length < 1e-9)
        {
            return;
        }
        toward.Normalize();
        double offset = this.offset.ValueDouble;
        points[nearest] = new Point2D(start.X + toward.X * offset, start.Y + toward.Y * offset);
        points[(nearest + 1) % count] = new Point2D(end.X + toward.X * offset, end.Y + toward.Y * offset);
        WeightedEntry[] outline = points.Select((p, i) => new WeightedEntry(p.X, p.Y, corners[i].GetCachedHead(), corners[i].GetCachedLevel())).ToArray();
        FoundMat rebuilt = mat.GetSourceInfo().BuildFoundMat(mat.Section, mat.Thickness, mat.Kind, outline);
        mat.MergeFrom(rebuilt);
        mat.Delete();
    }
}
