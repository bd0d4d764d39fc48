/*
 * Lets the user trace a polygon point by point and, on confirmation, creates walls along the edges
 * of the single closed loop formed by existing segments of each chosen story that lie inside or on
 * that polygon. An AddNewWall command carrying a StoryInfo starts a session: it resets state,
 * picks a default wall type and band, and records restore points. Each PointTwoD command appends a
 * ProfileSpec to LinesList and clears the cached property rows so GetItems rebuilds them. Ok or
 * RightClick with more than two points builds the walls, and Cancel rolls the model back to the
 * session start. The ip_ fields feed both the property rows and the wall creation call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using DaDB.UI.PropertyItemValue;
using Dialogs;

internal sealed class WallDrawingTool : ToolBase
{
    /// <summary>
    /// Points picked in the current session, in pick order. The first entry is the reference that
    /// later picks are rebased against. The list is replaced with an empty one on reset and after
    /// each successful build.
    /// </summary>
    private List<ProfileSpec> LinesList;

    /// <summary>
    /// Cached property rows; null means GetItems must rebuild them, which is why every path that
    /// changes LinesList or starts a session sets it to null.
    /// </summary>
    private List<IPropertyItem> ItemsC;

    // خاصیت اصلی پنجره که ویژگی‌های انتخاب شده کاربر در داخل آن ذخیره می‌شوند
    internal WallSetup WallSpec;

    /// <summary>
    /// These observable values are shown as editable rows in GetItems and passed unchanged to
    /// MakeFloorObjectWPoints for every wall built.
    /// </summary>
    private ObservableFlag ip_IsPier = new ObservableFlag(false);
    /// <summary>
    /// ResetCore never touches this value, so an offset the user edits carries over from one
    /// session to the next.
    /// </summary>
    private DoubleValueItem ip_BottomOffsetRaii = new DoubleValueItem(120d, AnnotationToolCommand.Standard);
    private DoubleValueItem ip_FrameWidth_X = new DoubleValueItem(1d, AnnotationToolCommand.Literal);
    /// <summary>
    /// Like the bottom offset, ResetCore doesn't reset this value, so it keeps its last setting
    /// across sessions.
    /// </summary>
    private DoubleValueItem ip_FrameWidth_Y = new DoubleValueItem(0d, AnnotationToolCommand.PoundCentimeterRatio);
    private ObservableFlag ip_HasLintel = new ObservableFlag(false);

    internal WallDrawingTool(ToolContext context) : base(context, context.nrt())
    {
        // WallSpec starts with empty references; the actual wall type and band are chosen when
        // AddNewWall starts a session.
        this.WallSpec = new WallSetup(null, null, null, null, default(ArcMode));

        this.ip_BottomOffsetRaii.ValueDouble = 120;
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994770103);
    }

    /// <summary>
    /// Starts a clean session: it clears the pier and lintel flags, sets the X frame width back to
    /// 1, drops the cached rows and empties LinesList, then calls Refresh. ExecuteCommand calls it
    /// first on AddNewWall, so LinesList exists before any point is handled.
    /// </summary>
    internal override void ResetCore()
    {
        this.ip_IsPier.Val = false;
        this.ip_HasLintel.Val = false;

        this.ip_FrameWidth_X.ValueDouble = 1;

        this.ItemsC = null;

        this.LinesList = new List<ProfileSpec>();
        this.Refresh();
    }

    /// <summary>
    /// The items are built once and cached. The WallSpec.IsArchitectural flag decides which rows appear: lintel
    /// and an alternate type source when it is set, and pier, axis, offset and frame widths when it
    /// is not.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        // Because rows are built only when the cache is empty, a change to
        // WallSpec.IsArchitectural or LinesList shows up only after ItemsC has been set to null.
        if (this.ItemsC == null)
        {
            this.ItemsC = new List<IPropertyItem>();

            this.ItemsC.Add(new PropertyItem2(DrawMode.Draw));

            if (this.WallSpec.IsArchitectural)
            {
                this.ItemsC.Add(new PropertyItem(
                    StringDecoder.GetString(994763051),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994763064)), StringDecoder.GetString(994763051), StringDecoder.GetString(994763051), StringDecoder.GetString(994818957), null),
                    this.ip_HasLintel,
                    StringDecoder.GetString(994777145),
                    typeof(bool),
                    false,
                    true));
            }

            if (this.WallSpec.IsArchitectural)
            {
                // In architectural mode the type row offers persistent items and chart items
                // together. Otherwise it offers the second case table, the same source
                // ExecuteCommand falls back to for its default wall type.
                this.ItemsC.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994795934),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994770005)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994769020), null),
                    this.WallSpec,
                    StringDecoder.GetString(994795934),
                    typeof(NamedItem3),
                    false,
                    true,
                    Enumerable.Concat<PersistentBase>((nry() as StopLayout).GetDrawing().PersistentItems, (nry() as StopLayout).GetDrawing().ChartItemSource),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
            }
            else
            {
                this.ItemsC.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994795934),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994770005)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994769020), null),
                    this.WallSpec,
                    StringDecoder.GetString(994795934),
                    typeof(NamedItem3),
                    false,
                    true,
                    (nry() as StopLayout).GetDrawing().CreateSecondCaseTable(),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
            }

            if (!this.WallSpec.IsArchitectural)
            {
                this.ItemsC.Add(new PropertyItem(
                    StringDecoder.GetString(994768905),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994768922)), StringDecoder.GetString(994768905), StringDecoder.GetString(994768905), StringDecoder.GetString(994769020), null),
                    this.ip_IsPier,
                    StringDecoder.GetString(994777145),
                    typeof(bool),
                    false,
                    true));
            }

            // Band choices are sorted by ReadName, so their order in the list doesn't depend on
            // the drawing's storage order.
            this.ItemsC.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994763993),
                new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994769934)), StringDecoder.GetString(994763993), StringDecoder.GetString(994763993), StringDecoder.GetString(994769020), null),
                this.WallSpec,
                StringDecoder.GetString(994776580),
                typeof(BandPlot),
                false,
                true,
                Enumerable.OrderBy<BandPlot, string>((nry() as StopLayout).GetDrawing().CalcerListSource, band => band.ReadName()),
                false,
                StringDecoder.GetString(994812518),
                false));

            // The level row draws its choices from DeflectionRules. WallSpec.Level, read during
            // wall creation, overrides the per-edge bottom and top levels when it is set.
            this.ItemsC.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994777077),
                new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994769143)), StringDecoder.GetString(994777077), StringDecoder.GetString(994769064), StringDecoder.GetString(994769735), null),
                this.WallSpec,
                StringDecoder.GetString(994777077),
                typeof(BuildingLevel),
                false,
                true,
                (nry() as StopLayout).GetDrawing().DeflectionRules,
                true,
                StringDecoder.GetString(994769784),
                false));

            if (!this.WallSpec.IsArchitectural)
            {
                // Axis choices come from AxisInfo.GetAll() and, like the offset and frame width
                // rows below, are offered only outside architectural mode.
                this.ItemsC.Add(new KeyedPropertyItem(
                    StringDecoder.GetString(994776596),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994769716)), StringDecoder.GetString(994769897), StringDecoder.GetString(994769897), StringDecoder.GetString(994769798), null),
                    this.WallSpec,
                    StringDecoder.GetString(994776596),
                    typeof(AxisInfo),
                    false,
                    true,
                    AxisInfo.GetAll(),
                    false,
                    StringDecoder.GetString(994812518),
                    false));
            }

            if (!this.WallSpec.IsArchitectural)
            {
                this.ItemsC.Add(new PropertyItem(
                    StringDecoder.GetString(994776610),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994769847)), StringDecoder.GetString(994776610), StringDecoder.GetString(994769512), StringDecoder.GetString(994769798), null),
                    this.ip_BottomOffsetRaii,
                    string.Empty,
                    typeof(IDoubleForUI),
                    false,
                    true));
            }

            if (!this.WallSpec.IsArchitectural)
            {
                this.ItemsC.Add(new PropertyItem(
                    StringDecoder.GetString(994769546),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994769972)), StringDecoder.GetString(994770254), StringDecoder.GetString(994769546), StringDecoder.GetString(994769020), null),
                    this.ip_FrameWidth_X,
                    string.Empty,
                    typeof(IDoubleForUI),
                    false,
                    true));

                this.ItemsC.Add(new PropertyItem(
                    StringDecoder.GetString(994770301),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994770177)), StringDecoder.GetString(994770234), StringDecoder.GetString(994770301), StringDecoder.GetString(994769020), null),
                    this.ip_FrameWidth_Y,
                    string.Empty,
                    typeof(IDoubleForUI),
                    false,
                    true));
            }

            // The Ok and Cancel rows dispatch CommonCommandsDa.Ok and Cancel, which ExecuteCommand
            // handles as confirm and full rollback.
            this.ItemsC.Add(new ActionItem2(
                StringDecoder.GetString(994777250),
                new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                false,
                DaDB.UI.Commands.CommonCommandsDa.Ok,
                null,
                ButtonStyle.Primary,
                StringDecoder.GetString(994777250)));

            this.ItemsC.Add(new ActionItem2(
                StringDecoder.GetString(994777867),
                new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false,
                DaDB.UI.Commands.CommonCommandsDa.Cancel,
                null,
                ButtonStyle.Primary,
                StringDecoder.GetString(994777867)));

            // The points row appears once at least one point is picked. It shows an array copy of
            // LinesList taken when the rows were built; the copy stays current because each pick
            // clears ItemsC.
            if (this.LinesList.Count > 0)
            {
                this.ItemsC.Add(new CommandItem(
                    StringDecoder.GetString(994778243),
                    new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994763963)), StringDecoder.GetString(994778243), StringDecoder.GetString(994778243), StringDecoder.GetString(994764652), null),
                    true,
                    false,
                    this.LinesList.ToArray(),
                    false));
            }
        }

        return this.ItemsC;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        // AddNewWall is the only command that can start the tool. The other four are enabled
        // through UpdateCommandState while the tool is open.
        return new ICommand[] { BuildingDB.Commands.Scenarios.ComEleWallMagic.AddNewWall, BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD, DaDB.UI.Commands.CommonCommandsDa.Ok, DaDB.UI.Commands.CommonCommandsDa.Cancel, DaDB.UI.Commands.CommonCommandsDa.RightClick };
    }

    internal override bool CanExecuteCommand(CommandState Message)
    {
        // Any other command, or AddNewWall without a StoryInfo parameter, returns false.
        if (Message.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWallMagic.AddNewWall && Message.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState Message)
    {
        // Point picks, Ok, Cancel and right click are enabled and keep the tool open. AddNewWall
        // is not handled here.
        if (Message.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD || Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel || Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            Message.SetEnabled(true);
            Message.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState Message)
    {
        if (Message.GetCommand() == BuildingDB.Commands.Scenarios.ComEleWallMagic.AddNewWall
            && Message.GetCommandParameter() is StoryInfo)
        {
            this.ResetCore();

            // The default wall type is the first start-case entry whose name matches
            // WallTitleText, falling back to the first entry of the second case table. First
            // throws if that table is empty.
            BeamLoad wallType = (nry() as StopLayout).GetDrawing().CreateStartCaseList()
                .Where(x => x.GetName() == BuildingDB.Commands.Scenarios.ComEleWall.WallTitleText)
                .FirstOrDefault();

            if (wallType == null)
            {
                wallType = (nry() as StopLayout).GetDrawing().CreateSecondCaseTable().First();
            }

            // The band is matched by name the same way. Its fallback uses FirstOrDefault, so
            // wallBand is null when CalcerListSource is empty.
            BandPlot wallBand = (nry() as StopLayout).GetDrawing().CalcerListSource
                .Where(x => x.ReadName() == BuildingDB.Commands.Scenarios.ComEleWall.WallLevelText)
                .FirstOrDefault();

            if (wallBand == null)
            {
                wallBand = (nry() as StopLayout).GetDrawing().CalcerListSource.FirstOrDefault();
            }

            // A fresh WallSetup replaces the old one and carries over only tfq.Mode, so the arc
            // mode from an earlier session is kept.
            this.WallSpec = new WallSetup(null, wallType, wallBand, null, this.WallSpec.tfq.Mode);

            // StartRestorePoint holds the state from when the tool opened, and Cancel restores it. StepRestorePoint is the
            // rollback point for the next confirm and is moved forward after each successful
            // batch.
            StartRestorePoint = nrt().TakeRestorePoint();
            StepRestorePoint = StartRestorePoint;

            Message.SetEnabled(true);
            return CommandResult.Continue;
        }

        // With no points yet, a valid pick becomes the reference entry, and Ok or RightClick just
        // end with None without building anything.
        if (this.LinesList.Count < 1)
        {
            // هنگام انتخاب نقطه
            if (Message.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                if (Message.GetCommandParameter() is ProfileSpec LineMessage)
                {
                    // A pick without a first kind is ignored. It falls through the checks below,
                    // none of which match PointTwoD, and ends in None.
                    if (LineMessage.GetFirstKind() != null)
                    {
                        // When the pick has no second kind, the main window's current level is
                        // filled in; the rest of the pick is copied unchanged.
                        if (LineMessage.GetSecondKind() == null)
                        {
                            LinesList.Add(new ProfileSpec(
                                LineMessage.GetWidth(),
                                LineMessage.GetHeight(),
                                LineMessage.GetFirstKind(),
                                PrilaFens.WinMain.CurrentLevel,
                                LineMessage.GetCount(),
                                LineMessage.GetItems()));
                        }
                        else
                        {
                            LinesList.Add(LineMessage);
                        }

                        Message.SetEnabled(true);

                        // Clearing the cache makes the next GetItems call add the points row, now
                        // that LinesList is non-empty.
                        this.ItemsC = null;

                        return CommandResult.Continue;
                    }
                }
            }

            // Ok with no points returns None without restoring anything, leaving the model as it
            // is.
            if (Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
            {
                Message.SetEnabled(true);
                return CommandResult.None;
            }

            if (Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
            {
                // Returns the model to its state when the session started.
                nrt().RestoreSnapshot(StartRestorePoint);
                Message.SetEnabled(true);
                return CommandResult.None;
            }

            if (Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
            {
                Message.SetEnabled(true);
                return CommandResult.None;
            }
        }
        else
        {
            // هنگام انتخاب نقطه
            if (Message.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                if (Message.GetCommandParameter() is ProfileSpec LineMessage)
                {
                    // Later picks also need WallSpec.tfo to be set; without it they are ignored
                    // and end in None.
                    if (LineMessage.GetFirstKind() != null && this.WallSpec.tfo != null)
                    {
                        // The pick is rebased onto the first entry: its count, minus the first
                        // entry's count, plus the distance from the first entry's story to the
                        // pick's story. For example, a first count of 1, a pick count of 0 and a
                        // distance of 3 give 0 - 1 + 3 = 2.
                        int offset = LineMessage.GetCount() - this.LinesList[0].GetCount() + this.LinesList[0].GetFirstKind().GetDistanceTo(LineMessage.GetFirstKind());
                        // The first entry's story, climbed by its own count through GetAncestor.
                        // Every later entry shares this base story and differs from it only by its
                        // offset.
                        StoryInfo baseStory = this.LinesList[0].GetFirstKind().GetAncestor(this.LinesList[0].GetCount());

                        if (LineMessage.GetSecondKind() == null)
                        {
                            // With no second kind, the current level is used, just as for the
                            // first pick.
                            LinesList.Add(new ProfileSpec(LineMessage.GetWidth(), LineMessage.GetHeight(), baseStory, PrilaFens.WinMain.CurrentLevel, offset, LineMessage.GetItems()));
                        }
                        else
                        {
                            LinesList.Add(new ProfileSpec(LineMessage.GetWidth(), LineMessage.GetHeight(), baseStory, LineMessage.GetSecondKind(), offset, LineMessage.GetItems()));
                        }

                        Message.SetEnabled(true);

                        this.ItemsC = null;

                        return CommandResult.Continue;
                    }
                }
            }

            // RightClick and Ok both confirm. With only one or two points nothing is built, the
            // points are kept, and the method ends with None.
            if (Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick || Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
            {
                if (this.LinesList.Count > 2)
                {
                    try
                    {
                        // Counts are shifted so the largest becomes zero. With counts 0, 2 and 1
                        // the max is 2, so the new counts are -2, 0 and -1, and each story is
                        // moved with GetAncestor(count + 2). Every rebuilt entry also takes the
                        // last entry's items. Nothing is shifted when the max is zero or negative.
                        int maxCount = this.LinesList.Select(dbk => dbk.GetCount()).Max();

                        if (maxCount > 0)
                        {
                            List<ProfileSpec> list = new List<ProfileSpec>();

                            foreach (ProfileSpec item in this.LinesList)
                            {
                                list.Add(new ProfileSpec(
                                    item.GetWidth(),
                                    item.GetHeight(),
                                    item.GetFirstKind().GetAncestor(item.GetCount() + maxCount),
                                    item.GetSecondKind(),
                                    item.GetCount() - maxCount,
                                    this.LinesList.Last().GetItems()));
                            }

                            LinesList = list;
                        }

                        // This is the first kind of the entry with the smallest count. OrderBy is
                        // stable, so on a tie the earliest pick wins.
                        StoryInfo lowestStory = this.LinesList.OrderBy(dbk => dbk.GetCount()).First().GetFirstKind();

                        // Used for edges whose owner isn't a NodeMerger. It is the last pick's
                        // second kind, or the current level when that is null.
                        BuildingLevel defaultLevel = this.LinesList.Last().GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel;

                        // Walls are built only if the last entry's story list includes
                        // lowestStory. Otherwise the batch still commits with no changes: a new
                        // restore point is taken and the points are cleared.
                        if (this.LinesList.Last().GetItems().Contains(lowestStory))
                        {
                            StoryInfo[] stories = this.LinesList.Last().GetItems();

                            foreach (StoryInfo story in stories)
                            {
                                // The outline uses each entry's width and height as X and Y at Z
                                // 0. It repeats the first point to close the path before the
                                // Region is made.
                                List<Point3D> outline = new List<Point3D>(this.LinesList.Select(x => new Point3D(x.GetWidth(), x.GetHeight(), 0d)));
                                outline.Add(outline[0]);

                                Region boundary = new Region(new LinearPath((ICollection<Point3D>)outline));

                                // The host is the first element whose Spec is this story. If none
                                // matches, the dereference below throws and the catch rolls the
                                // model back to StepRestorePoint.
                                FrameAnalysis hostElement = PrilaFens.WinMain.MBuilding.ujj().Where(dgt => dgt.Spec == story).FirstOrDefault();

                                (NodeMerger Merger, Segment2D Segment)[] segments = hostElement.GetSpec().GetOwnerNode().GetChildren()
                                    .Where(o => o is NodeMerger merger && merger.HasSameKey())
                                    .Cast<NodeMerger>()
                                    .Select(merger => (Merger: merger, Segment: new Segment2D(
                                        merger.GetStartEndpoint().ComputeOffsetX(hostElement, PrilaFens.WinMain.ApplyReshapers),
                                        merger.GetStartEndpoint().ComputeOffsetY(hostElement, PrilaFens.WinMain.ApplyReshapers),
                                        merger.GetEndEndpoint().ComputeOffsetX(hostElement, PrilaFens.WinMain.ApplyReshapers),
                                        merger.GetEndEndpoint().ComputeOffsetY(hostElement, PrilaFens.WinMain.ApplyReshapers))))
                                    .ToArray()
                                    .Where(s => boundary.IsPointInside(new Point3D(s.Segment.P0.X, s.Segment.P0.Y, 0d))
                                        || boundary.IsPointOnContour(new Point3D(s.Segment.P0.X, s.Segment.P0.Y, 0d), 1d)
                                        || boundary.IsPointInside(new Point3D(s.Segment.P1.X, s.Segment.P1.Y, 0d))
                                        || boundary.IsPointOnContour(new Point3D(s.Segment.P1.X, s.Segment.P1.Y, 0d), 1d))
                                    .ToArray();

                                // segments holds the host's NodeMerger children with HasSameKey,
                                // turned into 2D segments through ComputeOffsetX and
                                // ComputeOffsetY with ApplyReshapers. A segment is kept when
                                // either end lies inside the outline or on it within 1 unit. Each
                                // one becomes a SegmentDimension that keeps its merger, so loop
                                // edges can be traced back to it.
                                List<SegmentDimension> dimensions = new List<SegmentDimension>();

                                foreach ((NodeMerger Merger, Segment2D Segment) s in segments)
                                {
                                    dimensions.Add(new SegmentDimension(new Point2D(s.Segment.P0.X, s.Segment.P0.Y), new Point2D(s.Segment.P1.X, s.Segment.P1.Y), 1d, null, s.Merger, false));
                                }

                                // Loops are searched among these dimensions, with 2 passed to
                                // ContourGraph. Walls are made only when exactly one loop comes
                                // out, so a story yielding zero or several loops gets no walls.
                                var loops = AnnotationToolCommand.CreateRegions(new ContourGraph(dimensions, null, false, true, true, 2d).Loops);

                                if (loops.Count == 1)
                                {
                                    foreach (var edge in loops[0])
                                    {
                                        // Each edge takes the cached head of its owning merger's
                                        // start endpoint as its level, or defaultLevel when the
                                        // owner isn't a NodeMerger.
                                        BuildingLevel wallLevel = defaultLevel;

                                        NodeMerger owner = edge.Item1.GetOwner() as NodeMerger;
                                        if (owner != null)
                                        {
                                            wallLevel = owner.GetStartEndpoint().GetCachedHead();
                                        }

                                        // When WallSpec.Level is set, it is used for both the
                                        // bottom and the top level; otherwise both use the edge's
                                        // level.
                                        BuildingLevel bottomLevel = this.WallSpec.Level == null ? wallLevel : this.WallSpec.Level;
                                        BuildingLevel topLevel = this.WallSpec.Level == null ? wallLevel : this.WallSpec.Level;

                                        // The edge's Item3 and Item4 give the start and end X and
                                        // Y. The remaining WallSpec and tool values are passed as
                                        // they stand for every wall.
                                        hostElement.GetSpec().GetOwnerNode().MakeFloorObjectWPoints(
                                            this.WallSpec.tfo,
                                            this.WallSpec.WallCover,
                                            edge.Item3.GetX(),
                                            edge.Item3.GetY(),
                                            wallLevel,
                                            0,
                                            edge.Item4.GetX(),
                                            edge.Item4.GetY(),
                                            wallLevel,
                                            0,
                                            bottomLevel,
                                            1,
                                            topLevel,
                                            1,
                                            this.WallSpec.tfq.Mode,
                                            this.ip_BottomOffsetRaii.ValueDouble,
                                            this.ip_FrameWidth_X.ValueDouble,
                                            this.ip_FrameWidth_Y.ValueDouble,
                                            this.ip_IsPier.Val,
                                            this.ip_HasLintel.Val,
                                            null,
                                            null);
                                    }
                                }
                            }
                        }

                        // Once the whole batch succeeds, the rollback point moves here, and the
                        // points and cached rows are cleared for the next outline.
                        StepRestorePoint = nrt().TakeRestorePoint();
                        this.ItemsC = null;
                        LinesList = new List<ProfileSpec>();
                    }
                    catch
                    {
                        // Any failure undoes only the current batch by going back to
                        // StepRestorePoint. Walls from earlier confirmed batches stay, and
                        // LinesList is left as it was.
                        nrt().RestoreSnapshot(StepRestorePoint);

                        Message.SetEnabled(true);
                        return CommandResult.None;
                    }

                    Message.SetEnabled(true);
                    return CommandResult.None;
                }
            }

            if (Message.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
            {
                // Cancel with points discards every batch of this session, not just the current
                // one, by restoring StartRestorePoint.
                nrt().RestoreSnapshot(StartRestorePoint);

                Message.SetEnabled(true);

                return CommandResult.None;
            }
        }

        // Anything not handled above ends here, such as a pick that fails its checks or a confirm
        // with too few points.
        return CommandResult.None;
    }
}
