/*
 * Runs an interactive trim or extend session on linear elements: the Trim or Extend command resets
 * state, takes a restore point and sets the mode, and each SelectAdd click on an ISDD item then
 * reshapes that element. The element's segment is parameterised from P0 (0) to P1 (1), the click
 * is projected onto it, and the nearest qualifying intersections with the other ISDD children of
 * the same parent, below and above the click, become lower and upper. Extend moves the end nearer
 * the click out to one of these, while trim moves an end in or splits the element around the
 * click. Ok and RightClick end the session keeping edits, and Cancel rolls back to the restore
 * point.
 */
using BuildingDB.Commands.Scenarios;
using CalcerContracts;
using DaDB.UI;
using DaDB.UI.PropertyItemValue;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TrimExtendHandler : ToolBase
{
    /// <summary>
    /// Set only by the Trim or Extend command. GetItems reads it to decide whether the Overwrite
    /// Value row is shown, and the SelectAdd handler reads it to choose which intersections count
    /// and how the element is reshaped.
    /// </summary>
    private bool isExtend;
    /// <summary>
    /// Cached property rows built lazily by GetItems. Setting it to null, as ResetState and each
    /// handled click do, makes the next GetItems call rebuild the list.
    /// </summary>
    private List<Dialogs.IPropertyItem> items;
    /// <summary>
    /// Zero means ends snap to intersections with other elements. A nonzero value replaces that
    /// search with a fixed distance beyond each end of the clicked segment.
    /// </summary>
    private DoubleValueItem overwriteValue = new DoubleValueItem(0.0, AnnotationToolCommand.Standard);
    /// <summary>
    /// Passes the context and the result of its nrt() call to the base; the nrt() used later for
    /// restore points is read from that base.
    /// </summary>
    internal TrimExtendHandler(ToolContext context) : base(context, context.nrt())
    {
    }

    public override string ToString() => "Trim Extend Selected Ones";


    /// <summary>
    /// Called at the start of every Trim or Extend session, so a new session never keeps the
    /// previous overwrite value, cached rows or restore point.
    /// </summary>
    internal override void ResetState()
    {
        overwriteValue.ValueDouble = 0.0;
        items = null;
        StartRestorePoint = null;
        Refresh();
    }

    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands() =>
    [
        ComTrimExtend.Trim,
        ComTrimExtend.Extend,
        BuildingCommands.SelectAdd,
        DaDB.UI.Commands.CommonCommandsDa.Ok,
        DaDB.UI.Commands.CommonCommandsDa.Cancel,
        DaDB.UI.Commands.CommonCommandsDa.RightClick
    ];

    /// <summary>
    /// The Overwrite Value row is bound to the same overwriteValue instance, so an edit in the
    /// panel is what the next click reads.
    /// </summary>
    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<Dialogs.IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Select));

            if (isExtend) items.Add(new PropertyItem("Overwrite Value", new CalcerDescriptor(new ResourceKey(1, "By Number"), "Overwrite Value", "Overwrite Value", "Overwrite Value"), overwriteValue, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new ActionItem2("Apply"
                , new CalcerDescriptor(
                        new ResourceKey(1, "Click Apply multiple time to apply again")
                        , "Apply"
                        , "Apply these settings to selected elements"
                        , "Complete this command")
                        , false
                        , DaDB.UI.Commands.CommonCommandsDa.Ok
                        , null
                        , ButtonStyle.Large
                        , "Apply"));

            items.Add(new ActionItem2("Cancel"
                        , new CalcerDescriptor(
                                new ResourceKey(1, "Stop the command and discard changes")
                                  , "Cancel"
                                  , "Cancel these settings and make no changes to selected elements"
                                  , "Complete this command")
                        , false
                        , DaDB.UI.Commands.CommonCommandsDa.Cancel
                        , null
                        , ButtonStyle.Large
                        , "Cancel"));
        }

        return items;
    }

    /// <summary>
    /// Only Trim and Extend can start the tool; the in-session commands are enabled through
    /// UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComTrimExtend.Trim || state.GetCommand() == ComTrimExtend.Extend) return true;
        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        // Keeps the four in-session commands enabled and open while the tool runs; any other
        // command's state is left unchanged.
        if (state.GetCommand() == BuildingCommands.SelectAdd ||
            state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok ||
            state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel ||
            state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches on the command. Continue keeps the session alive for more clicks, while Finished
    /// ends it.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComTrimExtend.Trim)
        {
            ResetState();
            // Captured at the start so that Cancel can hand it back to RestoreSnapshot and restore the model.
            StartRestorePoint = nrt().TakeRestorePoint();
            isExtend = false;
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        else if (state.GetCommand() == ComTrimExtend.Extend)
        {
            ResetState();
            StartRestorePoint = nrt().TakeRestorePoint();
            isExtend = true;
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        else if (state.GetCommand() == BuildingCommands.SelectAdd)
        {
            if (state.GetCommandParameter() is SelectionSource source)
            {
                if (source.GetItem() is ISDD element)
                {
                    // Uses the first building whose Spec children cache contains the element's
                    // parent, together with ApplyReshapers, to get the segment.
                    var line = element.GetSegment(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault(), PrilaFens.WinMain.ApplyReshapers);
                    // Projects the click onto the segment as dot(click − P0, P1 − P0) / |P1 −
                    // P0|². For P0=(0,0), P1=(10,0) and a click at (7,3), this is 70/100 = 0.7.
                    var clickParam = ((line.P1.Y - line.P0.Y) * (source.GetPoint().Y - line.P0.Y) + (line.P1.X - line.P0.X) * (source.GetPoint().X - line.P0.X)) / ((line.P1.X - line.P0.X) * (line.P1.X - line.P0.X) + (line.P1.Y - line.P0.Y) * (line.P1.Y - line.P0.Y));
                    // Sentinels: if either value is still at MaxValue or MinValue afterwards, no
                    // cut was found on that side of the click.
                    var upper = double.MaxValue;
                    var lower = double.MinValue;
                    if (overwriteValue.ValueDouble == 0)
                    {
                        // Compares only against sibling ISDD children of the same parent element,
                        // skipping the clicked element itself.
                        foreach (var other in element.GetElement().GetChildren().Where(obj => obj is ISDD && obj != element))
                        {
                            var otherLine = ((ISDD)other).GetSegment(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(((ISDD)other).GetElement())).FirstOrDefault(), PrilaFens.WinMain.ApplyReshapers);

                            // t is the crossing point's parameter along this segment and u its
                            // parameter along the other one. Parallel segments give a zero
                            // denominator, which yields NaN or Infinity and is filtered out by the
                            // next check.
                            var t = ((line.P0.X - otherLine.P0.X) * (otherLine.P0.Y - otherLine.P1.Y) - (line.P0.Y - otherLine.P0.Y) * (otherLine.P0.X - otherLine.P1.X)) / ((line.P0.X - line.P1.X) * (otherLine.P0.Y - otherLine.P1.Y) - (line.P0.Y - line.P1.Y) * (otherLine.P0.X - otherLine.P1.X));
                            var u = -((line.P0.X - line.P1.X) * (line.P0.Y - otherLine.P0.Y) - (line.P0.Y - line.P1.Y) * (line.P0.X - otherLine.P0.X)) / ((line.P0.X - line.P1.X) * (otherLine.P0.Y - otherLine.P1.Y) - (line.P0.Y - line.P1.Y) * (otherLine.P0.X - otherLine.P1.X));

                            if (!double.IsNaN(t) && !double.IsInfinity(t) && !double.IsNaN(u) && !double.IsInfinity(u))
                            {
                                // Finds the projections of the other element's P1 and P0 onto this
                                // element's line. It divides by the X span, or by the Y span when
                                // the line is near vertical, so a vertical line does not divide by
                                // zero.
                                var proj1 = Math.Abs(line.P0.X - line.P1.X) > 1e-5 ? -(line.P0.X - otherLine.P1.X) * (line.P1.X - line.P0.X) / Math.Pow(line.P1.X - line.P0.X, 2) : -(line.P0.Y - otherLine.P1.Y) * (line.P1.Y - line.P0.Y) / Math.Pow(line.P1.Y - line.P0.Y, 2);
                                var proj2 = Math.Abs(line.P0.X - line.P1.X) > 1e-5 ? -(line.P0.X - otherLine.P0.X) * (line.P1.X - line.P0.X) / Math.Pow(line.P1.X - line.P0.X, 2) : -(line.P0.Y - otherLine.P0.Y) * (line.P1.Y - line.P0.Y) / Math.Pow(line.P1.Y - line.P0.Y, 2);
                                var dist1 = Math.Sqrt(Math.Pow(line.P0.X - otherLine.P1.X + (line.P1.X - line.P0.X) * proj1, 2) + Math.Pow(line.P0.Y - otherLine.P1.Y + (line.P1.Y - line.P0.Y) * proj1, 2));
                                var dist2 = Math.Sqrt(Math.Pow(line.P0.X - otherLine.P0.X + (line.P1.X - line.P0.X) * proj2, 2) + Math.Pow(line.P0.Y - otherLine.P0.Y + (line.P1.Y - line.P0.Y) * proj2, 2));
                                // Skips any element whose P1 and P0 both lie within 1e-5 of this
                                // element's line.
                                if (dist1 < 1e-5 && dist2 < 1e-5)
                                { continue; }

                                // Extend keeps only crossings beyond this segment's own ends (t
                                // outside about 0..1) that lie on the other segment (u within
                                // about 0..1).
                                if (isExtend &&
                                   ((t > -1e-5 && t < 1.00001) || (u < -1e-5 || u > 1.00001)))
                                {
                                    continue;
                                }
                                else if (!isExtend && ((t < 1e-5) || t > 0.99999 || u < -1e-5 || u > 1.00001))
                                { continue; }

                                // Keeps the nearest cut on each side of the click. With cuts at
                                // t=0.3 and 0.6 and a click at 0.45, lower=0.3 and upper=0.6.
                                if (t > lower && t < clickParam) lower = t;
                                if (t < upper && t > clickParam) upper = t;
                            }
                        }
                    }
                    else
                    {
                        // Turns the distance into parameters. With length 10 and value 2,
                        // upper=1.2 and lower=−0.2, which is 2 units past each end.
                        upper = 1 + overwriteValue.ValueDouble / line.Length;
                        lower = (-overwriteValue.ValueDouble) / line.Length;
                    }


                    // A click past the midpoint extends the end, otherwise the start. For a
                    // segment from 0 to 10 with a crossing at t=1.3 and a click at 0.7, the end
                    // moves to (13,0). With no crossing the element is left as is.
                    if (isExtend)
                    {
                        if (clickParam > 0.5 && upper != double.MaxValue)
                            element.MoveEnd(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault().Spec, line.P0.X + upper * (line.P1.X - line.P0.X), line.P0.Y + upper * (line.P1.Y - line.P0.Y));
                        else if (clickParam <= 0.5 && lower != double.MinValue)
                            element.MoveStart(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault().Spec, line.P0.X + lower * (line.P1.X - line.P0.X), line.P0.Y + lower * (line.P1.Y - line.P0.Y));
                    }
                    else if (lower > 0 && upper == double.MaxValue)
                        element.MoveEnd(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault().Spec, line.P0.X + lower * (line.P1.X - line.P0.X), line.P0.Y + lower * (line.P1.Y - line.P0.Y));
                    else if (upper < 1 && lower == double.MinValue)
                        element.MoveStart(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault().Spec, line.P0.X + upper * (line.P1.X - line.P0.X), line.P0.Y + upper * (line.P1.Y - line.P0.Y));
                    else if (lower > 0 && upper < 1)
                    {
                        if (element is NodeMerger merger)
                        {
                            var countBefore = merger.GetPropertyContext().GetHistoryIndex();
                            // Creates the remaining piece from the upper cut to P1, reusing the
                            // endpoints' cached head and level and the source property value.
                            NodeMerger merged = merger.GetSourceInfo().CreateBeamPiece(line.P0.X + upper * (line.P1.X - line.P0.X), line.P0.Y + upper * (line.P1.Y - line.P0.Y), line.P1.X, line.P1.Y, merger.GetStartEndpoint().GetCachedHead(), merger.GetEndEndpoint().GetCachedHead(), merger.GetStartEndpoint().GetCachedLevel(), merger.GetEndEndpoint().GetCachedLevel(), merger.GetValue(NodeMerger.SourceProperty));
                            // Merges only when the count reported by GetHistoryIndex dropped while creating
                            // the new piece and a piece was returned.
                            if (countBefore > merger.GetPropertyContext().GetHistoryIndex() && merged != null) merger.MergeFrom(merged);
                            // Shortens the original to end at the lower cut. With cuts at 0.3 and
                            // 0.6 on a segment from 0 to 10, this leaves (0,0)–(3,0) plus the new
                            // piece (6,0)–(10,0).
                            merger.GetEndEndpoint().SetPosition(PrilaFens.WinMain.MBuilding.ujj().Where(building => building.Spec.GetChildrenCache().Contains(element.GetElement())).FirstOrDefault().Spec, line.P0.X + lower * (line.P1.X - line.P0.X), line.P0.Y + lower * (line.P1.Y - line.P0.Y));
                        }
                    }
                    state.SetEnabled(true);
                    // The model changed, so the rows are rebuilt on the next GetItems call.
                    items = null;
                    return CommandResult.Continue;
                }
            }

        }
        else if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        else if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Undoes every click applied since the Trim or Extend command that started this
            // session.
            nrt().RestoreSnapshot(StartRestorePoint);
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        else if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            // Ends the session like Ok, keeping all applied changes.
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Reached by unknown commands and by a SelectAdd whose parameter or item is not a usable
        // selection, which also ends the session.
        return CommandResult.Finished;
    }
}
