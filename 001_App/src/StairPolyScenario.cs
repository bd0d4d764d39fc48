/*
 * Runs a drawing tool that builds a stair or ramp along a route of picked points and rolls the
 * model back on cancel or failure. One of the three start commands, given a StoryInfo, resets the
 * tool, takes restore points and picks one of three modes. Each PointTwoD command then adds a
 * ProfileSpec to PointsOnPolyRoute. A build runs on Ok or right-click once there are at least two
 * points, or at once when the fourth point arrives in the middle mode. The build rebases the
 * points, turns them into WeightedEntry values with levels chosen by the mode, and calls AddStair.
 * GetItems builds the property panel from the mode flags, stairParameters, SlopeDoubleForUI and
 * the point count, and caches it until a handler sets the cache to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;

internal sealed class StairPolyScenario : ToolBase
{
    /// <summary>
    /// Set only by AddNewStairPoly2. It adds four rows to the panel and makes the fourth point
    /// start the build. A build in this mode with any count other than four clears it first.
    /// </summary>
    bool PlaceInTheMiddle;
    /// <summary>
    /// Set only by AddNewStairPoly3. It gives each inner point of the route its own level, worked
    /// out from the cumulative length along the route.
    /// </summary>
    bool PoligonalMethod;
    /// <summary>
    /// Points picked so far. The first is stored as given, or copied with the current level when it
    /// has no second kind. Each later point is rebased onto the first point's ancestor. Each
    /// successful build replaces the list with an empty one.
    /// </summary>
    List<ProfileSpec> PointsOnPolyRoute;
    /// <summary>
    /// Cached panel rows. Null means GetItems rebuilds them. Reset, each accepted point and each
    /// build set it to null, so rows that depend on the flags or the point count stay current.
    /// </summary>
    List<Dialogs.IPropertyItem> MScenarioInterface;
    /// <summary>
    /// The constructor fills this with placeholder values (mostly null). ResetCore replaces it with
    /// values looked up in the drawing, and the panel rows bind to its properties by name.
    /// </summary>
    internal StairPolyViewModel stairParameters;
    /// <summary>
    /// Starts at 0 and is set to 120 by ResetCore. The polygonal mode subtracts it from segment
    /// lengths, and every AddStair call receives it.
    /// </summary>
    DoubleValueItem SlopeDoubleForUI = new DoubleValueItem(0, AnnotationToolCommand.Standard);


    /// <summary>
    /// Builds only a placeholder parameter set with default profile source and outline. The real
    /// values are loaded when a start command calls ResetCore.
    /// </summary>
    internal StairPolyScenario(ToolContext context) : base(context, context.nrt())
    {
        stairParameters = new StairPolyViewModel(null, null, null, null,
            new ProfileSourceType(default(ProfileSourceKind)),
            new StairPolyOutline(default(dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd)),
            null, null, null);
    }
    public override string ToString()
    {
        // The display name is read through StringDecoder by numeric id.
        return StringDecoder.GetString(994767883);
    }

    /// <summary>
    /// Puts the tool back to its starting state for a new session. It clears the mode flags, the
    /// cached panel and the points, sets the slope to 120, then loads each stair parameter from the
    /// drawing. Each parameter is looked up by a name held in ComEleStairPoly, with a fallback when
    /// no item has that name. The new parameter set is built only after every lookup has been done,
    /// and Refresh runs last.
    /// </summary>
    internal override void ResetCore()
    {
        PlaceInTheMiddle = false;
        PoligonalMethod = false;
        MScenarioInterface = null;
        PointsOnPolyRoute = new List<ProfileSpec>();
        SlopeDoubleForUI.ValueDouble = 120;
        // Both section lookups fall back to GetValueSet() rather than to the first handler, so
        // they have a value even when no handler carries the configured name.
        var landingSection = (nry() as StopLayout).GetDrawing()
            .RequestHandlers
            .Where(a => a.GetName() == ComEleStairPoly.StairPolyNameText)
            .FirstOrDefault();
        if (landingSection == null)
        {
            landingSection = (nry() as StopLayout).GetDrawing().GetValueSet();
        }
        var stairLandingSection = (nry() as StopLayout).GetDrawing()
            .RequestHandlers
            .Where(a => a.GetName() == ComEleStairPoly.StairPolyTitleText)
            .FirstOrDefault();
        if (stairLandingSection == null)
        {
            stairLandingSection = (nry() as StopLayout).GetDrawing().GetValueSet();
        }
        var level = (nry() as StopLayout).GetDrawing()
            .DeflectionRules
            .Where(a => a.ReadName() == ComEleStairPoly.StairPolyNoteText)
            .FirstOrDefault();
        if (level == null)
        {
            // First() throws if DeflectionRules is empty, and that exception leaves ResetCore
            // before stairParameters is replaced.
            level = (nry() as StopLayout).GetDrawing().DeflectionRules.First();
        }
        var axis = (nry() as StopLayout).GetDrawing()
            .TertiarySource
            .Where(a => a.ReadName() == ComEleStairPoly.StairPolyLevelText)
            .FirstOrDefault();
        if (axis == null)
        {
            // Unlike the other fallbacks this one uses FirstOrDefault, so axis stays null when
            // TertiarySource is empty.
            axis = (nry() as StopLayout).GetDrawing().TertiarySource.FirstOrDefault();
        }
        // The profile source and outline come straight from ComEleStairPoly settings, and the
        // first value of each type's GetAll is used when a setting is null.
        ProfileSourceType profileSource = ComEleStairPoly.StairPolyProfileSource;
        if (profileSource == null)
        {
            profileSource = ProfileSourceType.GetAll().First();
        }

        StairPolyOutline stairKind = ComEleStairPoly.StairPolyShape;
        if (stairKind == null)
        {
            stairKind = StairPolyOutline.GetAll().First();
        }

        // The search runs over ResultColumnsByCode(), but the fallback is the first item of
        // ConnectionRules, a different collection.
        var firstType = (nry() as StopLayout).GetDrawing()
            .ResultColumnsByCode()
            .Where(a => a.ReadName() == ComEleStairPoly.StairPolyRiserText)
            .FirstOrDefault();
        if (firstType == null)
        {
            firstType = (nry() as StopLayout).GetDrawing().ConnectionRules.First();
        }
        var secondType = (nry() as StopLayout).GetDrawing()
            .ResultColumnsByCode()
            .Where(a => a.ReadName() == ComEleStairPoly.StairPolyWidthText)
            .FirstOrDefault();
        if (secondType == null)
        {
            secondType = (nry() as StopLayout).GetDrawing().ConnectionRules.First();
        }
        // The load is searched in CreateSecondCaseTable() and falls back to the first of
        // PersistentItems.
        var beamLoad = (nry() as StopLayout).GetDrawing()
            .CreateSecondCaseTable()
            .Where(a => a.GetName() == ComEleStairPoly.StairPolyTreadText)
            .FirstOrDefault();
        if (beamLoad == null)
        {
            beamLoad = (nry() as StopLayout).GetDrawing().PersistentItems.First();
        }

        // The constructor takes its arguments in a fixed position order. Axis comes before level
        // here, although the lookups above run the other way.
        stairParameters = new StairPolyViewModel(landingSection, stairLandingSection, axis, level, profileSource, stairKind, firstType, secondType, beamLoad);

        Refresh();

    }

    /// <summary>
    /// Builds the panel rows once and returns the cached list until MScenarioInterface is set to
    /// null. The flags and the point count are read only at build time, so they count only through
    /// that reset. The rows are, in order: draw mode, two section choices from RequestHandlers, an
    /// axis from TertiarySource, the slope value, a bool, the profile source, the four middle-mode
    /// choices, Ok and Cancel buttons, and a list of the picked points once one exists.
    /// </summary>
    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        if (MScenarioInterface == null)
        {
            MScenarioInterface = new List<Dialogs.IPropertyItem>();
            MScenarioInterface.Add(new PropertyItem2(DrawMode.Draw));
            MScenarioInterface.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994767894),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994767932)),
                    StringDecoder.GetString(994768081),
                    StringDecoder.GetString(994768081),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                stairParameters,
                StringDecoder.GetString(994776678),
                typeof(RequestHandlerBase),
                false,
                true,
                (nry() as StopLayout).GetDrawing().RequestHandlers,
                false,
                StringDecoder.GetString(994812518),
                false));
            MScenarioInterface.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994766837),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994768006)),
                    StringDecoder.GetString(994766779),
                    StringDecoder.GetString(994766779),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                stairParameters,
                StringDecoder.GetString(994776886),
                typeof(RequestHandlerBase),
                false,
                true,
                (nry() as StopLayout).GetDrawing().RequestHandlers,
                false,
                StringDecoder.GetString(994812518),
                false));
            MScenarioInterface.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994763993),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994768059)),
                    StringDecoder.GetString(994763993),
                    StringDecoder.GetString(994763993),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                stairParameters,
                StringDecoder.GetString(994776663),
                typeof(AxisKind3),
                false,
                true,
                (nry() as StopLayout).GetDrawing().TertiarySource,
                false,
                StringDecoder.GetString(994812518),
                false));
            // This row binds to SlopeDoubleForUI itself with an empty property name, while the
            // other value rows bind to named properties of stairParameters.
            MScenarioInterface.Add(new PropertyItem(
                StringDecoder.GetString(994802098),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994768748)),
                    StringDecoder.GetString(994768641),
                    StringDecoder.GetString(994768641),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                SlopeDoubleForUI,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true));
            MScenarioInterface.Add(new PropertyItem(
                StringDecoder.GetString(994768684),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994768696)),
                    StringDecoder.GetString(994768877),
                    StringDecoder.GetString(994768877),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                stairParameters,
                StringDecoder.GetString(994776689),
                typeof(bool),
                false,
                true));
            MScenarioInterface.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994768778),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994768788)),
                    StringDecoder.GetString(994768457),
                    StringDecoder.GetString(994768457),
                    StringDecoder.GetString(994768122),
                    default((bool, byte, byte, byte, byte)?)),
                stairParameters,
                StringDecoder.GetString(994776644),
                typeof(ProfileSourceType),
                false,
                true,
                ProfileSourceType.GetAll(),
                false,
                StringDecoder.GetString(994812518),
                false));
            // These four rows exist only while PlaceInTheMiddle is true, so a mode switch shows
            // them only after the cache is cleared.
            if (PlaceInTheMiddle)
            {
                MScenarioInterface.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994768510),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994768399)),
                        StringDecoder.GetString(994768416),
                        StringDecoder.GetString(994768416),
                        StringDecoder.GetString(994768595),
                        default((bool, byte, byte, byte, byte)?)),
                    stairParameters,
                    StringDecoder.GetString(994777012),
                    typeof(StairPolyOutline),
                    false,
                    true,
                    StairPolyOutline.GetAll(),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
                // The options are CalcerSource and ConnectionRules joined and sorted by name. The
                // next row builds the same list again.
                MScenarioInterface.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994768609),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994768626)),
                        StringDecoder.GetString(994768551),
                        StringDecoder.GetString(994768551),
                        StringDecoder.GetString(994768595),
                        default((bool, byte, byte, byte, byte)?)),
                    stairParameters,
                    StringDecoder.GetString(994776969),
                    typeof(NamedItem3),
                    false,
                    true,
                    Enumerable.Concat<NamedItem3>(
                        (nry() as StopLayout).GetDrawing().CalcerSource,
                        (nry() as StopLayout).GetDrawing().ConnectionRules)
                        .OrderBy(b => b.ReadName()),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
                MScenarioInterface.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994768560),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994769218)),
                        StringDecoder.GetString(994769271),
                        StringDecoder.GetString(994769271),
                        StringDecoder.GetString(994768595),
                        default((bool, byte, byte, byte, byte)?)),
                    stairParameters,
                    StringDecoder.GetString(994776987),
                    typeof(NamedItem3),
                    false,
                    true,
                    Enumerable.Concat<NamedItem3>(
                        (nry() as StopLayout).GetDrawing().CalcerSource,
                        (nry() as StopLayout).GetDrawing().ConnectionRules)
                        .OrderBy(b => b.ReadName()),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
                // The options are PersistentItems followed by ChartItemSource, kept in that order
                // without sorting.
                MScenarioInterface.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994769154),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994769199)),
                        StringDecoder.GetString(994769344),
                        StringDecoder.GetString(994769344),
                        StringDecoder.GetString(994768595),
                        default((bool, byte, byte, byte, byte)?)),
                    stairParameters,
                    StringDecoder.GetString(994777002),
                    typeof(BeamLoad),
                    false,
                    true,
                    Enumerable.Concat<PersistentBase>(
                        (nry() as StopLayout).GetDrawing().PersistentItems,
                        (nry() as StopLayout).GetDrawing().ChartItemSource),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
            }
            MScenarioInterface.Add(new ActionItem2(
                StringDecoder.GetString(994777250),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994777269)),
                    StringDecoder.GetString(994777250),
                    StringDecoder.GetString(994777966),
                    StringDecoder.GetString(994777977),
                    default((bool, byte, byte, byte, byte)?)),
                false,
                CommonCommandsDa.Ok,
                null,
                ButtonStyle.Large,
                StringDecoder.GetString(994777250)));
            MScenarioInterface.Add(new ActionItem2(
                StringDecoder.GetString(994777867),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994777886)),
                    StringDecoder.GetString(994777867),
                    StringDecoder.GetString(994777907),
                    StringDecoder.GetString(994777977),
                    default((bool, byte, byte, byte, byte)?)),
                false,
                CommonCommandsDa.Cancel,
                null,
                ButtonStyle.Large,
                StringDecoder.GetString(994777867)));
            // Shown only after at least one point has been accepted, as a snapshot array of the
            // points at the time the panel was built.
            if (PointsOnPolyRoute.Count > 0)
            {
                MScenarioInterface.Add(new CommandItem(
                    StringDecoder.GetString(994769389),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994769402)),
                        StringDecoder.GetString(994769389),
                        StringDecoder.GetString(994769389),
                        StringDecoder.GetString(994769327),
                        default((bool, byte, byte, byte, byte)?)),
                    false,
                    false,
                    PointsOnPolyRoute.ToArray(),
                    false));
            }
        }
        return MScenarioInterface;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        // Every command this tool reacts to: the three start variants, point input, and the Ok,
        // Cancel and right-click commands.
        return new ICommand[] {
            BuildingDB.Commands.Scenarios.ComEleStairPoly.AddNewStairPoly,
            BuildingDB.Commands.Scenarios.ComEleStairPoly.AddNewStairPoly2,
            BuildingDB.Commands.Scenarios.ComEleStairPoly.AddNewStairPoly3,

            BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,

            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick,
        };
    }

    /// <summary>
    /// Only a start command with a StoryInfo parameter is reported here as executable. The other
    /// commands are enabled through UpdateCommandState.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState powerline_Command)
    {
        if (powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly
            || powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly2
            || powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly3)
        {
            if (powerline_Command.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Point input, Ok, Cancel and right-click are always enabled and keep the tool open, whatever
    /// the current point count.
    /// </summary>
    internal override void UpdateCommandState(CommandState powerline_Command)
    {
        if (powerline_Command.GetCommand() == BuildingCommands.PointTwoD
            || powerline_Command.GetCommand() == CommonCommandsDa.Ok
            || powerline_Command.GetCommand() == CommonCommandsDa.Cancel
            || powerline_Command.GetCommand() == CommonCommandsDa.RightClick)
        {
            powerline_Command.SetEnabled(true);
            powerline_Command.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Handles commands as a small state machine keyed on the point count. A start command begins a
    /// session, the first point opens the route, later points extend it, and Ok, right-click or a
    /// fourth middle-mode point builds it. Cancel restores the model to the start of the session.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState powerline_Command)
    {
        if (powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly
            || powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly2
            || powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly3)
        {
            if (powerline_Command.GetCommandParameter() is StoryInfo)
            {
                // ResetCore must run before the restore points and flags are set, because it
                // clears both flags and empties the point list.
                ResetCore();
                // StartRestorePoint holds the model as it was when the tool started, and Cancel always restores
                // it. StepRestorePoint starts equal to it and is moved forward after each build.
                StartRestorePoint = nrt().TakeRestorePoint();
                StepRestorePoint = StartRestorePoint;
                // The three start commands differ only in the mode flags: the second sets the
                // middle mode, the third the polygonal mode, and the first neither.
                if (powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly2)
                {
                    PlaceInTheMiddle = true;
                    PoligonalMethod = false;
                }
                else if (powerline_Command.GetCommand() == ComEleStairPoly.AddNewStairPoly3)
                {
                    PlaceInTheMiddle = false;
                    PoligonalMethod = true;
                }
                else
                {
                    PlaceInTheMiddle = false;
                    PoligonalMethod = false;
                }
                powerline_Command.SetEnabled(true);
                return CommandResult.Continue;
            }

        }
        // No point yet: only a first point, Ok, Cancel or right-click does anything here.
        if (PointsOnPolyRoute.Count < 1)
        {
            if (powerline_Command.GetCommand() == BuildingCommands.PointTwoD)
            {
                var ob = powerline_Command.GetCommandParameter();
                if (ob is ProfileSpec qfz)
                {
                    // A point whose first kind is null is not stored. It falls through to the
                    // final return and ends the tool.
                    if (qfz.GetFirstKind() != null)
                    {
                        if (qfz.GetSecondKind() == null)
                        {
                            // With no second kind, the point is copied so that its second kind
                            // becomes the current level of the main window.
                            PointsOnPolyRoute.Add(new ProfileSpec(qfz.GetWidth(), qfz.GetHeight(), qfz.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, qfz.GetCount(), qfz.GetItems()));
                        }
                        else
                        {
                            PointsOnPolyRoute.Add(qfz);
                        }
                        powerline_Command.SetEnabled(true);
                        MScenarioInterface = null;
                        return CommandResult.Continue;
                    }
                }
            }


            // Ok or right-click before any point ends the tool without building and without
            // restoring the model.
            if (powerline_Command.GetCommand() == CommonCommandsDa.Ok)
            {
                powerline_Command.SetEnabled(true);
                return CommandResult.Finished;
            }
            if (powerline_Command.GetCommand() == CommonCommandsDa.Cancel)
            {
                nrt().RestoreSnapshot(StartRestorePoint);
                powerline_Command.SetEnabled(true);
                return CommandResult.Finished;
            }
            if (powerline_Command.GetCommand() == CommonCommandsDa.RightClick)
            {
                powerline_Command.SetEnabled(true);
                return CommandResult.Finished;
            }
        }
        else
        {
            // At least one point exists: further points are rebased onto the first one.
            if (powerline_Command.GetCommand() == BuildingCommands.PointTwoD)
            {
                var ob = powerline_Command.GetCommandParameter();
                if (ob is ProfileSpec m1)
                {
                    // A later point is accepted only when it has a first kind and both the landing
                    // and ramp section values are set. Otherwise control drops to the build and
                    // cancel checks below.
                    if (m1.GetFirstKind() != null && stairParameters.LandingSectionValue != null && stairParameters.RampSectionValue != null)
                    {
                        // The stored count is the count difference plus the distance from the
                        // first point's first kind to this one's. The first kind becomes the first
                        // point's ancestor at the first point's count. For example, a first count
                        // of 2, a new count of 5 and a distance of 3 give a count of 6, and every
                        // later point shares that same ancestor.
                        var ghp = m1.GetCount() - PointsOnPolyRoute[0].GetCount();
                        var m = ghp + PointsOnPolyRoute[0].GetFirstKind().GetDistanceTo(m1.GetFirstKind());
                        var m3 = PointsOnPolyRoute[0].GetFirstKind().GetAncestor(PointsOnPolyRoute[0].GetCount());
                        if (m1.GetSecondKind() == null)
                        {
                            PointsOnPolyRoute.Add(new ProfileSpec(m1.GetWidth(), m1.GetHeight(), m3, PrilaFens.WinMain.CurrentLevel, m, m1.GetItems()));
                        }
                        else
                        {
                            PointsOnPolyRoute.Add(new ProfileSpec(m1.GetWidth(), m1.GetHeight(), m3, m1.GetSecondKind(), m, m1.GetItems()));
                        }
                        // Normally the tool waits for more points. In the middle mode the fourth
                        // point does not return here, so it goes straight on to the build below.
                        if (!PlaceInTheMiddle || PointsOnPolyRoute.Count != 4)
                        {
                            powerline_Command.SetEnabled(true);
                            MScenarioInterface = null;
                            return CommandResult.Continue;
                        }
                    }
                }
            }
            // Build when the middle mode has four points, or when Ok or right-click arrives with
            // at least two. A single point is not built and falls through.
            if ((PlaceInTheMiddle && PointsOnPolyRoute.Count == 4) || ((powerline_Command.GetCommand() == CommonCommandsDa.RightClick || powerline_Command.GetCommand() == CommonCommandsDa.Ok) && PointsOnPolyRoute.Count > 1))
            {
                // A build started by Ok or right-click with two or three points drops the middle
                // mode, so neither the middle levels nor the extra settings below are applied.
                if (PointsOnPolyRoute.Count != 4)
                {
                    PlaceInTheMiddle = false;
                }
                try
                {
                    // Rebases all counts so that the largest becomes 0: each first kind moves up
                    // count+max ancestors and each count drops by max. For example, counts 0, 2
                    // and 5 give max 5, new counts -5, -3 and 0, and ancestors at 5, 7 and 10.
                    // Every point also takes the last point's items. When max is 0 or less the
                    // points stay as they are.
                    var max = PointsOnPolyRoute.Select(b => b.GetCount()).Max();
                    if (max > 0)
                    {
                        List<ProfileSpec> m = new List<ProfileSpec>();
                        foreach (var item in PointsOnPolyRoute)
                        {
                            m.Add(new ProfileSpec(item.GetWidth(), item.GetHeight(), item.GetFirstKind().GetAncestor(item.GetCount() + max), item.GetSecondKind(), item.GetCount() - max, PointsOnPolyRoute.Last().GetItems()));
                        }
                        PointsOnPolyRoute = m;
                    }
                    // tu is the first kind of the point with the smallest count. OrderBy is
                    // stable, so on a tie the earliest picked point wins.
                    var frs = PointsOnPolyRoute.OrderBy(a => a.GetCount()).First();
                    var tu = frs.GetFirstKind();
                    // One WeightedEntry per point, in picking order. The loops below set the index
                    // and level of each entry.
                    var t = PointsOnPolyRoute.Select(b => new WeightedEntry(b.GetWidth(), b.GetHeight(), b.GetSecondKind(), b.GetCount())).ToArray();
                    // Middle mode: the first entry gets index -1 and the last gets index 0, both
                    // at the level found or created for MAbove with value 0. The inner entries get
                    // index 0 at the MBelow level with value -0.5.
                    if (PlaceInTheMiddle)
                    {
                        var Level1 = helpGetFromPowerlineByKind(PrilaFens.WinMain.MBuilding, fob().DeflectionRules, CalcCellKind.MAbove, 0, -0.5);
                        var Level2 = helpGetFromPowerlineByKind(PrilaFens.WinMain.MBuilding, fob().DeflectionRules, CalcCellKind.MBelow, 0, -0.5);
                        for (int i = 0; i < t.Length; i++)
                        {
                            if (i == 0)
                            {
                                t[i].SetIndex(-1);
                                t[i].SetCategory(Level1);
                            }
                            else if (i == t.Length - 1)
                            {
                                t[i].SetIndex(0);
                                t[i].SetCategory(Level1);
                            }
                            else
                            {
                                t[i].SetIndex(0);
                                t[i].SetCategory(Level2);
                            }
                        }
                    }
                    // Polygonal mode, first pass: total of the trimmed segment lengths. Each
                    // segment loses the slope once, inner segments lose it once more, and each is
                    // floored at 50, so the total is at least 50 and never zero. For example,
                    // segments of 1000, 800 and 600 with slope 120 give 880, 560 and 480, a total
                    // of 1920.
                    if (PoligonalMethod)
                    {
                        var Level1 = helpGetFromPowerlineByKind(PrilaFens.WinMain.MBuilding, fob().DeflectionRules, CalcCellKind.MAbove, 0, -0.5);
                        var all = 0.0;
                        for (int i = 0; i < t.Length - 1; i++)
                        {
                            var frm = new devDept.Geometry.Point2D(t[i].GetAmount(), t[i].GetWeight());
                            var t2 = new devDept.Geometry.Point2D(t[i + 1].GetAmount(), t[i + 1].GetWeight());
                            var m = frm.DistanceTo(t2) - SlopeDoubleForUI.ValueDouble;
                            // Segment i is inner when neither of its ends is the first or the last
                            // point of the route.
                            if (i > 0 && i < t.Length - 2)
                            {
                                m = m - SlopeDoubleForUI.ValueDouble;
                            }
                            m = Math.Max(50, m);
                            all = all + m;
                        }
                        // Second pass: each inner point adds the trimmed length of the segment
                        // ending at it, using the same rule as the first pass. With the numbers
                        // above, point 1 has 880 and gets p = -round(1 - 880/1920, 6) = -0.541667.
                        // Point 2 has 1440 and gets p = -0.25. The end points use the MAbove level
                        // with value 0, as in the middle mode.
                        var all2 = 0.0;
                        for (int i = 0; i < t.Length; i++)
                        {
                            if (i == 0)
                            {
                                t[i].SetIndex(-1);
                                t[i].SetCategory(Level1);
                            }
                            else if (i == t.Length - 1)
                            {

                                t[i].SetIndex(0);
                                t[i].SetCategory(Level1);
                            }
                            else
                            {

                                var frm = new devDept.Geometry.Point2D(t[i - 1].GetAmount(), t[i - 1].GetWeight());
                                var t2 = new devDept.Geometry.Point2D(t[i].GetAmount(), t[i].GetWeight());
                                var m = frm.DistanceTo(t2) - SlopeDoubleForUI.ValueDouble;
                                // This matches the inner-segment test of the first pass shifted by
                                // one, because here the segment runs from point i-1 to point i.
                                if (i > 1 && i < t.Length - 1)
                                {
                                    m = m - SlopeDoubleForUI.ValueDouble;
                                }
                                m = Math.Max(50, m);
                                all2 = all2 + m;

                                var Level2 = helpGetFromPowerlineByKind(PrilaFens.WinMain.MBuilding, fob().DeflectionRules, CalcCellKind.MBelow, 0, -Math.Round(1 - (all2 / all), 6));
                                t[i].SetIndex(0);
                                t[i].SetCategory(Level2);
                            }
                        }
                    }

                    // When the last point's items include tu, one stair is added per distinct
                    // owner node of those items. Otherwise a single stair is added on tu's owner
                    // node, and none at all when tu is null.
                    var last = PointsOnPolyRoute.Last();
                    if (last.GetItems().Contains(tu))
                    {
                        foreach (var item in last.GetItems().Select(a => a.GetOwnerNode()).Distinct())
                        {
                            // All stairs get the same sections, cover, export kind, slope, move-on
                            // value and entry array t.
                            var sp = item.AddStair(stairParameters.SecLanding,
                                stairParameters.SecRamp,
                                stairParameters.CoverValue,
                                stairParameters.ExportCase.Kind,
                                SlopeDoubleForUI.ValueDouble,
                                stairParameters.MoveOn,
                                t);
                            // Middle mode only: sets three style values from stairParameters, then
                            // fills the rule slot of the second end handle. That handle is taken
                            // from the array by index 1, so a stair with fewer than two end
                            // handles throws and the catch below rolls back.
                            if (PlaceInTheMiddle)
                            {
                                sp.SetCalcerLiteral(ConstraintKind.StartStyle, false, stairParameters.SectionBeam);
                                sp.SetCalcerLiteral(ConstraintKind.EndStyle, false, stairParameters.SectionCol);
                                sp.SetCalcerLiteral(ConstraintKind.Label, false, stairParameters.SectionWall);
                                var f = sp.GetEndHandles().ToArray<RefreshTarget>()[1];
                                var hf2 = new dje_z2BT8M735KFZ47SRTJC5N92RSY89YTECQGTZVN4UN_ejd(dje_zS34VW287WRT85DM5U3NNGBANV67TUDM5KZU9MF6Z_ejd.True);
                                // The new rule object is stored on the handle first and then
                                // applied to its slot. The slot's rule is then read back as a
                                // SegmentOffsetRule, and a different rule type would throw into
                                // the catch.
                                f.SetCalcerLiteral(RefreshTarget.RuleStateKey, false, hf2);

                                hf2.ApplyRule(f.RuleSlot, fob());
                                var m3 = (SegmentOffsetRule)f.RuleSlot.GetRule();
                                // QuickCase selects which display flags are switched on. Any other
                                // case leaves the rule as created.
                                switch (stairParameters.QuickCase.Case)
                                {
                                    case dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd.Stair:
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowStartDimension, false, true);
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowStartExtension, false, true);
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowEndExtension, false, true);
                                        break;
                                    case dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd.Slope:
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowTextBorder, false, true);
                                        m3.SetCalcerLiteral(SegmentOffsetRule.CenterTextOnLine, false, true);
                                        break;
                                    case dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd.SplitStair:
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowFirstLabel, false, true);
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowSecondLabel, false, true);
                                        m3.SetCalcerLiteral(SegmentOffsetRule.ShowStartDimension, false, true);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (tu != null)
                        {
                            tu.GetOwnerNode().AddStair(stairParameters.SecLanding,
                         stairParameters.SecRamp,
                         stairParameters.CoverValue,
                         stairParameters.ExportCase.Kind,
                         SlopeDoubleForUI.ValueDouble,
                         stairParameters.MoveOn,
                         t);
                        }
                    }
                    // After a successful build, the step restore point moves to the new model, and
                    // the panel cache and the point list are cleared before the tool finishes.
                    StepRestorePoint = nrt().TakeRestorePoint();
                    MScenarioInterface = null;
                    PointsOnPolyRoute = new List<ProfileSpec>();
                }
                catch
                {
                    // Any exception during the build rolls the model back to StepRestorePoint and ends the
                    // tool. No error is passed on.
                    nrt().RestoreSnapshot(StepRestorePoint);
                    powerline_Command.SetEnabled(true);
                    return CommandResult.Finished;
                }
                powerline_Command.SetEnabled(true);
                return CommandResult.Finished;
            }
            // Cancel discards the whole session back to StartRestorePoint, including runs that were already
            // built.
            if (powerline_Command.GetCommand() == CommonCommandsDa.Cancel)
            {
                nrt().RestoreSnapshot(StartRestorePoint);
                powerline_Command.SetEnabled(true);
                return CommandResult.Finished;
            }
        }
        // Any command not handled above ends the tool, including a point that failed its checks.
        return CommandResult.Finished;
    }
    /// <summary>
    /// This returns the first level that has no DynamicOperand and the requested kind. For MAbove
    /// the match is on DynamicValue == mm, and for MBelow on FourthKey == p. Both are exact double
    /// comparisons. If no level matches, a new green level is created from these values and
    /// returned.
    /// </summary>
    BuildingLevel helpGetFromPowerlineByKind(RegionBuilder2 builder,
                           ItemCollection<BuildingLevel> levels,
                           CalcCellKind levelSelection,
                           double mm,
                           double p)
    {

        // For each level it reads the dynamic flag, dynamic value, fourth key and dynamic operand
        // through ApplyConversions on the given builder. Levels are tried in collection order.
        foreach (var item in levels)
        {
            CalcConvertedValue valu = builder.ApplyConversions(item, new CalcerKey[] { BuildingLevel.DynamicFlagKey });
            double m = builder.ApplyConversions(item, new CalcerKey[] { BuildingLevel.DynamicValue });
            double pp = builder.ApplyConversions(item, new CalcerKey[] { BuildingLevel.FourthKey });
            GroupCalcerBase hg = builder.ApplyConversions(item, new CalcerKey[] { BuildingLevel.DynamicOperand });

            if (hg == null && valu.CellKind == levelSelection)
            {
                if (valu.CellKind == CalcCellKind.MAbove && m == mm)
                {
                    return item;
                }
                if (valu.CellKind == CalcCellKind.MBelow && pp == p)
                {
                    return item;
                }
            }
        }
        // The new level's name starts from a string read through StringDecoder, with a number
        // appended according to the kind.
        string pg = StringDecoder.GetString(994780025);
        if (levelSelection == CalcCellKind.MAbove)
        {
            // For MAbove the suffix is |mm| rounded to a whole number, so the value 0 used by this
            // tool appends 0.
            pg = pg + (Math.Round(Math.Abs(mm), 0)).ToString();
        }
        if (levelSelection == CalcCellKind.MBelow)
        {
            // For MBelow the suffix is |1 - |p*100|| rounded. For example p = -0.5 gives |1 - 50|
            // = 49, and p = -0.25 gives 24.
            pg = pg + (Math.Round(Math.Abs(1 - Math.Abs(p * 100)), 0)).ToString();
        }

        // GetUniqueName makes the name unique within the same DeflectionRules collection searched
        // above. The level keeps the exact mm and p values, so a later call with the same values
        // can match it in the loop.
        return new BuildingLevel(fob().DeflectionRules, fob(), AnnotationToolCommand.GetUniqueName(fob().DeflectionRules, pg, 0, false, true, string.Empty), levelSelection, mm, p, Color.FromRgb(0, 250, 0), null);
    }

}
