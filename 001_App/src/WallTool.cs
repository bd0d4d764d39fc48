/*
 * Runs an interactive, point-by-point wall placement tool. A wall-adding command with a StoryInfo
 * parameter starts a session: it resets state, seeds a WallSetup with default section and
 * material, and records the project's active modify index. After that, each PointTwoD command
 * carrying a ProfileSpec does one of two things. The first one is stored as the start point; every
 * later one builds a wall segment from the stored start to the new point and becomes the next
 * start. GetItems builds the property panel lazily from WallSetup.Siflag and the start point, and
 * the cache is cleared whenever that state changes. Cancel undoes back to the recorded index,
 * right-click drops the start point, and Ok ends the tool.
 */
using DaDB.UI.PropertyItemValue;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

internal sealed class WallTool : ToolBase
{
    /// <summary>
    /// Null until a first point is accepted. Whether it has a value decides which half of
    /// ExecuteCommand handles a point, and whether the panel shows the TemplateItem.
    /// </summary>
    ProfileSpec? startWPT = null;
    /// <summary>
    /// Level tied to the current start point: wallSetup.Level, or the current level when that is
    /// null. After each segment it is replaced by endLvl, so chained segments start where the last
    /// one ended.
    /// </summary>
    BuildingLevel zeroLvl = null;
    /// <summary>
    /// Level captured for the end point of the segment being built, chosen the same way as zeroLvl.
    /// </summary>
    BuildingLevel endLvl = null;
    /// <summary>
    /// tb_thk truncated to int when the start point was taken. It is paired with zeroLvl and passed
    /// as the start-side floor number.
    /// </summary>
    int zero2wptFloorNum = 0;
    /// <summary>
    /// tb_thk truncated to int when the end point was taken. The branches adjust it by floorBasis
    /// before passing it on.
    /// </summary>
    int zero2ndwptFloorNum = 0;

    /// <summary>
    /// Cached panel items. Null means the next GetItems call rebuilds them, which is how
    /// start-point and setup changes reach the panel.
    /// </summary>
    List<UIPropertyItemInfo> propertyItems = null;
    /// <summary>
    /// Holds section, material, level, line type and cover. The keyed property items are given this
    /// object together with a name, and segment creation reads it back.
    /// </summary>
    internal WallSetup wallSetup;
    /// <summary>
    /// Active modify index recorded when a wall command starts. Cancel undoes to it, which removes
    /// every segment made since that command.
    /// </summary>
    int targetModifyIndex;
    /// <summary>
    /// Flip option. It is offered only when Siflag is false, but it is always passed to segment
    /// creation.
    /// </summary>
    ObservableFlag chk_fliplocation = new ObservableFlag(false);
    /// <summary>
    /// Value passed to segment creation after the arc mode. Its default of 120 is restored by the
    /// constructor and by both wall commands.
    /// </summary>
    DoubleValueItem tb_outletLen = new DoubleValueItem(120, AnnotationToolCommand.NumberUnit_Length);
    /// <summary>
    /// Truncated to int and used as a floor number for both ends. The wall commands set it to -1
    /// (shear) or 1 (arch).
    /// </summary>
    DoubleValueItem tb_thk = new DoubleValueItem(1, AnnotationToolCommand.NumberUnit_Int);
    DoubleValueItem tb_giaySkew = new DoubleValueItem(1, AnnotationToolCommand.NumberUnit_Int);
    DoubleValueItem tb_giayCover = new DoubleValueItem(0, AnnotationToolCommand.NumberUnit_Angle);
    /// <summary>
    /// Intersection option. It is shown only when Siflag is true, but it is always passed to
    /// segment creation.
    /// </summary>
    ObservableFlag chk_interSection = new ObservableFlag(false);
    /// <summary>
    /// Sideways offset applied to both points of a segment, perpendicular to the start-to-end
    /// direction.
    /// </summary>
    DoubleValueItem tb_offset = new DoubleValueItem(0, AnnotationToolCommand.NumberUnit_Length);

