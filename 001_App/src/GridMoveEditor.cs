/*
 * Moves drawing grip points and Candle contour positions along the axis of a chosen
 * DimensionLayout by a distance entered in the panel, selecting what moves by which side of a
 * picked reference point it lies on. MoveX or MoveY sets the direction, resets the layout choice
 * and takes an undo snapshot. GetItems builds a cached panel bound to distance, moveOptions and
 * updateEtabs. A PointTwoD pick with a ProfileSpec parameter then performs the move and, when the
 * update flag is set, reports or pushes the same shift into the connected analysis model's grid
 * table. Cancel restores the snapshot.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

internal sealed class GridMoveEditor : ToolBase
{
    /// <summary>
    /// Cached panel rows; null means GetItems rebuilds them, so ResetCore and the pick handler
    /// clear it whenever direction or bound state may have changed.
    /// </summary>
    private List<IProItem> items;
    /// <summary>
    /// Signed amount added along the move axis; a value of zero makes a pick return without
    /// touching the model.
    /// </summary>
    private DoubleValueItem distance;
    /// <summary>
    /// Holds the chosen layout in System plus left, on and right flags for each of X and Y; panel
    /// rows bind to it by property name.
    /// </summary>
    internal GridMovementModel moveOptions;
    /// <summary>
    /// Set by MoveX or MoveY; chooses the flag set, the direction-specific panel rows, and whether
    /// 90 degrees is added to the layout angle.
    /// </summary>
    private bool isXDirection = true;
    /// <summary>
    /// Bound to a panel checkbox; when true, a pick that moved anything also updates or reports to
    /// the analysis model.
    /// </summary>
    private ObservableFlag updateEtabs = new ObservableFlag(false);

    /// <summary>
    /// The options model starts with no layout; ResetCore assigns the real one once the host
    /// drawing is available.
    /// </summary>
    internal GridMoveEditor(ToolContext context) : base(context, context.GetContext())
    {
        distance = new DoubleValueItem(0d, AnnotationToolCommand.DistanceUnit);
        moveOptions = new GridMovementModel(null);
    }

    public override string ToString() { return StringDecoder.GetString(994756373); }

    /// <summary>
    /// Zeroes the distance, finds the DimensionLayout steps of the host drawing, picks the one
    /// named by ComMoveXY.LayoutName, and hands it to moveOptions before clearing the panel cache.
    /// </summary>
    internal override void ResetCore()
    {
        distance.ValueDouble = 0d;

        string targetName = ComMoveXY.LayoutName;

        DimensionLayout[] layouts = (GetHost() as StopLayout).GetDrawing().OrderedSteps.Where(b => b is DimensionLayout).Cast<DimensionLayout>().ToArray();
        DimensionLayout selected = layouts.Where(b => b.GetName() == targetName).FirstOrDefault();
        // When no layout carries the stored name, a lone layout is taken; with zero or several,
        // the selection stays null and later picks move nothing, since the handler needs a
        // DimensionLayout.
        if (selected == null || !layouts.Contains(selected))
        {
            selected = (layouts.Length == 1) ? layouts.First() : null;
        }

        // Reusing an existing options model keeps the left, on and right flags from earlier moves;
        // only the layout is replaced.
        if (moveOptions == null)
        {
            moveOptions = new GridMovementModel(selected);
        }
        else
        {
            moveOptions.System = selected;
        }

        // Forces GetItems to rebuild, so the layout chooser and direction rows reflect the new
        // selection and direction.
        items = null;

        MarkDirty();
    }

    /// <summary>
    /// Builds the panel once per reset: a draw-mode item, a layout chooser listing the drawing's
    /// DimensionLayout steps bound to moveOptions, the analysis-update checkbox, four
    /// direction-specific rows, and a Cancel action.
    /// </summary>
    internal override IEnumerable<IProItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IProItem>();
            items.Add(new PropertyItem2(DrawMode.Draw));
            items.Add(new KeyedPropertyItem(StringDecoder.GetString(994776291), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777522)), StringDecoder.GetString(994776291), StringDecoder.GetString(994776291), StringDecoder.GetString(994756392), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994776291), typeof(DimensionLayout), false, true, (GetHost() as StopLayout).GetDrawing().OrderedSteps.Where(b => b is DimensionLayout), false, StringDecoder.GetString(994812518), false));
            items.Add(new PropertyItem(StringDecoder.GetString(994756414), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756555)), StringDecoder.GetString(994756604), StringDecoder.GetString(994756487), StringDecoder.GetString(994756392), default((bool, byte, byte, byte, byte)?)), updateEtabs, StringDecoder.GetString(994777145), typeof(bool), false, true));
            // Both branches bind the same distance item but different moveOptions property names,
            // so a direction change must clear items or the panel would keep editing the other
            // axis's flags.
            if (isXDirection)
            {
                items.Add(new PropertyItem(StringDecoder.GetString(994762801), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756172)), StringDecoder.GetString(994762801), StringDecoder.GetString(994756193), StringDecoder.GetString(994756096), default((bool, byte, byte, byte, byte)?)), distance, string.Empty, typeof(IDoubleForUI), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756119), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756135)), StringDecoder.GetString(994756312), StringDecoder.GetString(994756328), StringDecoder.GetString(994756096), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994776728), typeof(bool), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756265), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756287)), StringDecoder.GetString(994756944), StringDecoder.GetString(994756963), StringDecoder.GetString(994756096), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994776744), typeof(bool), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756906), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756917)), StringDecoder.GetString(994757102), StringDecoder.GetString(994757113), StringDecoder.GetString(994756096), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994776766), typeof(bool), false, true));
            }
            else
            {
                items.Add(new PropertyItem(StringDecoder.GetString(994763005), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756172)), StringDecoder.GetString(994763005), StringDecoder.GetString(994756193), StringDecoder.GetString(994757050), default((bool, byte, byte, byte, byte)?)), distance, string.Empty, typeof(IDoubleForUI), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756906), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756917)), StringDecoder.GetString(994756681), StringDecoder.GetString(994756702), StringDecoder.GetString(994757050), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994777455), typeof(bool), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756265), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756287)), StringDecoder.GetString(994756637), StringDecoder.GetString(994756963), StringDecoder.GetString(994757050), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994777433), typeof(bool), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994756119), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756135)), StringDecoder.GetString(994756652), StringDecoder.GetString(994756670), StringDecoder.GetString(994757050), default((bool, byte, byte, byte, byte)?)), moveOptions, StringDecoder.GetString(994777417), typeof(bool), false, true));
            }
            // This action issues CommonCommandsDa.Cancel, so it reaches the snapshot restore in
            // ExecuteCommand.
            items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), default((bool, byte, byte, byte, byte)?)), false, CommonCommandsDa.Cancel, null, ButtonStyle.Cancel, StringDecoder.GetString(994777867)));
        }
        return items;
    }

    /// <summary>
    /// The five commands this tool answers; UpdateCommandState and ExecuteCommand test against this
    /// same set.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] { ComMoveXY.MoveX, ComMoveXY.MoveY, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel };
    }

    /// <summary>
    /// Returns true only for MoveX and MoveY; the pick, Ok and Cancel commands are enabled through
    /// UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState p)
    {
        if (p.GetCommand() == ComMoveXY.MoveX)
        {
            return true;
        }
        if (p.GetCommand() == ComMoveXY.MoveY)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each of the five commands is enabled and kept open, so the tool stays active after every
    /// command rather than closing.
    /// </summary>
    internal override void UpdateCommandState(CommandState p)
    {
        if (p.GetCommand() == ComMoveXY.MoveX || p.GetCommand() == ComMoveXY.MoveY || p.GetCommand() == BuildingCommands.PointTwoD || p.GetCommand() == CommonCommandsDa.Ok || p.GetCommand() == CommonCommandsDa.Cancel)
        {
            p.SetEnabled(true);
            p.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches on the command: MoveX or MoveY starts a move, PointTwoD applies it at the picked
    /// reference, Cancel undoes it, and anything else does nothing.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState p)
    {
        if (p.GetCommand() == ComMoveXY.MoveX || p.GetCommand() == ComMoveXY.MoveY)
        {
            if (p.GetCommand() == ComMoveXY.MoveX)
            {
                isXDirection = true;
            }
            else if (p.GetCommand() == ComMoveXY.MoveY)
            {
                isXDirection = false;
            }
            // ResetCore runs before the snapshot, so Cancel returns to the state at the start of
            // this move, not to before earlier moves.
            ResetCore();
            UndoSnapshot = GetContext().TakeSnapshot();
            p.SetEnabled(true);
            return CommandResult.Refresh;
        }
        if (p.GetCommand() == BuildingCommands.PointTwoD)
        {
            // Only a ProfileSpec parameter triggers the move; any other parameter falls through to
            // the final return without changes.
            if (p.GetCommandParameter() is ProfileSpec reference)
            {
                // A zero distance would leave every position unchanged, so the panel is rebuilt
                // and the handler returns early.
                if (distance.ValueDouble == 0d)
                {
                    p.SetEnabled(true);
                    items = null;
                    return CommandResult.None;
                }

                bool moved = false;

                // Without a DimensionLayout nothing moves, yet the panel is still rebuilt below.
                DimensionLayout layout = moveOptions.System as DimensionLayout;
                if (layout != null)
                {
                    // The first frame analysis supplies the layout's segments and the resolved
                    // angle used for every projection below.
                    FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().First();

                    IEnumerable<ContourPath> contours;
                    IEnumerable<Segment2D> segments;

                    layout.GetSegments(analysis, out contours, out segments);

                    double angleDegrees = analysis.ResolveCached(layout.GetPrimaryLink(), new CalcerKey[] { ColumnDrawingBase.DescriptionDescriptor });

                    // Degrees to radians, with Y a quarter turn on: at 30 degrees, X uses (cos,
                    // sin) = (0.866, 0.5) and Y uses 120 degrees, giving (-0.5, 0.866).
                    double angle = Math.PI / 180.0 * angleDegrees;

                    if (!isXDirection)
                    {
                        angle += Math.PI / 2.0;
                    }

                    // Projects the reference's width and height, used as its X and Y, onto the
                    // unit axis; at angle 0 a reference of width 5 and height 3 gives 5, and at 90
                    // degrees gives 3.
                    double referencePosition = reference.GetWidth() * Math.Cos(angle) + reference.GetHeight() * Math.Sin(angle);

                    // Distinct keeps a scene object shared by several containers from having its
                    // nodes moved more than once.
                    var sceneObjects = (GetHost() as StopLayout).Drawing.Containers.SelectMany(b => b.GetSceneObjects()).Distinct();

                    foreach (SceneObject sceneObject in sceneObjects)
                    {
                        foreach (GripPoint point in sceneObject.GetNodes())
                        {
                            // The owning analysis is the one whose spec's children cache contains
                            // the object's owner; its Spec is what the coordinates are read and
                            // written against.
                            FrameAnalysis owner = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(a => a.GetSpec().GetChildrenCache().Contains<object>(sceneObject.GetOwner())).FirstOrDefault();

                            double pointX = point.GetX(owner.Spec, PrilaFens.WinMain.ApplyReshapers);

                            double pointY = point.GetY(owner.Spec, PrilaFens.WinMain.ApplyReshapers);

                            // The point's position along the axis, compared with
                            // referencePosition; the new position adds distance along the same
                            // axis, so at angle 0 with distance 2, point (4, 1) becomes (6, 1).
                            double projected = pointX * Math.Cos(angle) + pointY * Math.Sin(angle);

                            double newX = pointX + distance.ValueDouble * Math.Cos(angle);

                            double newY = pointY + distance.ValueDouble * Math.Sin(angle);

                            bool move = false;

                            // The strict comparisons come first, so a point within 1e-05 below the
                            // reference moves under the left flag when that is set, and counts as
                            // on only when it is not.
                            if (projected < referencePosition && (isXDirection ? moveOptions.MoveleftX : moveOptions.MoveleftY))
                            {
                                move = true;
                            }
                            else if (Math.Abs(projected - referencePosition) < 1e-05 && (isXDirection ? moveOptions.MoveOnX : moveOptions.MoveOnY))
                            {
                                move = true;
                            }
                            else if (projected > referencePosition && (isXDirection ? moveOptions.MoveRightX : moveOptions.MoveRightY))
                            {
                                move = true;
                            }

                            if (move)
                            {
                                moved = true;
                                point.SetXY(owner.Spec, newX, newY);
                            }
                        }
                    }

                    // X moves filled contours and Y unfilled ones, and only those whose contour is
                    // a Candle; their RateA value is already a position along the axis, so it is
                    // compared without projection.
                    foreach (ContourPath contour in contours.Where(c => (isXDirection ? c.IsFilled() : !c.IsFilled()) && c.GetContour() is Candle))
                    {
                        double position = (double)analysis.ResolveCached(contour.GetContour(), new CalcerKey[] { Candle.RateAProperty });

                        bool shift = false;

                        if (position < referencePosition && (isXDirection ? moveOptions.MoveleftX : moveOptions.MoveleftY))
                        {
                            shift = true;
                        }
                        else if (Math.Abs(position - referencePosition) < 1e-05 && (isXDirection ? moveOptions.MoveOnX : moveOptions.MoveOnY))
                        {
                            shift = true;
                        }
                        else if (position > referencePosition && (isXDirection ? moveOptions.MoveRightX : moveOptions.MoveRightY))
                        {
                            shift = true;
                        }

                        if (shift)
                        {
                            Candle candle = (Candle)contour.GetContour();
                            double current = (double)analysis.ResolveCached(candle, new CalcerKey[] { Candle.RateAProperty });
                            // Writes the shifted value as a literal; a RateA of 10 with a distance
                            // of 2.5 becomes 12.5.
                            candle.SetCalcerLiteral(Candle.RateAProperty, false, current + distance.ValueDouble);
                            moved = true;
                        }
                    }

                    layout.ArrangeDescending(layout.FirstSeries, false, false);

                    // Further rearrangement and any analysis-model update run only when at least
                    // one node or contour moved.
                    if (moved)
                    {
                        layout.ArrangeDescending(layout.FirstSeries, false, false);

                        // The detail rows are rearranged as well, after the first series.
                        layout.ArrangeDescending(layout.DetailRows, false, false);

                        if (updateEtabs.Val)
                        {
                            // When the building is not activated, or the stored value at index 13
                            // is negative, 1 or 3, Report is called instead of editing the
                            // analysis model.
                            if (!PrilaFens.WinMain.MBuilding.IsActivated || PrilaFens.WinMain.winMainThis._points[13] < 0 || PrilaFens.WinMain.winMainThis._points[13] == 1 || PrilaFens.WinMain.winMainThis._points[13] == 3)
                            {
                                PrilaFens.WinMain.winMainThis.Report();
                            }
                            else if (PrilaFens.WinMain.IsConnectedEtabs)
                            {
                                new ExportDataSet();
                                double lengthFactor = 1d;
                                double forceFactor = 1d;
                                ArgumentPairReader.GetUnitConversionFactors(PrilaFens.WinMain.etabs_cSapModel2020, out lengthFactor, out forceFactor);

                                PrilaFens.WinMain.winMainThis.ExGrids2(lengthFactor, forceFactor, PrilaFens.WinMain.etabs_cSapModel2020);

                                string tableKey = StringDecoder.GetString(994780698);

                                string groupName = string.Empty;
                                int tableVersion = 0;
                                string[] fieldKeys = null;
                                int recordCount = 0;
                                string[] tableData = null;

                                // A return of 0 counts as success; otherwise the edit is skipped
                                // but ApplyEditedTables still runs. tableData is a flat row-major
                                // array, so with 5 fields, row 2 column 3 sits at index 13.
                                if (PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(tableKey, groupName, ref tableVersion, ref fieldKeys, ref recordCount, ref tableData) == 0)
                                {
                                    // Maps each lower-cased field key to its column; the lookups
                                    // below use lower-case keys, and for keys that match once
                                    // lowered the last column wins.
                                    Dictionary<string, int> columnIndex = new Dictionary<string, int>();

                                    for (int column = 0; column < fieldKeys.Length; column++)
                                    {
                                        string columnItem = fieldKeys[column];

                                        if (columnItem != null)
                                        {
                                            columnIndex[columnItem.ToLower()] = column;
                                        }
                                    }

                                    for (int row = 0; row < recordCount; row++)
                                    {
                                        // A key absent from columnIndex or a cell that does not
                                        // parse as a number throws, ending the handler before the
                                        // table is written back.
                                        double gridX = double.Parse(tableData[row * fieldKeys.Length + columnIndex[StringDecoder.GetString(994823860)]]);

                                        double gridY = double.Parse(tableData[row * fieldKeys.Length + columnIndex[StringDecoder.GetString(994781450)]]);

                                        // Analysis-model grid coordinates use the same projection
                                        // and the same left, on and right rules as the drawing
                                        // points. This keeps both models in step; the length
                                        // factor converts between the table's units and the drawing's.
                                        double projected = (gridX * Math.Cos(angle) + gridY * Math.Sin(angle)) * lengthFactor;

                                        // The drawing distance is turned into table units by
                                        // dividing by the factor, so a distance of 1000 with a
                                        // factor of 1000 adds 1 along the axis.
                                        double newX = gridX + distance.ValueDouble / lengthFactor * Math.Cos(angle);

                                        double newY = gridY + distance.ValueDouble / lengthFactor * Math.Sin(angle);

                                        bool move = false;

                                        if (projected < referencePosition && (isXDirection ? moveOptions.MoveleftX : moveOptions.MoveleftY))
                                        {
                                            move = true;
                                        }
                                        else if (Math.Abs(projected - referencePosition) < 1e-05 && (isXDirection ? moveOptions.MoveOnX : moveOptions.MoveOnY))
                                        {
                                            move = true;
                                        }
                                        else if (projected > referencePosition && (isXDirection ? moveOptions.MoveRightX : moveOptions.MoveRightY))
                                        {
                                            move = true;
                                        }

                                        if (move)
                                        {
                                            // Only the two coordinate cells of this row are
                                            // rewritten, found by rescanning the field keys with
                                            // the same lower-case comparison.
                                            for (int column = 0; column < fieldKeys.Length; column++)
                                            {
                                                string columnItem = fieldKeys[column];

                                                if (columnItem != null)
                                                {
                                                    string lower = columnItem.ToLower();

                                                    if (lower == StringDecoder.GetString(994823860)) { tableData[row * fieldKeys.Length + column] = newX.ToString(); }
                                                    else if (lower == StringDecoder.GetString(994781450)) { tableData[row * fieldKeys.Length + column] = newY.ToString(); }
                                                }
                                            }
                                        }
                                    }

                                    int numberRecords = recordCount;

                                    // The copy goes to the by-ref array parameter, so the call
                                    // works on its own array rather than on tableData.
                                    string[] editedData = tableData.ToArray();

                                    PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(tableKey, ref tableVersion, ref fieldKeys, numberRecords, ref editedData);
                                }
                                // Counters and log are filled by ApplyEditedTables and decide
                                // which message is shown.
                                int fatalErrors = 0;
                                int errorMessages = 0;
                                int warningMessages = 0;
                                int infoMessages = 0;
                                string importLog = string.Empty;

                                // The edited tables take effect only after this call. A failed
                                // apply or a fatal error shows the import log instead of the
                                // success message.
                                int applied = PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref fatalErrors, ref errorMessages, ref warningMessages, ref infoMessages, ref importLog);

                                // The view is refreshed whether or not the apply succeeded, before
                                // the result message appears.
                                PrilaFens.WinMain.etabs_cSapModel2020.View.RefreshView(0, false);

                                if (applied != 0 || fatalErrors > 0)
                                {
                                    MessageBox.Show(importLog ?? string.Empty, StringDecoder.GetString(994801429), MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                else
                                {
                                    MessageBox.Show(StringDecoder.GetString(994801534), StringDecoder.GetString(994801429), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                            }
                        }
                    }
                }

                p.SetEnabled(true);
                // Clearing items rebuilds the panel after the pick. The move ends here, as
                // MoveSelectionTool's does; MoveX or MoveY starts the next one.
                items = null;
                return CommandResult.None;
            }
        }
        // Restores the snapshot taken at the last MoveX or MoveY, undoing every pick made since
        // then, including the points, contours and layouts changed above.
        if (p.GetCommand() == CommonCommandsDa.Cancel)
        {
            GetContext().RestoreSnapshot(UndoSnapshot);
            p.SetEnabled(true);
            return CommandResult.None;
        }

        // Commands with no handler, including Ok, make no change.
        return CommandResult.None;
    }
}
