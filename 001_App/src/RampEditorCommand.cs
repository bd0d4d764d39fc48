/*
 * Runs an interactive tool that collects picked profile points and turns them into a ramp on one
 * or more building nodes. AddNewRampPoly starts a session: ResetCore builds the ramp settings from
 * the drawing, and a restore point is taken. Each PointTwoD pick appends a ProfileSpec to the
 * shared points list and clears the cached property items so GetItems rebuilds them. Ok or
 * RightClick with at least two points shifts the points' counts, calls AddRamp and takes a new
 * restore point, while Cancel restores the snapshot taken at start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrilaFens;
using DaDB.UI.Commands;

internal sealed class RampEditorCommand : ToolBase
{
    /// <summary>
    /// Points picked in the current session, in pick order. Index 0 is the reference for every
    /// later point's count, and the list is replaced with an empty one after a ramp is added.
    /// </summary>
    private List<ProfileSpec> points;
    /// <summary>
    /// Cached property items returned by GetItems. It is set to null wherever the points or
    /// settings change so that the list is rebuilt.
    /// </summary>
    private List<Dialogs.IPropertyItem> _commands;

    /// <summary>
    /// Ramp settings that the four keyed property items bind to and that AddRamp reads when the
    /// ramp is finished.
    /// </summary>
    internal RampPolygon rampSettings;
    private DoubleValueItem thicknessValue = new DoubleValueItem(0d, AnnotationToolCommand.Standard);

    internal RampEditorCommand(ToolContext context) : base(context, context.nrt())
    {
        // Gives rampSettings a value before ResetCore replaces it with one built from the drawing.
        rampSettings = new RampPolygon(null, null, null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994766825);
    }

    internal override void ResetCore()
    {
        // Drops the cached items so that GetItems builds them against the new rampSettings created
        // below.
        _commands = null;
        points = new List<ProfileSpec>();
        thicknessValue.ValueDouble = 120d;
        // Prefers the request handler whose name matches RampPolyNameText and otherwise takes the
        // first handler; it stays null only when the drawing has no handlers.
        RequestHandlerBase AecRampLeft =
            (nry() as StopLayout).GetDrawing().RequestHandlers.Where(_ => _.GetName() == BuildingDB.Commands.Scenarios.ComEleRampPoly.RampPolyNameText)
                .FirstOrDefault();

        if (AecRampLeft == null)
        {
            AecRampLeft =
                (nry() as StopLayout).GetDrawing().RequestHandlers.FirstOrDefault();
        }


        BuildingLevel AecRampRight =
            (nry() as StopLayout).GetDrawing().Levels
            .Where(_ => _.ReadName() == BuildingDB.Commands.Scenarios.ComEleRampPoly.RampPolyLevelText).FirstOrDefault();

        if (AecRampRight == null)
        {
            // Unlike the other two lookups, First() throws InvalidOperationException when the
            // drawing has no levels.
            AecRampRight =
                (nry() as StopLayout).GetDrawing().Levels.First();
        }



        ArgSet RBD =
            (nry() as StopLayout).GetDrawing().SecondarySource
            .Where(_ => _.ReadName() == BuildingDB.Commands.Scenarios.ComEleRampPoly.RampPolyTitleText).FirstOrDefault();


        // If no secondary source matches and the drawing has none, RBD stays null and the ramp
        // settings are built with null in that slot.
        if (RBD == null)
        {
            RBD =
                (nry() as StopLayout).GetDrawing().SecondarySource
                .FirstOrDefault();
        }

        rampSettings = new RampPolygon(AecRampLeft, RBD, AecRampRight);
        Refresh();
    }


    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        // Builds the item list once and reuses it until _commands is reset to null.
        if (_commands == null)
        {
            _commands = new List<Dialogs.IPropertyItem>();

            _commands.Add(new PropertyItem2(DrawMode.Draw));

            _commands.Add(new KeyedPropertyItem(StringDecoder.GetString(994766837),
                new CalcerDescriptor(
                    new ResourceKey(1, $"{StringDecoder.GetString(994766726)}"),
                    $"{StringDecoder.GetString(994766779)}", $"{StringDecoder.GetString(994766779)}", $"{StringDecoder.GetString(994764356)}", null),
                rampSettings, $"{StringDecoder.GetString(994776886)}", typeof(RequestHandlerBase),
                false, true, (nry() as StopLayout).GetDrawing().RequestHandlers,
                false, $"{StringDecoder.GetString(994812518)}", false));

            _commands.Add(new KeyedPropertyItem(StringDecoder.GetString(994763993),
       new CalcerDescriptor(
           new ResourceKey(1, $"{StringDecoder.GetString(994766400)}"),
           $"{StringDecoder.GetString(994763993)}", $"{StringDecoder.GetString(994763993)}", $"{StringDecoder.GetString(994764356)}", null),
       rampSettings, $"{StringDecoder.GetString(994776921)}", typeof(ArgSet),
       false, true, (nry() as StopLayout).GetDrawing().SecondarySource,
       false, $"{StringDecoder.GetString(994812518)}", false));

            _commands.Add(new KeyedPropertyItem(StringDecoder.GetString(994766453),
              new CalcerDescriptor(
                  new ResourceKey(1, $"{StringDecoder.GetString(994766336)}"),
                  $"{StringDecoder.GetString(994766453)}", $"{StringDecoder.GetString(994766389)}", $"{StringDecoder.GetString(994766588)}", null),
              rampSettings, $"{StringDecoder.GetString(994776857)}", typeof(EndConditionType),
              false, true, EndConditionType.GetAll(),
              false, $"{StringDecoder.GetString(994812518)}", false));

            _commands.Add(new KeyedPropertyItem(StringDecoder.GetString(994766495),
            new CalcerDescriptor(
                new ResourceKey(1, $"{StringDecoder.GetString(994766501)}"),
                $"{StringDecoder.GetString(994766495)}", $"{StringDecoder.GetString(994767198)}", $"{StringDecoder.GetString(994766588)}", null),
            rampSettings, $"{StringDecoder.GetString(994776874)}", typeof(EndConditionType),
            false, true, EndConditionType.GetAll(),
            false, $"{StringDecoder.GetString(994812518)}", false));


            _commands.Add(new ActionItem2($"{StringDecoder.GetString(994777250)}",
                    new CalcerDescriptor(
                    new ResourceKey(1, $"{StringDecoder.GetString(994777269)}"),
                    $"{StringDecoder.GetString(994777250)}",
                    $"{StringDecoder.GetString(994777966)}", $"{StringDecoder.GetString(994777977)}", null),
                    false, CommonCommandsDa.Ok, null, ButtonStyle.Standard,
                    $"{StringDecoder.GetString(994777250)}"));

            _commands.Add(new ActionItem2($"{StringDecoder.GetString(994777867)}",
                  new CalcerDescriptor
                      (
                      new ResourceKey(1, $"{StringDecoder.GetString(994777886)}"),
                      $"{StringDecoder.GetString(994777867)}",
                      $"{StringDecoder.GetString(994777907)}", $"{StringDecoder.GetString(994777977)}", null),
                  false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, $"{StringDecoder.GetString(994777867)}"));

            // The point list entry is added only when points exist, so with no picks the list
            // holds seven items, including the Ok and Cancel buttons.
            if (points.Count > 0)
            {
                _commands.Add(new CommandItem(StringDecoder.GetString(994767133),
                       new CalcerDescriptor(
                           new ResourceKey(1, $"{StringDecoder.GetString(994767147)}"),
                           $"{StringDecoder.GetString(994767133)}",
                           $"{StringDecoder.GetString(994767133)}", $"{StringDecoder.GetString(994767324)}", null),
                       false, false, points.ToArray(), true));
            }
        }

        return _commands;
    }


    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]
        {
            BuildingDB.Commands.Scenarios.ComEleRampPoly.AddNewRampPoly,
            BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick,
        };
    }
    internal override bool CanExecuteCommand(CommandState arg)
    {
        // Reports only AddNewRampPoly as executable, and only when its parameter is a StoryInfo;
        // every other command returns false.
        if (arg.GetCommand() == BuildingDB.Commands.Scenarios.ComEleRampPoly.AddNewRampPoly &&
                arg.GetCommandParameter() is StoryInfo)
        {
            return true;
        }

        return false;
    }
    internal override void UpdateCommandState(CommandState arg)
    {
        // Enables the four in-session commands and keeps the tool open after each one;
        // AddNewRampPoly is not touched here.
        if (arg.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD ||
           arg.GetCommand() == CommonCommandsDa.Ok ||
            arg.GetCommand() == CommonCommandsDa.Cancel ||
           arg.GetCommand() == CommonCommandsDa.RightClick)
        {
            arg.SetEnabled(true);
            arg.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState mi)
    {
        if (mi.GetCommand() == BuildingDB.Commands.Scenarios.ComEleRampPoly.AddNewRampPoly &&
             mi.GetCommandParameter() is StoryInfo)
        {
            // Rebuilds points, settings and items before the restore point is taken, so starting
            // again discards any earlier picks.
            ResetCore();

            // Both snapshots start as the state at tool start: StartRestorePoint is used for Cancel, StepRestorePoint for
            // error rollback.
            StartRestorePoint = nrt().TakeRestorePoint();
            StepRestorePoint = StartRestorePoint;
            mi.SetEnabled(true);
            return CommandResult.Continue;
        }



        // With no points yet, the first usable PointTwoD only stores the pick, and Ok, Cancel or
        // RightClick end the tool without adding a ramp.
        if (points.Count < 1)
        {
            if (mi.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD &&
     mi.GetCommandParameter() is ProfileSpec id && id.GetFirstKind() != null)
            {
                // When the pick has no second kind, a copy is stored with WinMain.CurrentLevel in
                // that slot; otherwise the pick itself is stored.
                if (id.GetSecondKind() == null)
                {
                    points.Add(new ProfileSpec(id.GetWidth(), id.GetHeight(),
                        id.GetFirstKind(), WinMain.CurrentLevel, id.GetCount(), id.GetItems()));
                }
                else
                {
                    points.Add(id);
                }

                mi.SetEnabled(true);
                // Clearing the cached items makes the next GetItems() call rebuild the list, so the
                // point list entry appears once points exist.
                _commands = null;
                return CommandResult.Continue;
            }

            if (mi.GetCommand() == CommonCommandsDa.Ok)
            {
                mi.SetEnabled(true);
                return CommandResult.Finished;
            }

            if (mi.GetCommand() == CommonCommandsDa.Cancel)
            {
                nrt().RestoreSnapshot(StartRestorePoint);

                mi.SetEnabled(true);
                return CommandResult.Finished;
            }

            if (mi.GetCommand() == CommonCommandsDa.RightClick)
            {
                mi.SetEnabled(true);
                return CommandResult.Finished;
            }
        }
        else
        {
            if (mi.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD &&
mi.GetCommandParameter() is ProfileSpec g && g.GetFirstKind() != null && rampSettings.secRamp != null && rampSettings.secRamp != null)
            {
                // Every later point is made relative to the first. For example, if points[0] has
                // count 0, the pick has count 2 and GetDistanceTo between their first kinds
                // returns 1, then ElevDiff is 2 and levelOffset is 3.
                int ElevDiff = g.GetCount() - points[0].GetCount();
                int levelOffset = ElevDiff + points[0].GetFirstKind().GetDistanceTo(g.GetFirstKind());
                // The new point's first kind is the ancestor of the first point's first kind at
                // the first point's count, so all later points share that reference.
                StoryInfo edge = points[0].GetFirstKind().GetAncestor(points[0].GetCount());

                if (g.GetSecondKind() == null)
                {
                    points.Add(new ProfileSpec(g.GetWidth(), g.GetHeight(),
                        edge, WinMain.CurrentLevel, levelOffset, g.GetItems()));
                }
                else
                {
                    points.Add(new ProfileSpec(g.GetWidth(), g.GetHeight(),
                        edge, g.GetSecondKind(), levelOffset, g.GetItems()));
                }

                mi.SetEnabled(true);
                _commands = null;
                return CommandResult.Continue;
            }

            if (mi.GetCommand() == CommonCommandsDa.RightClick || mi.GetCommand() == CommonCommandsDa.Ok)
            {
                // Finishing needs at least two points. With one point, Ok or RightClick falls
                // through to the final return and ends the tool with no ramp and no new restore
                // point.
                if (points.Count > 1)
                {
                    try
                    {
                        // Shifts counts so that the largest becomes zero. With counts 0 and 3,
                        // Maxd is 3, the counts become -3 and 0, and the first kinds move to their
                        // ancestors at 3 and 6. When Maxd is 0 or below, the points are left
                        // unchanged.
                        int Maxd = points.Select(_ => _.GetCount()).Max();

                        if(Maxd > 0)
                        {
                            List<ProfileSpec> shiftedPoints = new List<ProfileSpec>();

                            foreach (ProfileSpec c2 in points)
                            {
                                // Each shifted point takes the items of the last picked point
                                // rather than its own.
                                shiftedPoints.Add(new ProfileSpec(c2.GetWidth(), c2.GetHeight(),
                                 c2.GetFirstKind().GetAncestor(c2.GetCount() + Maxd), c2.GetSecondKind(), 
                                 c2.GetCount() - Maxd, points.Last().GetItems()));
                            }

                            points = shiftedPoints;
                        }

                        // The point with the lowest count supplies the floor kind that decides
                        // which node receives the ramp.
                        var BottomEdge = points.OrderBy(_ => _.GetCount()).First();

                        StoryInfo FlrBounds = BottomEdge.GetFirstKind();

                        // If the last point's items include that kind, AddRamp runs once on each
                        // distinct owner node of those items; otherwise it runs once on the floor
                        // kind's owner node, and it is skipped when that kind is null.
                        if (points.Last().GetItems().Contains(FlrBounds))
                        {
                            foreach (var VV in points.Last().GetItems().Select(_ => _.GetOwnerNode()).Distinct())
                            {
                                // Each point becomes a WeightedEntry carrying its width, height,
                                // second kind and count, kept in the current list order.
                                VV.AddRamp(rampSettings.SecRamp, rampSettings.floorCover, rampSettings.RampEdgeLeft, rampSettings.RampEdgeRight,
                                points.Select(
                                 id => new WeightedEntry(
                                     id.GetWidth(), id.GetHeight(), id.GetSecondKind(), id.GetCount()
                                     )).ToArray());
                            }
                        }
                        else
                        {
                            FlrBounds?.GetOwnerNode().AddRamp(rampSettings.SecRamp, rampSettings.floorCover, rampSettings.RampEdgeLeft, rampSettings.RampEdgeRight,

                                points.Select(
                                  id => new WeightedEntry(
                                      id.GetWidth(), id.GetHeight(), id.GetSecondKind(), id.GetCount()
                                      )).ToArray()

                                );



                        }
                        // Taking a new step restore point after success means a later failure
                        // rolls back only to this point, not to tool start; points and items are
                        // then cleared.
                        StepRestorePoint = nrt().TakeRestorePoint();
                        _commands = null;
                        points = new List<ProfileSpec>();
                    }
                    catch
                    {
                        // An exception from the shift or from AddRamp rolls back to the last step
                        // restore point and ends the tool.
                        nrt().RestoreSnapshot(StepRestorePoint);

                        mi.SetEnabled(true);
                        return CommandResult.Finished;
                    }




                    mi.SetEnabled(true);
                    return CommandResult.Finished;
                }
            }


            if (mi.GetCommand() == CommonCommandsDa.Cancel)
            {
                // Cancel with points restores the state from when AddNewRampPoly ran, discarding
                // every change made since then.
                nrt().RestoreSnapshot(StartRestorePoint);

                mi.SetEnabled(true);
                return CommandResult.Finished;
            }
        }

        // Commands not handled above end the tool, including a PointTwoD whose parameter is not a
        // ProfileSpec or has no first kind.
        return CommandResult.Finished;
    }
}