    /// <summary>
    /// Starts with an empty WallSetup using ArcMode.None, so the wall commands can read
    /// wallSetup.LineType.ArcMode before any real setup exists.
    /// </summary>
    internal WallTool(ToolContext context) : base(context, context.getProject())
    {
        wallSetup = new WallSetup(null, null, null, null, ArcMode.None);

        tb_outletLen.ValueDouble = 120;
    }

    public override string ToString()
    {
        // Display name comes from the encoded string table.
        return StringDecoder.GetString(994769339);
    }

    /// <summary>
    /// Clears the start point, the options and the panel cache. It leaves tb_thk, tb_outletLen and
    /// wallSetup alone, because both wall commands set those right after calling this.
    /// </summary>
    internal override void ResetState()
    {
        chk_interSection.Val = false;
        chk_fliplocation.Val = false;
        tb_giaySkew.ValueDouble = 1;
        tb_giayCover.ValueDouble = 0;
        propertyItems = null;
        startWPT = null;
        tb_offset.ValueDouble = 0;

        // Refresh follows the field changes so the view reflects the cleared state.
        Refresh();
    }

    /// <summary>
    /// Builds the items once and caches them until a state change clears the cache. The Siflag
    /// value and startWPT at build time decide which items appear, so they are read here and not on
    /// later calls.
    /// </summary>
    internal override IEnumerable<UIPropertyItemInfo> GetItems()
    {
        if (this.propertyItems == null)
        {
            this.propertyItems = new List<UIPropertyItemInfo>();
            // Assumes the layout is a StopLayout; every list offered in the panel comes from this
            // drawing.
            var drawing = (GetLayout() as StopLayout).GetDrawing();

            // Section adding.
            propertyItems.Add(new PropertyItem2(DrawMode.Draw));

            // Siflag chooses between two item sets. When it is true, the panel adds the
            // intersection option and offers the wall sections plus the other wall sections. When
            // it is false, it offers the arch wall sections and adds the flip, direction, outlet,
            // skew and cover items.
            if (wallSetup.Siflag)
            {
                propertyItems.Add(new PropertyItem(StringDecoder.GetString(994763051),
                   new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763064)), StringDecoder.GetString(994763051), StringDecoder.GetString(994763051), StringDecoder.GetString(994818957), null),
                   chk_interSection,
                   StringDecoder.GetString(994777145),
                   typeof(bool), false, true));
            }
            if (wallSetup.Siflag)
            {
                propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770005)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994769020), null),
                    wallSetup,
                    StringDecoder.GetString(994795934),
                    typeof(NamedItem3), false, true,
                    drawing.WallSections.Concat<PersistentBase>(drawing.OtherWallSections), false, StringDecoder.GetString(994812518), false));
            }
            else
            {
                propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770005)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994769020), null),
                    wallSetup,
                    StringDecoder.GetString(994795934),
                    typeof(NamedItem3), false, true,
                    drawing.ArchWallSections, false, StringDecoder.GetString(994812518), false));
            }

            if (!wallSetup.Siflag)
            {
                propertyItems.Add(new PropertyItem(StringDecoder.GetString(994768905),
                   new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994768922)), StringDecoder.GetString(994768905), StringDecoder.GetString(994768905), StringDecoder.GetString(994769020), null),
                   chk_fliplocation,
                   StringDecoder.GetString(994777145),
                   typeof(bool), false, true));
            }

            // Materials are sorted by their names before being offered.
            propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994763993),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769934)), StringDecoder.GetString(994763993), StringDecoder.GetString(994763993), StringDecoder.GetString(994769020), null),
                wallSetup,
                StringDecoder.GetString(994776580),
                typeof(BandPlot), false, true,
                drawing.WallMaterials.OrderBy((sect) => { return sect.GetName(); }), false, StringDecoder.GetString(994812518), false));

            propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994777077),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769143)), StringDecoder.GetString(994777077), StringDecoder.GetString(994769064), StringDecoder.GetString(994769735), null),
                wallSetup,
                StringDecoder.GetString(994777077),
                typeof(BuildingLevel), false, true,
                drawing.Levels, true, StringDecoder.GetString(994769784), false));

            // tb_thk is shown whatever Siflag is, since both branches of ExecuteCommand read it as
            // a floor number.
            propertyItems.Add(new PropertyItem(StringDecoder.GetString(994769955),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769417)), StringDecoder.GetString(994769955), StringDecoder.GetString(994769442), StringDecoder.GetString(994769735), null),
                tb_thk, string.Empty, typeof(IDoubleForUI), false, true));

            if (!wallSetup.Siflag)
            {
                // add other wall direction options
                propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994776596),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769716)), StringDecoder.GetString(994769897), StringDecoder.GetString(994769897), StringDecoder.GetString(994769798), null),
                    wallSetup,
                    StringDecoder.GetString(994776596),
                    typeof(AxisInfo), false, true,
                    AxisInfo.GetAll(), false, StringDecoder.GetString(994812518), false));
            }
            if (!wallSetup.Siflag)
            {
                propertyItems.Add(new PropertyItem(StringDecoder.GetString(994776610),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769847)), StringDecoder.GetString(994776610), StringDecoder.GetString(994769512), StringDecoder.GetString(994769798), null),
                    tb_outletLen, string.Empty, typeof(IDoubleForUI), false, true));
            }
            if (!wallSetup.Siflag)
            {
                propertyItems.Add(new PropertyItem(StringDecoder.GetString(994769546),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994769972)), StringDecoder.GetString(994770254), StringDecoder.GetString(994769546), StringDecoder.GetString(994769020), null),
                    tb_giaySkew, string.Empty, typeof(IDoubleForUI), false, true));

                propertyItems.Add(new PropertyItem(StringDecoder.GetString(994770301),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770177)), StringDecoder.GetString(994770234), StringDecoder.GetString(994770301), StringDecoder.GetString(994769020), null),
                    tb_giayCover, string.Empty, typeof(IDoubleForUI), false, true));
            }

            // The offset item is always present; it feeds the perpendicular shift computed when a
            // segment is built.
            propertyItems.Add(new PropertyItem(StringDecoder.GetString(994802098),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770153)), StringDecoder.GetString(994802098), StringDecoder.GetString(994802098), StringDecoder.GetString(994802098), null),
                tb_offset, string.Empty, typeof(IDoubleForUI), false, true));

            // add Button ok, cancel
            propertyItems.Add(new ActionItem2(StringDecoder.GetString(994777250),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                false, DaDB.UI.Commands.CommonCommandsDa.Ok,
                null, ButtonStyle.Primary, StringDecoder.GetString(994777250)));
            // Ok and Cancel are shown as buttons here, and both are also handled as commands in
            // ExecuteCommand.
            propertyItems.Add(new ActionItem2(StringDecoder.GetString(994777867),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false, DaDB.UI.Commands.CommonCommandsDa.Cancel,
                null, ButtonStyle.Primary, StringDecoder.GetString(994777867)));

            // last vm.
            if (startWPT.HasValue)
            {
                // Added only once a start point exists; it wraps the stored start ProfileSpec.
                propertyItems.Add(new TemplateItem(StringDecoder.GetString(994778319),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770050)), StringDecoder.GetString(994778319), StringDecoder.GetString(994778319), StringDecoder.GetString(994778354), null),
                    false, startWPT.Value));
            }
        }
        return this.propertyItems;
    }

    /// <summary>
    /// Lists the two wall-adding commands, the point command, Ok, Cancel and right-click; these are
    /// the commands ExecuteCommand responds to.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]{
            BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallShear2,
            BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallArch2,
            BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
            DaDB.UI.Commands.CommonCommandsDa.Ok,
            DaDB.UI.Commands.CommonCommandsDa.Cancel,
            DaDB.UI.Commands.CommonCommandsDa.RightClick,
        };
    }

    /// <summary>
    /// Reports true only for the two wall-adding commands, and only when their parameter is a
    /// StoryInfo; every other command gets false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState eventArg)
    {
        if ((eventArg.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallShear2) ||
            (eventArg.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallArch2))
        {
            if (eventArg.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enables and keeps open the point, Ok, Cancel and right-click commands; other commands are
    /// left as they are.
    /// </summary>
    internal override void UpdateCommandState(CommandState eventArg)
    {
        if ((eventArg.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD) ||
     (eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok) ||
     (eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel) ||
     (eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick))
        {
            eventArg.SetEnabled(true);
            eventArg.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Returns Continue when a command is consumed and the session goes on. It returns None for Ok,
    /// for Cancel, for right-click with no start point, and for any command or point it does not
    /// accept.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState eventArg)
    {
        if (eventArg.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallShear2 && eventArg.GetCommandParameter() is StoryInfo)
        {
            // Clears any earlier start point so a new wall command always begins a fresh chain.
            ResetState();
            var drawing = (GetLayout() as StopLayout).GetDrawing();

            // Sections are found by name, as WallPlacementPanel finds the same defaults.
            BeamLoad sec0 = drawing.CreateSecondCaseTable().FirstOrDefault(
                                         (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumERCShearWall; });
            // The fallback is the first wall section; First throws on an empty sequence, so the
            // drawing must have at least one wall section.
            if (sec0 == null)
            {
                sec0 = drawing.WallSections.First();
            }
            var wallMat = drawing.WallMaterials.FirstOrDefault(
                                         (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumERCWallMaterial1; });
            // Falls back to the first material, which is null when the drawing has none.
            if (wallMat == null) { wallMat = drawing.WallMaterials.FirstOrDefault(); }
            if (drawing.Levels.FirstOrDefault(
                                         (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumWallLevel; }) == null) { drawing.Levels.First(); }

            // Shear walls put the section in the first WallSetup slot and arch walls in the
            // second; both keep the arc mode already set.
            this.wallSetup = new WallSetup(sec0, null, wallMat, null, wallSetup.LineType.ArcMode);
            tb_thk.ValueDouble = -1;

            this.tb_outletLen.ValueDouble = 120;

            // Recorded before any segment is made, so Cancel can later return the project to this
            // point.
            targetModifyIndex = getProject().GetActiveModifyIndex();
            eventArg.SetEnabled(true);
            return CommandResult.Continue;
        }
        // Mirrors the shear branch using the arch wall sections, with the section in the second
        // slot and tb_thk set to 1.
        if (eventArg.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWall2.AddNewWallArch2 && eventArg.GetCommandParameter() is StoryInfo)
        {
            ResetState();
            var drawing = (GetLayout() as StopLayout).GetDrawing();

            BeamLoad sec0 = drawing.ArchWallSections.FirstOrDefault(
                                        (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumEBCBrickWall; });
            if (sec0 == null)
            {
                sec0 = drawing.ArchWallSections.First();
            }
            var wallMat = drawing.WallMaterials.FirstOrDefault(
                                         (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumERCWallMaterial1; });
            if (wallMat == null) { wallMat = drawing.WallMaterials.FirstOrDefault(); }
            if (drawing.Levels.FirstOrDefault(
                                         (sect) => { return sect.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.enumWallLevel; }) == null) { drawing.Levels.First(); }

            this.wallSetup = new WallSetup(null, sec0, wallMat, null, wallSetup.LineType.ArcMode);
            tb_thk.ValueDouble = 1;

            this.tb_outletLen.ValueDouble = 120;

            targetModifyIndex = getProject().GetActiveModifyIndex();
            eventArg.SetEnabled(true);
            return CommandResult.Continue;
        }

        // No start point yet: a valid point becomes the start, and Ok, Cancel and right-click end
        // the tool.
        if (!startWPT.HasValue)
        {
            if (eventArg.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                var parameter = eventArg.GetCommandParameter();
                if (parameter is ProfileSpec)
                {
                    var firstWPT = (ProfileSpec)parameter;
                    // A point whose GetFirstKind is null is not taken. It matches none of the
                    // checks below, so the method reaches its final return and gives None.
                    if (firstWPT.GetFirstKind() != null)
                    {
                        // When GetSecondKind is null, the start is stored as a copy with
                        // PrilaFens.WinMain.CurrentLevel in the fourth constructor argument;
                        // otherwise the point is stored as given.
                        if (firstWPT.GetSecondKind() == null)
                        {
                            startWPT = new ProfileSpec(firstWPT.GetWidth(), firstWPT.GetHeight(), firstWPT.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, firstWPT.GetCount(), firstWPT.GetItems());
                        }
                        else
                        {
                            startWPT = firstWPT;
                        }
                        // Level and floor number are captured now, so panel edits made before the
                        // next point affect only the end side.
                        zeroLvl = wallSetup.Level == null ? PrilaFens.WinMain.CurrentLevel : wallSetup.Level;
                        zero2wptFloorNum = (int)tb_thk.ValueDouble;
                        eventArg.SetEnabled(true);
                        // Clearing the cache makes the panel rebuild, now including the
                        // TemplateItem for the new start.
                        this.propertyItems = null;
                        return CommandResult.Continue;
                    }
                }
            }

            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok))
            {
                eventArg.SetEnabled(true); return CommandResult.None;
            }
            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel))
            {
                // Undoes to the index recorded by the wall command; with no start point, that
                // removes any segments from chains that right-click already ended.
                getProject().UndoToSetNewActiveModifyIndex(targetModifyIndex);
                eventArg.SetEnabled(true); return CommandResult.None;
            }
            // Right-click with no start point ends the tool, unlike right-click during a chain,
            // which only drops the start.
            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick))
            {
                eventArg.SetEnabled(true); return CommandResult.None;
            }
        }
        else
        {
            // A start point exists: each valid point builds a segment and becomes the next start.
            if (eventArg.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                var parameter = eventArg.GetCommandParameter();
                if (parameter is ProfileSpec)
                {
                    var endWPT = (ProfileSpec)parameter;
                    // A point needs a first kind and a chosen section; otherwise it falls through
                    // to a None result. floorBasis is the end count minus the start count plus the
                    // start's distance to the end's first kind. For example, counts 2 and 1 with a
                    // distance of 3 give 1 - 2 + 3 = 2.
                    if (endWPT.GetFirstKind() != null && wallSetup.Section != null)
                    {
                        // Set bottom floor level of Wall.
                        int floorBasis = endWPT.GetCount() - startWPT.Value.GetCount()
                                         + startWPT.Value.GetFirstKind().GetDistanceTo(endWPT.GetFirstKind());
                        double dy = endWPT.GetHeight() - startWPT.Value.GetHeight();
                        double dx = endWPT.GetWidth() - startWPT.Value.GetWidth();

                        // The offset is the left normal of the start-to-end direction scaled by
                        // tb_offset. Start (0,0), end (10,0) and offset 50 give an angle of 0, dX
                        // = 0 and dY = 50, so both points move by 50 in height. Coincident points
                        // give Atan2(0,0) = 0, so they shift the same way.
                        double deltaALpha = Math.Atan2(dy, dx);
                        double dX = (-Math.Sin(deltaALpha) * tb_offset.ValueDouble);
                        double dY = (Math.Cos(deltaALpha) * tb_offset.ValueDouble);

                        // cx is the section passed to every segment call below.
                        var cx = wallSetup.Section;
                        // The end level and floor number are read at the moment of the second
                        // point, so they may differ from the start's values.
                        endLvl = wallSetup.Level == null ? PrilaFens.WinMain.CurrentLevel : wallSetup.Level;
                        zero2ndwptFloorNum = (int)tb_thk.ValueDouble;

                        // For a negative floorBasis, the start point's first kind, taken at the
                        // start's count, is the reference. The start side gets floor offset 0, and
                        // the end gets floorBasis with end floor number zero2ndwptFloorNum +
                        // floorBasis.
                        if (floorBasis < 0)
                        {
                            var dogo_this_new_startPointWP = startWPT.Value.GetFirstKind().GetAncestor(startWPT.Value.GetCount());
                            // When the end's items contain the reference, every distinct owner
                            // node of those items gets a segment, with the start level passed
                            // through basementWallLevel.
                            if ((endWPT.GetItems() != null) && (endWPT.GetItems().Contains(dogo_this_new_startPointWP)))
                            {
                                //Underneath Modelize of endWPT
                                foreach (var levelWP in endWPT.GetItems().Select(
                                    (cUMPjR) => { return cUMPjR.GetOwnerNode(); }).Distinct())
                                {
                                    // Make segment shearwall.
                                    var basementWallLevel = zeroLvl;
                                    // The else branch below handles a reference found outside the
                                    // end's items: only the reference's owner node gets one
                                    // segment. With no reference at all, no wall is made, but the
                                    // start still moves to the new point.
                                    levelWP.MakeFloorObjectWPoints(cx, wallSetup.WallCover,
                                                      startWPT.Value.GetWidth() + dX, startWPT.Value.GetHeight() + dY, startWPT.Value.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0,
                                                      endWPT.GetWidth() + dX, endWPT.GetHeight() + dY, endWPT.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, floorBasis,
                                                      endLvl, zero2ndwptFloorNum + floorBasis,
                                                      basementWallLevel, zero2wptFloorNum,
                                                      wallSetup.LineType.ArcMode, tb_outletLen.ValueDouble,
                                                      tb_giaySkew.ValueDouble, tb_giayCover.ValueDouble,
                                                      chk_fliplocation.Val, chk_interSection.Val, null, null);
                                }
                            }
                            else if (dogo_this_new_startPointWP != null)
                            {
                                //Underneath Modelize of endWPT
                                //Make segment shearwall.
                                dogo_this_new_startPointWP.GetOwnerNode().MakeFloorObjectWPoints(cx, wallSetup.WallCover,
                                          startWPT.Value.GetWidth() + dX, startWPT.Value.GetHeight() + dY, startWPT.Value.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0,
                                          endWPT.GetWidth() + dX, endWPT.GetHeight() + dY, endWPT.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, floorBasis,
                                          endLvl, zero2ndwptFloorNum + floorBasis,
                                          zeroLvl, zero2wptFloorNum,
                                          wallSetup.LineType.ArcMode, tb_outletLen.ValueDouble,
                                          tb_giaySkew.ValueDouble, tb_giayCover.ValueDouble,
                                          chk_fliplocation.Val, chk_interSection.Val, null, null);
                            }

                            // Chaining: the end point becomes the next start, filled in with the
                            // current level the same way as the first point.
                            if (endWPT.GetSecondKind() == null)
                            {
                                startWPT = new ProfileSpec(endWPT.GetWidth(), endWPT.GetHeight(), endWPT.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, endWPT.GetCount(), endWPT.GetItems());
                            }
                            else
                            {
                                startWPT = endWPT; // keep it.
                            }
                        }
                        else
                        {
                            // Non-negative floorBasis: the end point's story, at the end point's
                            // count, is the reference, and every distinct element of the end
                            // point's items gets a segment when that story is among them.
                            var dogo_this_WP = endWPT.GetFirstKind().GetAncestor(endWPT.GetCount());
                            // In this branch the offsets are reversed. The start side gets
                            // -floorBasis and start floor number zero2wptFloorNum - floorBasis,
                            // while the end gets 0. For example, floorBasis 2 and zero2wptFloorNum
                            // 1 give an offset of -2 and a floor number of -1.
                            if ((endWPT.GetItems() != null) && (endWPT.GetItems().Contains(dogo_this_WP)))
                            {
                                //Upper Modelize of StartWPT
                                foreach (var levelWP in endWPT.GetItems().Select(
                                    (cUMPjR) => { return cUMPjR.GetOwnerNode(); }).Distinct())
                                {
                                    // Make segment shearwall.
                                    levelWP.MakeFloorObjectWPoints(cx, wallSetup.WallCover,
                                                      startWPT.Value.GetWidth() + dX, startWPT.Value.GetHeight() + dY, startWPT.Value.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, -floorBasis,
                                                      endWPT.GetWidth() + dX, endWPT.GetHeight() + dY, endWPT.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0,
                                                      endLvl, zero2ndwptFloorNum,
                                                      zeroLvl, zero2wptFloorNum - floorBasis,
                                                      wallSetup.LineType.ArcMode, tb_outletLen.ValueDouble,
                                                      tb_giaySkew.ValueDouble, tb_giayCover.ValueDouble,
                                                      chk_fliplocation.Val, chk_interSection.Val, null, null);
                                }
                            }
                            else if (dogo_this_WP != null)
                            {
                                //Upper Modelize of startWPT
                                //Make segment shearwall.
                                dogo_this_WP.GetOwnerNode().MakeFloorObjectWPoints(cx, wallSetup.WallCover,
                                          startWPT.Value.GetWidth() + dX, startWPT.Value.GetHeight() + dY, startWPT.Value.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, -floorBasis,
                                          endWPT.GetWidth() + dX, endWPT.GetHeight() + dY, endWPT.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0,
                                          endLvl, zero2ndwptFloorNum,
                                          zeroLvl, zero2wptFloorNum - floorBasis,
                                          wallSetup.LineType.ArcMode, tb_outletLen.ValueDouble,
                                          tb_giaySkew.ValueDouble, tb_giayCover.ValueDouble,
                                          chk_fliplocation.Val, chk_interSection.Val, null, null);
                            }

                            // The start is advanced as in the negative branch, whether or not a
                            // segment was made.
                            if (endWPT.GetSecondKind() == null)
                            {
                                startWPT = new ProfileSpec(endWPT.GetWidth(), endWPT.GetHeight(), endWPT.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, endWPT.GetCount(), endWPT.GetItems());
                            }
                            else
                            {
                                startWPT = endWPT; // keep it.
                            }
                        }

                        //update variables
                        zeroLvl = endLvl;
                        // The end's floor number carries over to the start together with the level
                        // assigned above, so the next segment continues from this end.
                        zero2wptFloorNum = zero2ndwptFloorNum;

                        eventArg.SetEnabled(true);
                        // Cleared so the panel's TemplateItem reflects the new start point.
                        this.propertyItems = null;
                        return CommandResult.Continue;
                    }
                }
            }

            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok))
            {
                eventArg.SetEnabled(true); return CommandResult.None;
            }
            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel))
            {
                // Undoes every segment made since the wall command, including the chain in
                // progress.
                getProject().UndoToSetNewActiveModifyIndex(targetModifyIndex);

                eventArg.SetEnabled(true); return CommandResult.None;
            }
            if ((eventArg.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick))
            {
                // Drops only the chain. The undo anchor stays, so the next point starts a new
                // chain and Cancel can still remove both chains.
                this.startWPT = null; this.propertyItems = null;

                eventArg.SetEnabled(true); return CommandResult.Continue;
            }
        }

        // Reached by unhandled commands and by points that were not accepted.
        return CommandResult.None;
    }
}
