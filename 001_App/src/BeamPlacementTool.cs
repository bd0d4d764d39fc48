/*
 * Places beams on building stories from clicked 2D points, in four modes picked by the start
 * command: chained straight beams, braces between two points, three-point arcs, and plus-mode
 * cross beams that run between the nearest line objects on either side of a click. ExecuteCommand
 * is the state machine. A start command resets state, sets the mode flags and records the history
 * position. After that, each PointTwoD click either stores a point or builds elements through
 * BuildShiftedBeam, BuildBraces, BuildArcBeam or PlaceCrossBeams. GetItems builds the right panel
 * lazily from the same flags and points, so each step that changes them sets propertyItems to null
 * and returns RebuildUI. Cancel rolls the root back to the recorded position, while Ok and other
 * commands just close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrilaFens;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Geometry;
using Dialogs;

internal sealed class BeamPlacementTool : ToolBase
{
    /// <summary>
    /// Start of the next straight segment. It is null until the first click and is cleared by a
    /// right-click. It moves to each clicked end, so consecutive clicks chain beams.
    /// </summary>
    private ProfileSpec? firstPoint;
    /// <summary>
    /// Clicked arc points. The first keeps its own story and count, and later ones are stored
    /// relative to it. The list is emptied once the third point has built an arc.
    /// </summary>
    private List<ProfileSpec> arcPoints;
    /// <summary>
    /// Mode flags. ResetState clears only isBrace, so ExecuteCommand sets isPlus and isArc right
    /// after calling it.
    /// </summary>
    private bool isPlus;
    private bool isArc;
    private bool isBrace;
    /// <summary>
    /// Cached right-panel items. A null value makes GetItems rebuild them from the current flags
    /// and points.
    /// </summary>
    private List<IUserInterfaceUnit> propertyItems;
    /// <summary>
    /// Bound to the panel's material and brace-type items. Its Section and BraceType1 feed every
    /// build call, and its sectionData must be non-null before a click builds anything.
    /// </summary>
    internal BeamSectionState beamSettings;
    /// <summary>The history position when the tool started (Cancel goes back to it) and after the last built arc.</summary>
    private int? savedState;
    /// <summary>
    /// History position recorded after each arc is built, which the arc catch block rolls back to.
    /// It is only assigned there, so it stays null until this instance has built an arc.
    /// </summary>
    private int? stepState;
    /// <summary>
    /// Perpendicular shift in millimetres. Straight and brace modes move both ends along the left
    /// normal of the clicked direction, and plus mode moves the click point along the normal of
    /// angle.
    /// </summary>
    private DoubleValueItem offset = new DoubleValueItem(0, AnnotationToolCommand.Millimeter);
    /// <summary>
    /// Trim read only by BuildBraces, shortening secondSpan and the second half segments; the panel
    /// item "Shrink Length From Point" edits it.
    /// </summary>
    private DoubleValueItem secondShrink = new DoubleValueItem(0, AnnotationToolCommand.Millimeter);
    /// <summary>
    /// Trim read only by BuildBraces, shortening firstSpan and the first half segments; the panel
    /// item "Offset From Point" edits it.
    /// </summary>
    private DoubleValueItem firstShrink = new DoubleValueItem(0, AnnotationToolCommand.Millimeter);
    /// <summary>
    /// Cross-beam direction in degrees for plus mode, edited by the panel item labelled XOffset.
    /// ResetState does not clear it, so it carries over between sessions.
    /// </summary>
    private DoubleValueItem angle = new DoubleValueItem(0, AnnotationToolCommand.Degree);

    /// <summary>
    /// The section starts as null, and ResetState picks a real one when a start command runs.
    /// </summary>
    internal BeamPlacementTool(ToolContext context) : base(context, context.GetRoot())
    {
        beamSettings = new BeamSectionState(null);
        angle.ValueDouble = 0;
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994777766);
    }

    /// <summary>
    /// Clears the pending points, the trims, the offset and the cached panel, then builds a new
    /// BeamSectionState for the default section.
    /// </summary>
    internal override void ResetState()
    {
        isBrace = false;
        arcPoints = new List<ProfileSpec>();
        propertyItems = null;
        firstPoint = null;
        offset.ValueDouble = 0;
        secondShrink.ValueDouble = 0;
        firstShrink.ValueDouble = 0;
        StopLayout layout = GetLayout() as StopLayout;
        // The default section is the first ResultColumnsByCode entry named
        // ComEleBeam.BeamNameText. If there is none, the first ConnectionRules entry is used, and
        // First throws when that list is empty.
        NamedItem3 section = layout.GetDrawing().ResultColumnsByCode().Where<NamedItem3>(by => by.GetName() == ComEleBeam.BeamNameText).FirstOrDefault();
        if (section == null)
        {
            section = layout.GetDrawing().ConnectionRules.First<NamedItem3>();
        }
        beamSettings = new BeamSectionState(section);
        Refresh();
    }

    /// <summary>
    /// Define Right Panel Visual.
    /// </summary>
    internal override IEnumerable<IUserInterfaceUnit> GetItems()
    {
            // The list is built once and reused until some step sets propertyItems to null. Its
            // contents follow the mode flags, so the flags must be set before the RebuildUI that
            // follows a start command.
            if (propertyItems == null)
            {
                StopLayout layout = GetLayout() as StopLayout;
                propertyItems = new List<IUserInterfaceUnit>();
                propertyItems.Add(new PropertyItem2(DrawMode.Draw));

                // Material choices are CalcerSource and ConnectionRules combined and sorted by
                // name, bound to the "Material" property of beamSettings.
                propertyItems.Add(new KeyedPropertyItem("Material", new CalcerDescriptor(new ResourceKey(1, "Material"), "Material", "Material", "", null), beamSettings, "Material", typeof(NamedItem3), false, true, layout.GetDrawing().CalcerSource.Concat<NamedItem3>(layout.GetDrawing().ConnectionRules).OrderBy(pd => pd.GetName()), false, "", false));
                if (isPlus)
                {
                    propertyItems.Add(new PropertyItem("XOffset", new CalcerDescriptor(new ResourceKey(1, "XOffset"), "XOffset", "XOffset", "Mm", null), angle, string.Empty, typeof(IDoubleForUI), false, true));
                }
                if (!isArc)
                {
                    propertyItems.Add(new PropertyItem("Offset", new CalcerDescriptor(new ResourceKey(1, "Offset"), "Offset", "Offset", "Mm", null), offset, string.Empty, typeof(IDoubleForUI), false, true));
                }
                // Brace mode adds the brace-type picker, whose options come from
                // BraceTypeDefinition.GetAll(), plus the two trim lengths that BuildBraces reads.
                if (isBrace)
                {
                    propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994778601), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778617)), StringDecoder.GetString(994778514), StringDecoder.GetString(994778514), "Mm", null), beamSettings, StringDecoder.GetString(994776310), typeof(BraceTypeDefinition), false, true, BraceTypeDefinition.GetAll(), false, "", false));
                }
                if (isBrace)
                {
                    propertyItems.Add(new PropertyItem("Offset From Point", new CalcerDescriptor(new ResourceKey(1, "Offset from point"), "Offset from point", "Offset from point", "Mm", null), firstShrink, string.Empty, typeof(IDoubleForUI), false, true));
                }
                if (isBrace)
                {
                    propertyItems.Add(new PropertyItem("Shrink Length From Point", new CalcerDescriptor(new ResourceKey(1, "ShrinkLengthFromPoint"), "ShrinkLengthFromPoint", "ShrinkLengthFromPoint", "Mm", null), secondShrink, string.Empty, typeof(IDoubleForUI), false, true));
                }

                propertyItems.Add(new ActionItem2("Ok", new CalcerDescriptor(new ResourceKey(1, "Ok"), "Ok", "Ok", "", null), false, CommonCommandsDa.Ok, null, ButtonStyle.Wide, "Ok"));
                propertyItems.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Cancel", "", null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Wide, "Cancel"));
                // Shows the pending segment start once the first point is set.
                if (firstPoint.HasValue)
                {
                    propertyItems.Add(new TemplateItem("Guide Cross Point", new CalcerDescriptor(new ResourceKey(1, "GuideCrossPoint"), "Guide Cross Point", "Guide Cross Point", StringDecoder.GetString(994778354), null), false, firstPoint.Value));
                }
                // Lists the arc points gathered so far, shown only after the first arc click.
                if (arcPoints.Count > 0)
                {
                    propertyItems.Add(new CommandItem(StringDecoder.GetString(994778243), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778284)), StringDecoder.GetString(994778945), StringDecoder.GetString(994778945), StringDecoder.GetString(994778354), null), false, false, arcPoints.ToArray(), false));
                }
            }
            return propertyItems;
        }

    /// <summary>
    /// Commands routed to this tool: the four start commands, point clicks, Ok, Cancel and
    /// right-click.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands() => new ICommand[] {
        ComEleBeam.AddNewBeamPlus,
        ComEleBeam.AddNewBeamBrace,
        ComEleBeam.AddNewBeam,
        ComEleBeam.AddNewBeamArc,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,CommonCommandsDa.RightClick
    };

    /// <summary>
    /// Accepts only the four start commands, and only with a StoryInfo parameter. Point, Ok, Cancel
    /// and right-click are enabled through UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComEleBeam.AddNewBeam && state.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        if (state.GetCommand() == ComEleBeam.AddNewBeamBrace && state.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        if (state.GetCommand() == ComEleBeam.AddNewBeamArc && state.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        if (state.GetCommand() == ComEleBeam.AddNewBeamPlus && state.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        // Keeps the tool open and enabled while it receives clicks and button presses.
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel || state.GetCommand() == CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches first on the start commands, then on the active mode. Every path calls
    /// SetEnabled(true): RebuildUI keeps the tool running with a refreshed panel, and Close ends
    /// it.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        ICommand command = state.GetCommand();
        // Straight and brace modes share one start. Brace mode only sets isBrace after ResetState
        // has cleared it.
        if (command == ComEleBeam.AddNewBeam || command == ComEleBeam.AddNewBeamBrace)
        {
            if (state.GetCommandParameter() is StoryInfo)
            {
                ResetState();
                isPlus = false;
                isArc = false;
                // Cancel later returns the root to this position, discarding everything built in
                // the session.
                savedState = GetRoot().GetMetaState();
                if (command == ComEleBeam.AddNewBeamBrace)
                {
                    isBrace = true;
                }
                state.SetEnabled(true);
                return CommandResult.RebuildUI;
            }
        }
        if (command == ComEleBeam.AddNewBeamArc && state.GetCommandParameter() is StoryInfo)
        {
            ResetState();
            isPlus = false;
            isArc = true;
            savedState = GetRoot().GetMetaState();
            state.SetEnabled(true);
            return CommandResult.RebuildUI;
        }
        if (command == ComEleBeam.AddNewBeamPlus && state.GetCommandParameter() is StoryInfo)
        {
            ResetState();
            isPlus = true;
            isArc = false;
            savedState = GetRoot().GetMetaState();
            state.SetEnabled(true);
            return CommandResult.RebuildUI;
        }
        // Straight, brace and plus modes.
        if (!isArc)
        {
            // Waiting for the first point. Plus mode never waits here because each of its clicks
            // builds on its own.
            if (!firstPoint.HasValue && !isPlus)
            {
                // Only points with a first kind count. WithCurrentLevel fills in a missing level
                // so later comparisons and builds see a concrete one.
                if (command == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec start && start.GetFirstKind() != null)
                {
                    firstPoint = WithCurrentLevel(start);
                    state.SetEnabled(true);
                    propertyItems = null;
                    return CommandResult.RebuildUI;
                }
                if (command == CommonCommandsDa.Ok)
                {
                    state.SetEnabled(true);
                    return CommandResult.Close;
                }
                if (command == CommonCommandsDa.Cancel)
                {
                    GetRoot().SetMetaState(savedState);
                    state.SetEnabled(true);
                    return CommandResult.Close;
                }
                // Any other command at this stage closes the tool without rollback.
                state.SetEnabled(true);
                return CommandResult.Close;
            }
            // A second or later point builds only once a section has been chosen. Without one, the
            // click falls through and the tool closes.
            if (command == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec point && point.GetFirstKind() != null && beamSettings.sectionData != null)
            {
                if (isPlus)
                {
                    PlaceCrossBeams(point);
                }
                else
                {
                    ProfileSpec first = firstPoint.Value;
                    // A brace needs both points with the same first kind and count and, where the
                    // click has a level, the same level. Otherwise the click is ignored and
                    // firstPoint does not move.
                    if (isBrace && (point.GetCount() != first.GetCount() || (point.GetSecondKind() != null && point.GetSecondKind() != first.GetSecondKind()) || point.GetFirstKind() != first.GetFirstKind()))
                    {
                        state.SetEnabled(true);
                        propertyItems = null;
                        return CommandResult.RebuildUI;
                    }
                    // Relative floor distance between the two clicks: the count difference plus
                    // the distance from first's kind to the point's kind. For example, first count
                    // 2, point count 0 and distance 0 give 0 - 2 + 0 = -2.
                    int floorOffset = point.GetCount() - first.GetCount() + first.GetFirstKind().GetDistanceTo(point.GetFirstKind());
                    // Both ends are shifted along the segment's left normal. From (0,0) to
                    // (1000,0) with offset 50, direction is 0, so shiftX = -0·50 = 0 and shiftY =
                    // 1·50 = 50, and the beam runs along y = 50.
                    double direction = Math.Atan2(point.GetHeight() - first.GetHeight(), point.GetWidth() - first.GetWidth());
                    double shiftX = -Math.Sin(direction) * offset.ValueDouble;
                    double shiftY = Math.Cos(direction) * offset.ValueDouble;
                    // With a negative offset the beam goes from the clicked point back to first,
                    // on first's story, and receives the negative value. The other branch goes
                    // first to point and negates a non-negative value, so BuildShiftedBeam never
                    // receives a positive floor offset.
                    if (floorOffset < 0)
                    {
                        StoryInfo story = first.GetFirstKind().GetAncestor(first.GetCount());
                        // When the click carries a story list that includes this story, a beam is
                        // built on each distinct owner element of the list. Otherwise it is built
                        // on the story's own element when the story exists.
                        if (point.GetItems() != null && point.GetItems().Contains(story))
                        {
                            foreach (BuildingElement element in point.GetItems().Select(entry => entry.GetOwnerNode()).Distinct())
                            {
                                BuildShiftedBeam(element, point, first, shiftX, shiftY, floorOffset);
                            }
                        }
                        else if (story != null)
                        {
                            BuildShiftedBeam(story.GetOwnerNode(), point, first, shiftX, shiftY, floorOffset);
                        }
                    }
                    else
                    {
                        // Same rules, with the story taken from the clicked point and the beam
                        // running first to point.
                        StoryInfo story = point.GetFirstKind().GetAncestor(point.GetCount());
                        if (point.GetItems() != null && point.GetItems().Contains(story))
                        {
                            if (isBrace)
                            {
                                // Distinct keeps several items that share one element from building
                                // duplicate braces or beams, as in the negative-offset branch.
                                foreach (BuildingElement element in point.GetItems().Select(entry => entry.GetOwnerNode()).Distinct())
                                {
                                    BuildBraces(element, first, point, shiftX, shiftY);
                                }
                            }
                            else
                            {
                                foreach (BuildingElement element in point.GetItems().Select(entry => entry.GetOwnerNode()).Distinct())
                                {
                                    BuildShiftedBeam(element, first, point, shiftX, shiftY, -floorOffset);
                                }
                            }
                        }
                        else if (story != null)
                        {
                            if (isBrace)
                            {
                                BuildBraces(story.GetOwnerNode(), first, point, shiftX, shiftY);
                            }
                            else
                            {
                                BuildShiftedBeam(story.GetOwnerNode(), first, point, shiftX, shiftY, -floorOffset);
                            }
                        }
                    }
                    // The clicked end becomes the next start, so further clicks keep extending the
                    // chain.
                    firstPoint = WithCurrentLevel(point);
                }
                state.SetEnabled(true);
                propertyItems = null;
                return CommandResult.RebuildUI;
            }
            // Ok closes and keeps what was built.
            if (command == CommonCommandsDa.Ok)
            {
                state.SetEnabled(true);
                return CommandResult.Close;
            }
            if (command == CommonCommandsDa.Cancel)
            {
                // Cancel discards the whole session by restoring the start position.
                GetRoot().SetMetaState(savedState);
                state.SetEnabled(true);
                return CommandResult.Close;
            }
            // Ends the current chain but stays in the tool for a new one, except in plus mode,
            // where it closes.
            if (command == CommonCommandsDa.RightClick)
            {
                firstPoint = null;
                propertyItems = null;
                state.SetEnabled(true);
                if (isPlus)
                {
                    return CommandResult.Close;
                }
                return CommandResult.RebuildUI;
            }
        }
        else
        {
            // Arc mode's first click only stores the start point. Other commands at this stage
            // close the tool, and only Cancel rolls back.
            if (arcPoints.Count < 1)
            {
                if (command == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec arcStart && arcStart.GetFirstKind() != null)
                {
                    arcPoints.Add(WithCurrentLevel(arcStart));
                    state.SetEnabled(true);
                    propertyItems = null;
                    return CommandResult.RebuildUI;
                }
                if (command == CommonCommandsDa.Ok)
                {
                    state.SetEnabled(true);
                    return CommandResult.Close;
                }
                if (command == CommonCommandsDa.Cancel)
                {
                    GetRoot().SetMetaState(savedState);
                    state.SetEnabled(true);
                    return CommandResult.Close;
                }
                state.SetEnabled(true);
                return CommandResult.Close;
            }
            if (command == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec arcPoint && arcPoint.GetFirstKind() != null && beamSettings.sectionData != null)
            {
                // Each later point is stored relative to the start: on the start's story, with its
                // count set to the floor offset computed as in straight mode, and with its own
                // level or else the current one.
                ProfileSpec origin = arcPoints[0];
                int floorOffset = arcPoint.GetCount() - origin.GetCount() + origin.GetFirstKind().GetDistanceTo(arcPoint.GetFirstKind());
                StoryInfo story = origin.GetFirstKind().GetAncestor(origin.GetCount());
                arcPoints.Add(new ProfileSpec(arcPoint.GetWidth(), arcPoint.GetHeight(), story, arcPoint.GetSecondKind() ?? WinMain.CurrentLevel, floorOffset, arcPoint.GetItems()));
                // Fewer than three points means waiting for the next click.
                if (arcPoints.Count < 3)
                {
                    state.SetEnabled(true);
                    propertyItems = null;
                    return CommandResult.RebuildUI;
                }
            }
            // Reached right after the third point is added, and builds the arc.
            if (arcPoints.Count == 3)
            {
                try
                {
                    // Counts are normalised so the largest becomes 0. Counts 0, 2, 1 have a
                    // maximum of 2, so each first kind moves to its ancestor at count + 2 and the
                    // counts become -2, 0, -1. All points then take the last click's item list.
                    int maxCount = arcPoints.Select(entry => entry.GetCount()).Max();

                    if (maxCount > 0)
                    {
                        List<ProfileSpec> shiftedPoints = new List<ProfileSpec>();
                        foreach (ProfileSpec item in arcPoints)
                        {
                            shiftedPoints.Add(new ProfileSpec(item.GetWidth(), item.GetHeight(), item.GetFirstKind().GetAncestor(item.GetCount() + maxCount), item.GetSecondKind(), item.GetCount() - maxCount, arcPoints.Last().GetItems()));
                        }
                        arcPoints = shiftedPoints;
                    }

                    // The arc is built on the story of the point with the smallest count, or on
                    // every distinct owner element of the last click's items when those include
                    // that story.
                    StoryInfo lowest = arcPoints.OrderBy(entry => entry.GetCount()).First().GetFirstKind();
                    if (arcPoints.Last().GetItems() != null && arcPoints.Last().GetItems().Contains(lowest))
                    {
                        foreach (BuildingElement element in arcPoints.Last().GetItems().Select(entry => entry.GetOwnerNode()).Distinct())
                        {
                            BuildArcBeam(element);
                        }
                    }
                    else if (lowest != null)
                    {
                        BuildArcBeam(lowest.GetOwnerNode());
                    }

                    // Records this position for the catch block and clears the points for the next
                    // arc.
                    stepState = GetRoot().GetMetaState();
                    propertyItems = null;
                    arcPoints = new List<ProfileSpec>();
                }
                catch
                {
                    // An exception while shifting or building rolls back to stepState and closes,
                    // leaving the three points in arcPoints.
                    GetRoot().SetMetaState(stepState);
                    state.SetEnabled(true);
                    return CommandResult.Close;
                }
                state.SetEnabled(true);
                // Returns RebuildUI only when the triggering command is a right-click. After a
                // third click the tool closes.
                if (command == CommonCommandsDa.RightClick)
                {
                    return CommandResult.RebuildUI;
                }
                return CommandResult.Close;
            }
            if (command == CommonCommandsDa.Cancel)
            {
                // Cancel while arc points are pending discards the session.
                GetRoot().SetMetaState(savedState);
                state.SetEnabled(true);
                return CommandResult.Close;
            }
        }
        // Any command not handled above closes the tool without rollback.
        state.SetEnabled(true);
        return CommandResult.Close;
    }

    /// <summary>
    /// Returns the spec unchanged when it already has a level, and otherwise a copy with
    /// WinMain.CurrentLevel as its second kind.
    /// </summary>
    private static ProfileSpec WithCurrentLevel(ProfileSpec spec)
    {
        if (spec.GetSecondKind() == null)
        {
            return new ProfileSpec(spec.GetWidth(), spec.GetHeight(), spec.GetFirstKind(), WinMain.CurrentLevel, spec.GetCount(), spec.GetItems());
        }
        return spec;
    }

    /// <summary>
    /// Builds one beam on element between the shifted ends of from and to, with missing levels
    /// replaced by the current level, the given floor offset and the panel's section.
    /// </summary>
    private void BuildShiftedBeam(BuildingElement element, ProfileSpec from, ProfileSpec to, double shiftX, double shiftY, int floorOffset)
    {
        element.BuildBeam(from.GetWidth() + shiftX, from.GetHeight() + shiftY, to.GetWidth() + shiftX, to.GetHeight() + shiftY, from.GetSecondKind() ?? WinMain.CurrentLevel, to.GetSecondKind() ?? WinMain.CurrentLevel, floorOffset, 0, beamSettings.Section, false, false, true, string.Empty);
    }

    /// <summary>
    /// Builds an arc through arcPoints[0], [1] and [2] in that order, so exactly three points are
    /// required. Each point's count is passed as its own floor offset.
    /// </summary>
    private void BuildArcBeam(BuildingElement element)
    {
        element.BuildArc(arcPoints[0].GetWidth(), arcPoints[0].GetHeight(), arcPoints[1].GetWidth(), arcPoints[1].GetHeight(), arcPoints[2].GetWidth(), arcPoints[2].GetHeight(), arcPoints[0].GetSecondKind() ?? WinMain.CurrentLevel, arcPoints[1].GetSecondKind() ?? WinMain.CurrentLevel, arcPoints[2].GetSecondKind() ?? WinMain.CurrentLevel, arcPoints[0].GetCount(), arcPoints[1].GetCount(), arcPoints[2].GetCount(), beamSettings.Section, false, false, true);
    }

    /// <summary>
    /// Builds the brace members between first and point, shifted by the offset, according to the
    /// chosen brace kind. A kind without a case below builds nothing.
    /// </summary>
    private void BuildBraces(BuildingElement element, ProfileSpec first, ProfileSpec point, double shiftX, double shiftY)
    {
        // span stays untrimmed, while firstSpan and secondSpan are separate copies, so trimming
        // one moves neither of the others.
        Segment2D span = new Segment2D(first.GetWidth() + shiftX, first.GetHeight() + shiftY, point.GetWidth() + shiftX, point.GetHeight() + shiftY);
        Segment2D firstSpan = new Segment2D(first.GetWidth() + shiftX, first.GetHeight() + shiftY, point.GetWidth() + shiftX, point.GetHeight() + shiftY);
        Segment2D secondSpan = new Segment2D(first.GetWidth() + shiftX, first.GetHeight() + shiftY, point.GetWidth() + shiftX, point.GetHeight() + shiftY);
        // Each half segment runs from one end of span to its midpoint, so P1 of every half is the
        // midpoint.
        Segment2D firstHalfStart = new Segment2D(span.P0.X, span.P0.Y, span.MidPoint.X, span.MidPoint.Y);
        Segment2D firstHalfEnd = new Segment2D(span.P1.X, span.P1.Y, span.MidPoint.X, span.MidPoint.Y);
        Segment2D secondHalfStart = new Segment2D(span.P0.X, span.P0.Y, span.MidPoint.X, span.MidPoint.Y);
        Segment2D secondHalfEnd = new Segment2D(span.P1.X, span.P1.Y, span.MidPoint.X, span.MidPoint.Y);
        // Negative ExtendBy amounts shorten the segment. Full spans lose the trim at both ends,
        // and halves lose half the trim at the midpoint end. With span 0 to 4000 on x and
        // firstShrink 200, firstSpan runs 200 to 3800, firstHalfStart ends at 1900 and
        // firstHalfEnd at 2100.
        if (secondShrink.ValueDouble != 0 || firstShrink.ValueDouble != 0)
        {
            firstSpan.ExtendBy(-firstShrink.ValueDouble, -firstShrink.ValueDouble);
            secondSpan.ExtendBy(-secondShrink.ValueDouble, -secondShrink.ValueDouble);
            firstHalfStart.ExtendBy(0, -firstShrink.ValueDouble / 2);
            firstHalfEnd.ExtendBy(0, -firstShrink.ValueDouble / 2);
            secondHalfStart.ExtendBy(0, -secondShrink.ValueDouble / 2);
            secondHalfEnd.ExtendBy(0, -secondShrink.ValueDouble / 2);
        }
        // In the X, V, inverted V and single cases, ends at first's level use the second trims and
        // ends at point's level use the first trims, all with floor offset -1.
        switch (beamSettings.BraceType1.Kind)
        {
            // Two crossing diagonals between the trimmed ends.
            case BraceKind.X:
                element.BuildBeam(secondSpan.P0.X, secondSpan.P0.Y, firstSpan.P1.X, firstSpan.P1.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                element.BuildBeam(secondSpan.P1.X, secondSpan.P1.Y, firstSpan.P0.X, firstSpan.P0.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                break;
            // Two members run from near the midpoint at first's level out to the trimmed ends at
            // point's level.
            case BraceKind.V:
                element.BuildBeam(secondHalfStart.P1.X, secondHalfStart.P1.Y, firstSpan.P0.X, firstSpan.P0.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                element.BuildBeam(secondHalfEnd.P1.X, secondHalfEnd.P1.Y, firstSpan.P1.X, firstSpan.P1.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                break;
            // Two members run from the trimmed ends at first's level in to near the midpoint at
            // point's level.
            case BraceKind.InvertedV:
                element.BuildBeam(secondSpan.P0.X, secondSpan.P0.Y, firstHalfStart.P1.X, firstHalfStart.P1.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                element.BuildBeam(secondSpan.P1.X, secondSpan.P1.Y, firstHalfEnd.P1.X, firstHalfEnd.P1.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                break;
            case BraceKind.Single:
                element.BuildBeam(secondSpan.P0.X, secondSpan.P0.Y, firstSpan.P1.X, firstSpan.P1.Y, first.GetSecondKind() ?? WinMain.CurrentLevel, point.GetSecondKind() ?? WinMain.CurrentLevel, -1, 0, beamSettings.Section, false, false, true, string.Empty);
                break;
            // Built only when the active command finds a matching entry, which serves as the first
            // level, with GetDefaultRoot as the second. Both members start at the untrimmed span
            // start.
            case BraceKind.Knee:
                if (GetActiveCommand().FindMatchingEntry() != null)
                {
                    element.BuildBeam(span.P0.X, span.P0.Y, firstSpan.P1.X, firstSpan.P1.Y, GetActiveCommand().FindMatchingEntry(), GetActiveCommand().GetDefaultRoot(), 0, 0, beamSettings.Section, false, false, true, string.Empty);
                    element.BuildBeam(span.P0.X, span.P0.Y, secondSpan.P1.X, secondSpan.P1.Y, GetActiveCommand().FindMatchingEntry(), GetActiveCommand().GetDefaultRoot(), 0, -1, beamSettings.Section, false, false, true, string.Empty);
                }
                break;
            // Same precondition as the knee. Four members join the span ends to the points near
            // the midpoint; the last two swap the levels and use floor offset -1.
            case BraceKind.Diamond:
                if (GetActiveCommand().FindMatchingEntry() != null)
                {
                    element.BuildBeam(span.P0.X, span.P0.Y, firstHalfStart.P1.X, firstHalfStart.P1.Y, GetActiveCommand().FindMatchingEntry(), GetActiveCommand().GetDefaultRoot(), 0, 0, beamSettings.Section, false, false, true, string.Empty);
                    element.BuildBeam(span.P1.X, span.P1.Y, firstHalfEnd.P1.X, firstHalfEnd.P1.Y, GetActiveCommand().FindMatchingEntry(), GetActiveCommand().GetDefaultRoot(), 0, 0, beamSettings.Section, false, false, true, string.Empty);
                    element.BuildBeam(secondHalfStart.P1.X, secondHalfStart.P1.Y, span.P0.X, span.P0.Y, GetActiveCommand().GetDefaultRoot(), GetActiveCommand().FindMatchingEntry(), -1, 0, beamSettings.Section, false, false, true, string.Empty);
                    element.BuildBeam(secondHalfEnd.P1.X, secondHalfEnd.P1.Y, span.P1.X, span.P1.Y, GetActiveCommand().GetDefaultRoot(), GetActiveCommand().FindMatchingEntry(), -1, 0, beamSettings.Section, false, false, true, string.Empty);
                }
                break;
        }
    }

    private void PlaceCrossBeams(ProfileSpec point)
    {
        // The angle is converted to radians and the left normal taken, then the click is moved by
        // offset along it. Angle 0, offset 100 and click (500, 300) give normal (0, 1) and centre
        // (500, 400).
        double angleRadians = angle.ValueDouble * Math.PI / 180;
        double normalX = -Math.Sin(angleRadians);
        double normalY = Math.Cos(angleRadians);
        double centerX = point.GetWidth() + normalX * offset.ValueDouble;
        double centerY = point.GetHeight() + normalY * offset.ValueDouble;
        BuildingLevel level = point.GetSecondKind() ?? WinMain.CurrentLevel;
        // One cross beam is attempted for each story in the click's items, or for its first kind
        // when it has none. The frame used is the first whose Spec equals that story.
        if (point.GetItems() != null)
        {
            foreach (StoryInfo story in point.GetItems())
            {
                FrameAnalysis building = WinMain.MBuilding.GetFrames().Where<FrameAnalysis>(frame => frame.Spec == story).FirstOrDefault();
                BuildCrossBeam(building, story, level, centerX, centerY, normalX, normalY);
            }
        }
        else
        {
            StoryInfo target = point.GetFirstKind();
            FrameAnalysis building = WinMain.MBuilding.GetFrames().Where<FrameAnalysis>(frame => frame.Spec == target).FirstOrDefault();
            BuildCrossBeam(building, target, level, centerX, centerY, normalX, normalY);
        }
    }

    /// <summary>
    /// Builds one cross beam on the target story's element between the nearest candidate line
    /// crossed on each side of the centre, along the angle direction.
    /// </summary>
    private void BuildCrossBeam(FrameAnalysis building, StoryInfo target, BuildingLevel level, double centerX, double centerY, double normalX, double normalY)
    {
        (NodeMerger, Segment2D)[] candidates = building.GetSpec().GetOwnerNode().GetObjects()
            .Where(entry => entry is NodeMerger merger && merger.HasSameKey())
            .Cast<NodeMerger>()
            .Where(merger => merger.GetStart().GetLevel() == level)
            .Select(merger => (merger, new Segment2D(merger.GetStart().GetX(building, WinMain.ApplyReshapers), merger.GetStart().GetY(building, WinMain.ApplyReshapers), merger.GetEnd().GetX(building, WinMain.ApplyReshapers), merger.GetEnd().GetY(building, WinMain.ApplyReshapers))))
            .ToArray();
        // guide has length 2, centred on the click, and runs along (cos, sin) of the angle,
        // perpendicular to the normal. Its ends are pushed 2000 further out so two rays start at
        // the centre, one forward and one backward.
        Segment2D guide = new Segment2D(centerX - normalY, centerY + normalX, centerX + normalY, centerY - normalX);
        Vector3D direction = new Vector3D(guide.Tan().X, guide.Tan().Y);
        Point2D center = new Point2D(centerX, centerY);
        Point2D backEnd = guide.P0.Clone() as Point2D;
        Point2D frontEnd = guide.P1.Clone() as Point2D;
        double reach = 2000;
        backEnd.TransformBy(new Translation(-reach * direction));
        frontEnd.TransformBy(new Translation(reach * direction));
        Point2D frontHit = FindNearestHit(new Segment2D(center, frontEnd), candidates);
        Point2D backHit = FindNearestHit(new Segment2D(center, backEnd), candidates);
        // The beam is built only when both rays hit a candidate. It uses the same level at both
        // ends and floor offsets of 0.
        if (backHit != null && frontHit != null)
        {
            target.GetOwnerNode().BuildBeam(backHit.X, backHit.Y, frontHit.X, frontHit.Y, level, level, 0, 0, beamSettings.Section, false, false, true, string.Empty);
        }
    }

    /// <summary>
    /// Keeps the crossing with the smallest non-negative ray parameter among those lying within the
    /// candidate segment (parameter 0 to 1). The parameter grows along the ray, so this is the
    /// candidate nearest the centre, or null when none qualifies.
    /// </summary>
    private static Point2D FindNearestHit(Segment2D ray, (NodeMerger, Segment2D)[] candidates)
    {
        double nearest = double.MaxValue;
        Point2D hit = null;
        foreach ((NodeMerger, Segment2D) candidate in candidates)
        {
            Segment2D.IntersectionLineInternal(ray, candidate.Item2, out double rayParameter, out double segmentParameter, out Point2D crossing);
            if (!(rayParameter < 0) && !(segmentParameter < 0) && !(segmentParameter > 1) && rayParameter < nearest)
            {
                nearest = rayParameter;
                hit = crossing;
            }
        }
        return hit;
    }
}
