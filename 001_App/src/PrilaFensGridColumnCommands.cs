/*
 * Implements an interactive tool that shifts the Candle contours of a chosen DimensionLayout so
 * they pass through the vertex points of selected columns. It then carries the same move to placed
 * scene objects, to the offsets of merged columns and, optionally, to a grid table in an external
 * model. The UpdateGridToColumn command runs first: it stores the NodeMerger parameters and their
 * column frames, and takes an undo snapshot. Ok measures the signed perpendicular gap between each
 * column vertex and every segment the column starts on, then applies those gaps. Cancel restores
 * the snapshot. The selected layout, the flags and the collected columns are state shared between
 * these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using devDept.Geometry;

internal sealed class PrilaFensGridColumnCommands : ToolBase
{
    /// <summary>
    /// Property rows shown in the tool panel, built lazily by GetItems. Setting this to null (in
    /// ResetCore and after Ok) makes the next GetItems call build a new list.
    /// </summary>
    private List<Dialogs.IPropertyItem> pros;
    /// <summary>
    /// Holds the DimensionLayout picked in the panel dropdown. ResetCore and Ok read its System,
    /// which may be null when no layout could be chosen.
    /// </summary>
    internal SystemSelection selectionState;
    /// <summary>
    /// Distinct NodeMerger objects taken from the UpdateGridToColumn parameter; used to pick the
    /// column frames stored in nodes.
    /// </summary>
    private NodeMerger[] _ids;
    /// <summary>
    /// Column frames whose primary key is one of _ids. This stays null until UpdateGridToColumn
    /// runs, and Ok treats null as empty.
    /// </summary>
    private FramePlanItem[] nodes;

    /// <summary>
    /// When set, Ok aligns filled Candle contours to the columns. It is bound to a checkbox in
    /// GetItems.
    /// </summary>
    private readonly ObservableFlag ShiftMove = new ObservableFlag(true);
    /// <summary>
    /// When set, Ok aligns unfilled Candle contours, using the opposite sign convention from
    /// ShiftMove.
    /// </summary>
    private readonly ObservableFlag RotateCorners = new ObservableFlag(true);
    /// <summary>
    /// When set, a successful Ok also pushes the grid moves to the external model or reports them.
    /// It starts off.
    /// </summary>
    private readonly ObservableFlag RotateCorners2 = new ObservableFlag(false);
    private readonly DoubleValueItem RotateAngle = new DoubleValueItem(0d, AnnotationToolCommand.Literal);

    /// <summary>
    /// Sets RotateAngle to 4.0 over its field default of 0. It creates the selection with no
    /// system; ResetCore fills it in later.
    /// </summary>
    internal PrilaFensGridColumnCommands(ToolContext vh) : base(vh, vh.GetContext())
    {
        RotateAngle.ValueDouble = 4.0;
        selectionState = new SystemSelection(null);
    }

    public override string ToString()
    {
        // Display name of the tool, read from the string table.
        return StringDecoder.GetString(994777533);
    }

    /// <summary>
    /// Clears all per-run state and then picks the target layout. First choice is a DimensionLayout
    /// named like the command. If none has that name and the drawing has exactly one
    /// DimensionLayout, that one is used. Otherwise current stays null, and Ok will then change
    /// nothing.
    /// </summary>
    internal override void ResetCore()
    {
        _ids = null;
        pros = null;
        // UndoSnapshot is cleared here, so a caller that needs an undo point must create it after
        // calling ResetCore.
        UndoSnapshot = null;
        string commandName = BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.CommandName;
        DimensionLayout current = null;
        // Only DimensionLayout steps are candidates, kept in drawing order.
        DimensionLayout[] layouts = (GetHost() as StopLayout).GetDrawing().OrderedSteps
            .Where(i => i is DimensionLayout)
            .Cast<DimensionLayout>()
            .ToArray();
        current = layouts.FirstOrDefault(i => i.GetName() == commandName);
        // Fallback applies only when no name match exists. With two or more unnamed layouts,
        // current remains null.
        if (current == null || !layouts.Contains(current))
        {
            if (layouts.Length == 1)
            {
                current = layouts.First();
            }
        }

        if ((GetHost() as StopLayout).GetDrawing().Levels
                .FirstOrDefault(i => i.GetName() == BuildingDB.Commands.Scenarios.ComEleBeam.BeamBraceNameText) == null)
        {
            var level = (GetHost() as StopLayout).GetDrawing().Levels.First();
        }

        // Reuses the existing selection object, because GetItems has bound it to the dropdown.
        // Replacing it would disconnect the panel from the value Ok reads.
        if (selectionState == null)
        {
            selectionState = new SystemSelection(current);
        }
        else
        {
            selectionState.System = current;
        }

        // Flags the tool as changed so the host refreshes it.
        MarkDirty();
    }

    /// <summary>
    /// Commands this tool answers to. ExecuteCommand handles each of them, and any other command
    /// just returns Done.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        yield return BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.UpdateGridToColumn;
        yield return BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD;
        yield return DaDB.UI.Commands.CommonCommandsDa.Ok;
        yield return DaDB.UI.Commands.CommonCommandsDa.Cancel;
        yield return DaDB.UI.Commands.CommonCommandsDa.RightClick;
    }

    /// <summary>
    /// Builds the panel once and caches it in pros. The rows are: running-command header, layout
    /// dropdown over the drawing's DimensionLayout steps bound to selectionState, three checkboxes
    /// bound to RotateCorners2, ShiftMove and RotateCorners, and large Ok and Cancel buttons wired
    /// to the common commands.
    /// </summary>
    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        if (pros == null)
        {
            pros = new List<Dialogs.IPropertyItem>
            {
                new PropertyItem2(DrawMode.RunningCommand),
                new KeyedPropertyItem(StringDecoder.GetString(994776291),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777522)), StringDecoder.GetString(994776291), StringDecoder.GetString(994776291), StringDecoder.GetString(994756392), null),
                    selectionState, StringDecoder.GetString(994776291), typeof(DimensionLayout), false, true,
                    (GetHost() as StopLayout).GetDrawing().OrderedSteps.Where(i => i is DimensionLayout),
                    false, StringDecoder.GetString(994812518), false),
                new PropertyItem(StringDecoder.GetString(994756414),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994756555)), StringDecoder.GetString(994756604), StringDecoder.GetString(994756487), StringDecoder.GetString(994756392), null),
                    RotateCorners2, StringDecoder.GetString(994777145), typeof(bool), false, true),
                new PropertyItem(StringDecoder.GetString(994777200),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994747388)), StringDecoder.GetString(994767673), StringDecoder.GetString(994747281), StringDecoder.GetString(994747296), null),
                    ShiftMove, StringDecoder.GetString(994777145), typeof(bool), false, true),
                new PropertyItem(StringDecoder.GetString(994777139),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994747314)), StringDecoder.GetString(994767757), StringDecoder.GetString(994746983), StringDecoder.GetString(994747296), null),
                    RotateCorners, StringDecoder.GetString(994777145), typeof(bool), false, true),
                new ActionItem2(StringDecoder.GetString(994777250),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                    false, DaDB.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250)),
                new ActionItem2(StringDecoder.GetString(994777867),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                    false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867))
            };
        }

        return pros;
    }

    /// <summary>
    /// Only UpdateGridToColumn can start the tool, and only when its parameter is an enumerable
    /// holding at least one NodeMerger. A null or non-enumerable parameter, or one without
    /// NodeMerger items, yields false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.UpdateGridToColumn)
        {
            IEnumerable<object> ie = b.GetCommandParameter() as IEnumerable<object>;
            if (ie != null)
            {
                if (ie.Any(i => i is NodeMerger))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps Ok and Cancel enabled and tells the host to keep the panel open after they are used.
    /// </summary>
    internal override void UpdateCommandState(CommandState b)
    {
        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches on the command. UpdateGridToColumn prepares a run and returns Continue so the
    /// tool stays active. Ok applies the alignment, RightClick ends the tool without changes, and
    /// Cancel restores the snapshot. Each of these returns Done.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.UpdateGridToColumn)
        {
            IEnumerable<object> values = b.GetCommandParameter() as IEnumerable<object>;
            if (values != null && values.Any())
            {
                // ResetCore runs before the snapshot is taken because it nulls UndoSnapshot.
                ResetCore();
                UndoSnapshot = GetContext().CreateSnapshot();
                // Non-NodeMerger parameters are dropped and duplicates removed. A parameter list
                // with no NodeMerger leaves _ids empty, so nodes is empty too.
                _ids = values.Where(i => i is NodeMerger).Distinct().Cast<NodeMerger>().ToArray();
                // Selects column frames of the building whose primary key is one of the chosen
                // NodeMergers. Non-column frames and frames keyed by other objects are skipped.
                nodes = PrilaFens.WinMain.MBuilding.GetMembers()
                    .Where(i => i is FramePlanItem frame && frame.IsColumn() && frame.GetPrimaryKey() is NodeMerger merger && _ids.Contains(merger))
                    .Distinct()
                    .Cast<FramePlanItem>()
                    .ToArray();
                b.SetEnabled(true);
                return CommandResult.Continue;
            }
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            // Grid segments are always resolved against the first analysis of the building.
            FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetAnalyses().First();
            // Pairs each selected column with its vertex point from GetVertexPoint. When Ok runs
            // without a prior UpdateGridToColumn, this is empty and neither alignment pass changes
            // anything.
            var framePoints = (nodes ?? Array.Empty<FramePlanItem>()).Select(i => (i, GetVertexPoint(i))).ToArray();
            // Every NodeMerger-keyed column in the building, selected or not. These are the
            // columns whose offsets follow a moved segment, not only the ones that decide the
            // move.
            var mergedFramePoints = PrilaFens.WinMain.MBuilding.GetMembers()
                .Where(i => i is FramePlanItem frame && frame.IsColumn() && frame.GetPrimaryKey() is NodeMerger)
                .Cast<FramePlanItem>()
                .Select(i => (i, GetVertexPoint(i)))
                .ToArray();
            // The as-cast leaves layout null when nothing is selected; then Ok only clears the
            // panel and finishes.
            DimensionLayout layout = selectionState.System as DimensionLayout;
            if (layout != null)
            {
                bool isModified = false;
                // Fills contours with the layout's segments for this analysis; the second output
                // is not used.
                layout.GetSegments(analysis, out var contours, out _);

                // Per merged column, the global (x, y) move set by each pass; a column appears at
                // most once per dictionary, since later segments overwrite earlier ones.
                var frameShifts = new Dictionary<FramePlanItem, (double, double)>();
                var frameShifts2 = new Dictionary<FramePlanItem, (double, double)>();
                // Per Candle, the signed perpendicular offset applied by each pass. These later
                // move scene objects and external grid points lying on that segment.
                var contourOffsets = new Dictionary<Candle, double>();
                var contourOffsets2 = new Dictionary<Candle, double>();

                if (ShiftMove.Val)
                {
                    // Filled contours only. Each is measured on the first segment of its first
                    // entity, so a contour is treated as one straight line.
                    foreach (var contour in contours.Where(i => i.IsFilled() && i.GetContour() is Candle))
                    {
                        Segment2D seg = contour.GetSegmentsByEntity().First().Value.First();
                        // GetExVertex returns (frame, start point, vertex, start projected on seg,
                        // vertex projected on seg).
                        var projected = framePoints
                            .Select(i => GetExVertex(i.Item1, seg, i.Item1.GetStartPoint().X, i.Item1.GetStartPoint().Y, i.Item2.Item1, i.Item2.Item2))
                            .ToArray();
                        var mergedProjected = mergedFramePoints
                            .Select(i => GetExVertex(i.Item1, seg, i.Item1.GetStartPoint().X, i.Item1.GetStartPoint().Y, i.Item2.Item1, i.Item2.Item2))
                            .ToArray();
                        // A column counts for this segment only if its start point lies on the
                        // segment line, within 1e-05.
                        var onSegment = projected.Where(i => i.Item2.DistanceTo(i.Item4) < 1e-05).ToArray();
                        var mergedOnSegment = mergedProjected.Where(i => i.Item2.DistanceTo(i.Item4) < 1e-05).ToArray();
                        if (CollectionHelpers.HasItems(onSegment))
                        {
                            // With several columns on one segment, the one with the lowest start Z
                            // decides the offset.
                            var nearest = onSegment.OrderBy(i => i.Item1.GetStartPoint().Z).First();
                            // Perpendicular distance from the column's vertex to the segment; zero
                            // (below 1e-05) means already aligned, so nothing is done.
                            double distance = nearest.Item3.DistanceTo(nearest.Item5);
                            if (!(distance < 1e-05))
                            {
                                var segDir = new Vector3D(seg.Tan().X, seg.Tan().Y, 0d);
                                var arm = new Vector3D(nearest.Item3.X - nearest.Item5.X, nearest.Item3.Y - nearest.Item5.Y, 0d);
                                // Sign rule: a vertex to the left of the segment direction (cross
                                // product Z > 0) gives a negative offset, to the right a positive
                                // one.
                                if (Vector3D.Cross(segDir, arm).Z > 0d)
                                {
                                    distance = -distance;
                                }
                                // Rounds to six decimals via the /100 step. For example,
                                // 12.34567891 becomes 0.1234567891, then 0.12345679, then
                                // 12.345679.
                                distance = Math.Round(100 * Math.Round(distance / 100, 8), 10);
                                if (Math.Abs(distance) > 0.0000001)
                                {
                                    Candle candle = (Candle)contour.GetContour();
                                    // Reads the current RateA value through the owner model's
                                    // cache and adds the offset. Calcer literals are written with
                                    // the false flag throughout this file.
                                    double currentOffset = (double)nearest.Item1.GetOwnerModel().ResolveCached(candle, new CalcerKey[] { Candle.RateAProperty });
                                    candle.SetCalcerLiteral(Candle.RateAProperty, false, currentOffset + distance);
                                    contourOffsets[candle] = distance;
                                    isModified = true;
                                    // The move that carries the vertex onto the segment
                                    // (projection minus vertex). It is recorded for every merged
                                    // column on this segment so their offsets can follow.
                                    double moveX = nearest.Item5.X - nearest.Item3.X;
                                    double moveY = nearest.Item5.Y - nearest.Item3.Y;
                                    foreach (var item in mergedOnSegment)
                                    {
                                        frameShifts[item.Item1] = (moveX, moveY);
                                    }
                                }
                            }
                        }
                    }
                }

                if (RotateCorners.Val)
                {
                    // Same measurement as the ShiftMove pass, but over unfilled Candle contours.
                    foreach (var contour in contours.Where(i => !i.IsFilled() && i.GetContour() is Candle))
                    {
                        Segment2D seg = contour.GetSegmentsByEntity().First().Value.First();
                        var projected = framePoints
                            .Select(i => GetExVertex(i.Item1, seg, i.Item1.GetStartPoint().X, i.Item1.GetStartPoint().Y, i.Item2.Item1, i.Item2.Item2))
                            .ToArray();
                        var mergedProjected = mergedFramePoints
                            .Select(i => GetExVertex(i.Item1, seg, i.Item1.GetStartPoint().X, i.Item1.GetStartPoint().Y, i.Item2.Item1, i.Item2.Item2))
                            .ToArray();
                        var onSegment = projected.Where(i => i.Item2.DistanceTo(i.Item4) < 1e-05).ToArray();
                        var mergedOnSegment = mergedProjected.Where(i => i.Item2.DistanceTo(i.Item4) < 1e-05).ToArray();
                        if (CollectionHelpers.HasItems(onSegment))
                        {
                            var nearest = onSegment.OrderBy(i => i.Item1.GetStartPoint().Z).First();
                            double distance = nearest.Item3.DistanceTo(nearest.Item5);
                            if (!(distance < 1e-05))
                            {
                                var segDir = new Vector3D(seg.Tan().X, seg.Tan().Y, 0d);
                                var arm = new Vector3D(nearest.Item3.X - nearest.Item5.X, nearest.Item3.Y - nearest.Item5.Y, 0d);
                                // Sign rule is mirrored here: a negative cross product Z negates
                                // the offset. The offset stored below is then negated again before
                                // it is applied to other items.
                                if (Vector3D.Cross(segDir, arm).Z < 0d)
                                {
                                    distance = -distance;
                                }
                                distance = Math.Round(100 * Math.Round(distance / 100, 8), 10);
                                if (Math.Abs(distance) > 0.0000001)
                                {
                                    Candle candle = (Candle)contour.GetContour();
                                    double currentOffset = (double)nearest.Item1.GetOwnerModel().ResolveCached(candle, new CalcerKey[] { Candle.RateAProperty });
                                    candle.SetCalcerLiteral(Candle.RateAProperty, false, currentOffset + distance);
                                    // Stored with the opposite sign to the value added to RateA;
                                    // ShiftMove stores the same sign instead.
                                    contourOffsets2[candle] = -distance;
                                    isModified = true;
                                    double moveX = nearest.Item5.X - nearest.Item3.X;
                                    double moveY = nearest.Item5.Y - nearest.Item3.Y;
                                    foreach (var item in mergedOnSegment)
                                    {
                                        frameShifts2[item.Item1] = (moveX, moveY);
                                    }
                                }
                            }
                        }
                    }
                }

                // Both passes feed one offset list. A Candle touched by both passes has two
                // entries, and only the first one found is used for scene objects below.
                var allOffsets = contourOffsets.Concat(contourOffsets2);
                // Groups each column's moves so a column moved by both passes gets their sum.
                var shiftsByFrame = frameShifts.Concat(frameShifts2).GroupBy(i => i.Key);

                // Moves every placement point of every distinct scene object in the drawing that
                // lies on an offset segment. The move is perpendicular to that segment.
                foreach (SceneObject sceneObject in (GetHost() as StopLayout).Drawing.Containers.SelectMany(i => i.GetSceneObjects()).Distinct())
                {
                    foreach (PositionedItem item in sceneObject.GetPlacements()) // the object's placement points (GridMoveEditor walks the same)
                    {
                        // Placement coordinates are read and written in the spec of the analysis
                        // that owns the object's source, with reshapers applied when the app
                        // setting says so.
                        FrameAnalysis story = PrilaFens.WinMain.MBuilding.GetAnalyses()
                            .FirstOrDefault(i => i.GetSpec().GetChildrenCache().Contains(sceneObject.GetSourceInfo()));
                        double x = item.GetX(story.Spec, PrilaFens.WinMain.ApplyReshapers);
                        double y = item.GetY(story.Spec, PrilaFens.WinMain.ApplyReshapers);
                        var point = new Point2D(x, y);
                        double shiftX = 0d;
                        double shiftY = 0d;
                        foreach (var contour in contours.Where(i => i.GetContour() is Candle))
                        {
                            // Matches by reference; the default pair (null key) means this contour
                            // has no recorded offset.
                            var match = allOffsets.FirstOrDefault(i => (object)i.Key == (object)contour.GetContour());
                            if (match.Key != null)
                            {
                                double offset = match.Value;
                                Segment2D seg = contour.GetSegmentsByEntity().First().Value.First();
                                // Direction normal to the segment, tangent angle minus 90 degrees.
                                // For a segment along +X this is -90 degrees, so an offset d moves
                                // the point by (0, -d).
                                double angle = seg.Tan().Angle - Math.PI / 2;
                                // Only points lying on the segment line (within 1e-05) are moved.
                                // Offsets from several segments through the same point add up.
                                if (!(seg.PointAt(seg.Project(point)).DistanceTo(point) > 1e-05) && Math.Abs(offset) > 0.0000001)
                                {
                                    shiftX += offset * Math.Cos(angle);
                                    shiftY += offset * Math.Sin(angle);
                                }
                            }
                        }
                        // Writes a new position only if the total shift reaches 1e-05 on at least
                        // one axis.
                        if (!(Math.Abs(shiftX) < 1e-05) || !(Math.Abs(shiftY) < 1e-05))
                        {
                            item.SetPosition(story.Spec, x + shiftX, y + shiftY);
                        }
                    }
                }

                // Moves each merged column by its summed global move, written into its
                // NodeMerger's Offset and Header properties.
                foreach (var group in shiftsByFrame)
                {
                    double sumX = group.Sum(i => i.Value.Item1);
                    double sumY = group.Sum(i => i.Value.Item2);
                    // The values written do not depend on child. The write runs once per placement
                    // of the NodeMerger, and not at all when it has none.
                    foreach (PositionedItem child in group.Key.GetPrimaryKey().GetPlacements().ToArray())
                    {
                        double offsetX = group.Key.OffsetX;
                        double offsetY = group.Key.OffsetY;
                        // Rotates the global move into the column's local axes (by minus
                        // RotationAngle), negated. Offset then gains sumX·cos + sumY·sin and
                        // Header gains sumY·cos − sumX·sin. For example, at angle 0 a move (2, 3)
                        // adds 2 to Offset and 3 to Header.
                        double deltaX = -sumX * Math.Cos(group.Key.RotationAngle) - sumY * Math.Sin(group.Key.RotationAngle);
                        double deltaY = sumX * Math.Sin(group.Key.RotationAngle) - sumY * Math.Cos(group.Key.RotationAngle);
                        group.Key.GetPrimaryKey().SetCalcerLiteral(NodeMerger.OffsetProperty, false, offsetX - deltaX);
                        group.Key.GetPrimaryKey().SetCalcerLiteral(NodeMerger.HeaderProperty, false, offsetY - deltaY);
                        isModified = true;
                    }
                }

                // Later steps run only if some RateA value or column offset was changed.
                if (isModified)
                {
                    // Reorders the layout's series and detail rows after the offsets change.
                    layout.ArrangeDescending(layout.FirstSeries, false, false);
                    layout.ArrangeDescending(layout.DetailRows, false, false);
                    if (RotateCorners2.Val)
                    {
                        // Reports locally instead of editing the external model when syncing is
                        // off, or when _points[13] is negative, 1 or 3. Only other values proceed,
                        // and only with a live connection.
                        if (!PrilaFens.WinMain.MBuilding.SyncToEtabs
                            || PrilaFens.WinMain.winMainThis._points[13] < 0
                            || PrilaFens.WinMain.winMainThis._points[13] == 1
                            || PrilaFens.WinMain.winMainThis._points[13] == 3)
                        {
                            PrilaFens.WinMain.winMainThis.Report();
                        }
                        else if (PrilaFens.WinMain.IsConnectedEtabs)
                        {
                            new ExportDataSet();
                            var a = 1d;
                            var c = 1d;
                            // a and c are filled with the external model's unit conversion
                            // factors; only a is used below, to scale grid coordinates.
                            ArgumentPairReader.GetUnitConversionFactors(PrilaFens.WinMain.etabs_cSapModel2020, out a, out c);
                            PrilaFens.WinMain.winMainThis.ExGrids2(a, c, PrilaFens.WinMain.etabs_cSapModel2020);
                            string tableKey = StringDecoder.GetString(994780698);
                            string groupName = string.Empty;
                            int tableVersion = 0;
                            string[] fieldsKeysIncluded = null;
                            int numberRecords = 0;
                            string[] tableData = null;
                            // Reads the editable grid table as a flat string array, row by row,
                            // each row fieldsKeysIncluded.Length wide. A non-zero return skips all
                            // table edits, but the apply step below still runs.
                            if (PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(tableKey, groupName,
                                    ref tableVersion, ref fieldsKeysIncluded, ref numberRecords, ref tableData) == 0)
                            {
                                // Maps each lowercased field key to its column index, so the two
                                // coordinate columns can be found whatever their case. Null keys
                                // are skipped.
                                var fieldDic = new Dictionary<string, int>();
                                for (int v = 0; v < fieldsKeysIncluded.Length; v++)
                                {
                                    var currentKey = fieldsKeysIncluded[v];
                                    if (currentKey != null)
                                    {
                                        fieldDic[currentKey.ToLower()] = v;
                                    }
                                }

                                for (int row = 0; row < numberRecords; row++)
                                {
                                    // Cell index is row × field count + column; for example, with
                                    // 5 fields, row 2 column 3 is index 13.
                                    double gridX = double.Parse(tableData[row * fieldsKeysIncluded.Length + fieldDic[StringDecoder.GetString(994823860)]]);
                                    double gridY = double.Parse(tableData[row * fieldsKeysIncluded.Length + fieldDic[StringDecoder.GetString(994781450)]]);
                                    double shiftX = 0d;
                                    double shiftY = 0d;
                                    // Multiplying by a brings the table coordinates into the
                                    // segments' units. The shift below is divided by a to return
                                    // to table units.
                                    var gridPoint = new Point2D(gridX * a, gridY * a);
                                    foreach (var offset in allOffsets)
                                    {
                                        var contour = contours.FirstOrDefault(i => (object)i.GetContour() == (object)offset.Key);
                                        if (contour != null)
                                        {
                                            // Same test and direction as for scene objects:
                                            // value·sin(t) equals value·cos(t − 90°), and
                                            // −value·cos(t) equals value·sin(t − 90°).
                                            Segment2D seg = contour.GetSegmentsByEntity().First().Value.First();
                                            Point2D closestPoint = seg.PointAt(seg.Project(gridPoint));
                                            if (gridPoint.DistanceTo(closestPoint) < 1e-05)
                                            {
                                                double value = offset.Value;
                                                double angle = seg.Tan().Angle;
                                                // Every offset entry whose segment passes through
                                                // the grid point contributes, so a point on two
                                                // segments gets both shifts.
                                                shiftX += value * Math.Sin(angle) / a;
                                                shiftY -= value * Math.Cos(angle) / a;
                                            }
                                        }
                                    }

                                    // Only rows with a non-zero shift are rewritten, and only the
                                    // coordinate that actually changed.
                                    if (shiftX != 0d || shiftY != 0d)
                                    {
                                        for (int col = 0; col < fieldsKeysIncluded.Length; col++)
                                        {
                                            string fieldKey = fieldsKeysIncluded[col];
                                            if (fieldKey != null)
                                            {
                                                string lowerKey = fieldKey.ToLower();
                                                if (lowerKey == StringDecoder.GetString(994823860))
                                                {
                                                    if (shiftX != 0d)
                                                    {
                                                        // The new value is written back as text in the
                                                        // current culture's number format.
                                                        tableData[row * fieldsKeysIncluded.Length + col] = (gridX + shiftX).ToString();
                                                    }
                                                }
                                                else if (lowerKey == StringDecoder.GetString(994781450))
                                                {
                                                    if (shiftY != 0d)
                                                    {
                                                        tableData[row * fieldsKeysIncluded.Length + col] = (gridY + shiftY).ToString();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Writes back the edited copy with the original record count and
                                // field list.
                                int numItemsInTableData = numberRecords;
                                var editedTableData = tableData.ToArray();
                                PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(tableKey,
                                    ref tableVersion, ref fieldsKeysIncluded, numItemsInTableData, ref editedTableData);
                            }

                            int numFatalErrors = 0;
                            int NumErrorMsgs = 0;
                            int NumWarnMsgs = 0;
                            int NumInfoMsgs = 0;
                            string importLog = String.Empty;
                            // The edits only take effect in the model once ApplyEditedTables runs.
                            // A failed apply or a fatal error shows the import log instead of the
                            // success message.
                            int applied = PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref numFatalErrors, ref NumErrorMsgs, ref NumWarnMsgs, ref NumInfoMsgs, ref importLog);
                            // Refreshes the external model's view before reporting the result.
                            PrilaFens.WinMain.etabs_cSapModel2020.View.RefreshView(0, false);
                            if (applied != 0 || numFatalErrors > 0)
                                MessageBox.Show(importLog ?? string.Empty, StringDecoder.GetString(994801429), MessageBoxButton.OK, MessageBoxImage.Error);
                            else
                                MessageBox.Show(StringDecoder.GetString(994801534), StringDecoder.GetString(994801429), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
            }

            // Drops the cached panel rows so the next GetItems call rebuilds them.
            pros = null;
            b.SetEnabled(true);
            return CommandResult.Done;
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            b.SetEnabled(true);
            return CommandResult.Done;
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Rolls the model back to the state captured when UpdateGridToColumn ran.
            GetContext().RestoreSnapshot(UndoSnapshot);
            b.SetEnabled(true);
            return CommandResult.Done;
        }

        return CommandResult.Done;
    }

    /// <summary>
    /// Projects two points onto segment f and returns the frame, both points and both projections
    /// in that order. The caller compares item 2 with item 4 to test whether the start lies on the
    /// segment. Items 3 and 5 give the vertex gap.
    /// </summary>
    private (FramePlanItem, Point2D, Point2D, Point2D, Point2D) GetExVertex(FramePlanItem b, Segment2D f, double x1, double y1, double x2, double y2)
    {
        var d = new Point2D(x1, y1);
        var e = new Point2D(x2, y2);
        var p = f.PointAt(f.Project(d));
        var q = f.PointAt(f.Project(e));
        return (b, d, e, p, q);
    }

    /// <summary>
    /// Column vertex in plan: start point plus (CenterX, CenterY) rotated by RotationAngle. For
    /// example, start (10, 0), center (1, 0) and angle π/2 give (10, 1).
    /// </summary>
    private (double, double) GetVertexPoint(FramePlanItem b)
    {
        return (b.GetStartPoint().X + b.CenterX * Math.Cos(b.RotationAngle) - b.CenterY * Math.Sin(b.RotationAngle),
            b.GetStartPoint().Y + b.CenterY * Math.Cos(b.RotationAngle) + b.CenterX * Math.Sin(b.RotationAngle));
    }
}
