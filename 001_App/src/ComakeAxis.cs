/*
 * Runs an interactive tool that adds an axis to a grid system by snapping user clicks to the
 * points where that system's grid lines cross. Starting the command resets state, picks the target
 * system and takes a model snapshot. The first point click computes the intersections between the
 * system's two families of lines, and each click snaps to the nearest one within 100 units,
 * recording the point and the pair of lines that meet there. Ok or a right click with at least two
 * points builds the axis from the recorded line pairs, choosing one of two target collections from
 * the direction between the first and last point. Cancel restores the start snapshot, and a
 * failure while building restores the last committed one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dialogs;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Windows.Input;

using DaDB.UI.Commands;

using BuildingDB.Commands.Scenarios;


//Клас"ComakeAxis"-контроллер,обработчик команд для создания оси
//Класс унаследован от "ToolBase"
class ComakeAxis : ToolBase
{
    /// <summary>
    /// Points snapped so far, in click order; the first and last decide the axis direction on
    /// commit, and the list feeds the picked-points panel.
    /// </summary>
    List<ProfileSpec> ptcash=null;
    /// <summary>
    /// Panel list built lazily by GetItems; setting it to null forces a rebuild so the
    /// picked-points panel reflects ptcash.
    /// </summary>
    private List<TiPiUIPanel> cashTiPiUIPanels;
    /// <summary>
    /// Holds the grid system the user targets, bound to the property panel; it is read only on the
    /// first point click after the command starts.
    /// </summary>
    internal AddAxisSystemHolder axisHolder;
    /// <summary>
    /// Model state when the start command ran; Cancel rolls back to it.
    /// </summary>
    private Snapshot levelSnap;
    /// <summary>
    /// Model state after the last successful commit, initially equal to levelSnap; a failed commit
    /// rolls back only to here.
    /// </summary>
    private Snapshot curGripInLevelSnap;

    internal ComakeAxis(ToolContext context) : base(context, context.GetModel())
    {
        // Starts with no system; ResetCore assigns one.
        axisHolder = new AddAxisSystemHolder(null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994778076);
    }

    //Выбор системы сетки, в которую будет добавлена ось
    internal override void ResetCore()
    {
        // Clears the cached panels, picked points and line pairs so a new session starts empty.
        cashTiPiUIPanels = null;
        ptcash = new List<ProfileSpec>();
        alllines = new List<(GridRow b1, GridRow b2)>();
        string targetName = ComAddAxis.AxisNameText;
        // Prefers the system whose name equals ComAddAxis.AxisNameText.
        GridSystem system = (GetHost() as StopLayout).GetDrawing().OrderedSteps
            .Where(x => x != null && x.GetName() == targetName).FirstOrDefault();
        if (system == null)
        {
            // Falls back to the first non-null system; First throws if the drawing has none.
            system = (GetHost() as StopLayout).GetDrawing().OrderedSteps.Where(x => x != null).First();
        }
        if (axisHolder == null)
        {
            axisHolder = new AddAxisSystemHolder(system);
        }
        else
        {
            axisHolder.System = system;
        }
        Refresh();
    }

    //Панели и кнопки для данного контекста
    internal override IEnumerable<TiPiUIPanel> GetItems()
    {
            // Built once and reused until a handler sets cashTiPiUIPanels to null, which happens
            // after each handled point click and each commit.
            if (cashTiPiUIPanels==null)
            {
                cashTiPiUIPanels= new List<TiPiUIPanel>();
                cashTiPiUIPanels.Add(new PropertyItem2(DrawMode.Draw));
                // This property item edits axisHolder's grid-system value and offers every
                // non-null system of the drawing as choices.
                cashTiPiUIPanels.Add(new KeyedPropertyItem(StringDecoder.GetString(994776291),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778088)), StringDecoder.GetString(994776291),
                        StringDecoder.GetString(994776291), StringDecoder.GetString(994777191), null),
                    axisHolder, StringDecoder.GetString(994776291), typeof(GridSystem), false, true,
                    (GetHost() as StopLayout).GetDrawing().OrderedSteps.Where(x => x != null),
                    false, StringDecoder.GetString(994812518), false));
                cashTiPiUIPanels.Add(new ActionItem2(StringDecoder.GetString(994777250),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250),
                        StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                    false, CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250)));
                cashTiPiUIPanels.Add(new ActionItem2(StringDecoder.GetString(994777867),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867),
                        StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                    false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867)));
                // The picked-points item appears only after at least one point has snapped, and is
                // given ptcash as an array.
                if (ptcash.Count > 0)
                {
                    cashTiPiUIPanels.Add(new CommandItem(StringDecoder.GetString(994778013),
                        new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778016)), StringDecoder.GetString(994778013),
                            StringDecoder.GetString(994778013), StringDecoder.GetString(994777685), null),
                        false, false, ptcash.ToArray(), false));
                }
            }
            return cashTiPiUIPanels;
        }
    //Коллекция,управляющая доступностью кнопок
    internal override IEnumerable<ICommand> GetCommands()
    {
            return new ICommand[] { ComAddAxisPoly.AddAxisPoly, BuildingCommands.PointTwoD,
                CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick };
        }
    //Вспомогательный метод управляющий доступностью команд
    internal override bool CanExecuteCommand(CommandState dc_)
    {
        // Only the start command can begin the tool, and only when its parameter is a StoryInfo.
        if (dc_.GetCommand() == ComAddAxisPoly.AddAxisPoly &&
            dc_.GetCommandParameter() is StoryInfo)
            return true;
        else return false;
    }
    //Вспомогательный метод управляющий доступностью интерфейса
    internal override void UpdateCommandState(CommandState dc_)
    {
        // Point clicks, Ok, Cancel and right click stay enabled and keep the tool open; other
        // commands' state is left unchanged.
        if (dc_.GetCommand() == BuildingCommands.PointTwoD ||
                dc_.GetCommand() == CommonCommandsDa.Ok ||
                 dc_.GetCommand() == CommonCommandsDa.Cancel ||
                dc_.GetCommand() == CommonCommandsDa.RightClick)
        {
            dc_.SetEnabled(true);
            dc_.SetKeepOpen(true);
        }
    }
    //Метод обработки команд-их срабатывания,нажатия по кнопкам
    internal override CommandResult ExecuteCommand(CommandState dc_)
    {
        //Если выбрана кнопка создания оси
        if (dc_.GetCommand() == ComAddAxisPoly.AddAxisPoly)
        {
            if (dc_.GetCommandParameter() is StoryInfo)
            {
                // Starting a session reselects the grid system and clears collected points; both
                // snapshots then refer to the same pre-edit state.
                ResetCore();
                levelSnap = GetModel().TakeSnapshot();
                curGripInLevelSnap = levelSnap;

                // A null tsCash makes the next point click capture the system and rebuild the
                // intersection list.
                tsCash = null;

                dc_.SetEnabled(true);
                return CommandResult.Successful;
            }
        }
        if (dc_.GetCommand() == BuildingCommands.PointTwoD)
        {
            if (dc_.GetCommandParameter() is ProfileSpec)
            {
                ProfileSpec q = (ProfileSpec)dc_.GetCommandParameter();
                // Clicks whose first kind is null are ignored and fall through to return Finished.
                if (q.GetFirstKind()!=null)
                {
                    // The intersection list is built on the first click and reused for later
                    // clicks, so changing the system afterwards has no effect until the command
                    // restarts.
                    if (tsCash == null)
                    {
                        //Первый клик
                        tsCash = axisHolder.System;//запоминаем
                        // With no system selected the click records nothing, and tsCash stays null
                        // so the next click tries again.
                        if (tsCash == null)
                        {
                            dc_.SetEnabled(true);
                            cashTiPiUIPanels = null;
                            return CommandResult.Successful;
                        }
                        // If the system is neither a DimensionLayout nor an ArcModel this list
                        // stays empty and no click will snap.
                        allPts = new List<(double x, double y, GridRow b11, GridRow b22)>();
                        if (tsCash is DimensionLayout)
                        {
                            DimensionLayout ov_ = tsCash as DimensionLayout;
                            // All line families are gathered here only to make the new axis name
                            // unique on commit; intersections use just FirstSeries and DetailRows.
                            ov_selectedWorkLinesArr = ov_.FirstSeries.Cast<GridRow>().Concat(ov_.DetailRows).Concat(ov_.LeaderItems).Concat(ov_.ExtraLeaderItems).ToArray();
                            selectedAxes = ov_.FirstSeries.ToArray();
                            selectedCols = ov_.DetailRows.ToArray();

                            // Each row is matched to its grid entry by contour to get curve
                            // geometry; rows without a match are skipped.
                            var alls = PrilaFens.WinMain.winMainThis.allGrides;
                            foreach (Candle ax_ in ov_.FirstSeries)
                            {
                                var win = alls.FirstOrDefault(args => args.GetContour() == ax_);
                                if (win != null)
                                {
                                    // Uses the path stored under the first key of the entry's path
                                    // collection.
                                    var line = win.GetPaths()[win.GetPaths().Keys.First()];

                                    foreach (Candle ii_ in ov_.DetailRows)
                                    {
                                        var win1 = alls.FirstOrDefault(args => args.GetContour() == ii_);
                                        if (win1 != null)
                                        {
                                            var line1 = win1.GetPaths()[win1.GetPaths().Keys.First()];
                                            // Each intersection point is stored with the pair of
                                            // rows that cross there, so one row pair can yield
                                            // several points.
                                            var pts = line.IntersectWith(line1);
                                            foreach (var pp in pts)
                                            {
                                                allPts.Add((pp.X, pp.Y, ax_, ii_));
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Same construction for arc-style systems, crossing primaryItems with
                            // secondaryItems.
                            if (tsCash is ArcModel)
                            {
                                ArcModel ov_ = tsCash as ArcModel;
                                ov_selectedWorkLinesArr = ov_.primaryItems.Cast<GridRow>().
                                    Concat(ov_.secondaryItems).Concat(ov_.topLines).Concat(ov_.bottomLines).ToArray();
                                selectedAxes = ov_.primaryItems.ToArray();
                                selectedCols = ov_.secondaryItems.ToArray();

                                var alls = PrilaFens.WinMain.winMainThis.allGrides;
                                foreach (ZCoordinateKey ax_ in ov_.primaryItems)
                                {
                                    var win = alls.FirstOrDefault(args => args.GetContour() == ax_);
                                    if (win != null)
                                    {
                                        var line = win.GetPaths()[win.GetPaths().Keys.First()];

                                        foreach (AngleKey ii_ in ov_.secondaryItems)
                                        {
                                            var win1 = alls.FirstOrDefault(args => args.GetContour() == ii_);
                                            if (win1 != null)
                                            {
                                                var line1 = win1.GetPaths()[win1.GetPaths().Keys.First()];
                                                var pts = line.IntersectWith(line1);
                                                foreach (var pp in pts)
                                                {
                                                    allPts.Add((pp.X, pp.Y, ax_, ii_));
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // Snap radius in model units; only intersections strictly closer than this to
                    // the click are candidates.
                    double snap = 100d;

                    double xxx = 0;
                    GridRow b1 = null;
                    double yyy = 0;
                    GridRow b2 = null;
                    foreach((double x, double y, GridRow b11, GridRow b22) p_ in allPts)
                    {
                        // GetWidth and GetHeight serve as the click's X and Y. Example: a click at
                        // (1050, 2030) and an intersection at (1000, 2000) give sqrt(2500 + 900) ≈
                        // 58.3, which snaps; an intersection at (1200, 2000) is about 153 away and
                        // is ignored.
                        double dd = Math.Sqrt((q.GetWidth()-p_.x)* (q.GetWidth() - p_.x)+(q.GetHeight() - p_.y)* (q.GetHeight() - p_.y));
                        if (dd<snap)
                        {
                            // Shrinking snap to the best distance so far keeps the nearest
                            // intersection; on ties the earlier one wins.
                            snap = dd;
                            xxx = p_.x;
                            b1 = p_.b11;
                            yyy= p_.y;
                            b2 = p_.b22;
                        }
                    }

                    // Both rows being set means some intersection was in range; otherwise the
                    // click adds nothing.
                    if (b1!=null&&b2 != null)
                    {
                        // The stored point takes the snapped coordinates rather than the raw
                        // click, plus the current level.
                        ptcash.Add(new ProfileSpec(xxx, yyy, q.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, 0, q.GetItems()));
                        alllines.Add((b1, b2));
                    }

                    dc_.SetEnabled(true);
                    // Forces GetItems to rebuild so the new point shows in the panel.
                    cashTiPiUIPanels = null;
                    return CommandResult.Successful;
                }
            }
        }
        if ((dc_.GetCommand() == CommonCommandsDa.RightClick)||
            (dc_.GetCommand() == CommonCommandsDa.Ok))
        {

            // At least two points are needed; with fewer, Ok and right click reach the final
            // return Finished without changing the model.
            if (ptcash.Count > 1)
            {
                try
                {
                    if (alllines.Count()>1)
                    {
                        // The axis goes into one of two collections depending on whether the path
                        // from the first to the last point runs mostly horizontally; intermediate
                        // points do not affect the choice.
                        if (tsCash is DimensionLayout seeaBeton)
                        {
                            var p00X = ptcash.First().GetWidth();
                            var p00Y = ptcash.First().GetHeight();
                            var p01X = ptcash.Last().GetWidth();
                            var p01Y = ptcash.Last().GetHeight();

                            bool doXMirror = true;
                            // doXMirror stays true for vertical or steep paths. Example: first (0,
                            // 0), last (1000, 200): atan2 gives about 0.197 rad and |cos| ≈ 0.98 >
                            // 0.707, so ExtraLeaderItems is used; first (0, 0), last (0, 1000) has
                            // equal X and uses LeaderItems.
                            if (p00X!=p01X&&Math.Abs(Math.Cos( Math.Atan2(p01Y - p00Y, p01X - p00X)))> Math.Cos(Math.PI/4)) doXMirror = false;

                            if (doXMirror)
                            {
                                // The name is made unique against every line of the system, and
                                // each recorded row pair is cast back to Candle, the type the two
                                // families were iterated as.
                                var col = new CandlePair(
            seeaBeton.LeaderItems, GetAnnotationCommand(), seeaBeton, AnnotationToolCommand.GetUniqueName(ov_selectedWorkLinesArr, "Ось", 1, false, false, string.Empty), true, AggregateMode.None,
            alllines.Select(pt => ((Candle)pt.b1, (Candle)pt.b2)).ToArray());
                            }
                            else
                            {
                                var col = new CandlePair(
            seeaBeton.ExtraLeaderItems, GetAnnotationCommand(), seeaBeton, AnnotationToolCommand.GetUniqueName(ov_selectedWorkLinesArr, "Ось", 1, false, false, string.Empty), true, AggregateMode.None,
            alllines.Select(pt => ((Candle)pt.b1, (Candle)pt.b2)).ToArray());
                            }

                        }
                        else
                        {
                            if (tsCash is ArcModel seebDb)
                            {

                                // Uses the first analysis of the building; if there is none, First
                                // throws and the catch rolls back.
                                var matUserDef = PrilaFens.WinMain.MBuilding.GetAnalyses().First();
                                seebDb.GetCalcer().ComputeOffsetX(matUserDef, false);
                                seebDb.GetCalcer().ComputeOffsetY(matUserDef, false);

                                // Rotation comes in degrees and is converted to radians; without
                                // rotation the reference direction is the X axis.
                                double alp = 0;
                                if (seebDb.GetCalcer().HasRotation())
                                {
                                    alp = new ValuePair(matUserDef.Context, seebDb.GetCalcer()).GetValue(GridSystem.DescriptionDescriptor);
                                }
                                alp = alp * Math.PI / 180;

                                var p00X = ptcash.First().GetWidth();
                                var p00Y = ptcash.First().GetHeight();
                                var p01X = ptcash.Last().GetWidth();
                                var p01Y = ptcash.Last().GetHeight();
                                double ff2 = Math.Atan2(p01Y - p00Y, p01X - p00X);

                                bool doMirror = true;
                                // Chooses topLines when the first-to-last direction lies within
                                // about 45 degrees of the system's rotation, in either sense, and
                                // bottomLines otherwise. Example: with no rotation, points (0, 0)
                                // to (1000, 0) give cos 1 and topLines, while (0, 0) to (0, 1000)
                                // give cos 0 and bottomLines.
                                if (Math.Cos(alp-ff2) > -0.707 && Math.Cos(alp - ff2) < 0.707) doMirror = false;

                                if (doMirror)
                                {

                                    var col = new DesignItemList(
                                seebDb.topLines, GetAnnotationCommand(), seebDb, AnnotationToolCommand.GetUniqueName(ov_selectedWorkLinesArr, "Ось", 1, false, false, string.Empty), true, AggregateMode.None,
                                alllines.Select(pt => ((ZCoordinateKey)pt.b1, (AngleKey)pt.b2)).ToArray());
                                }
                                else
                                {
                                    var col = new DesignItemList(
                                seebDb.bottomLines, GetAnnotationCommand(), seebDb, AnnotationToolCommand.GetUniqueName(ov_selectedWorkLinesArr, "Ось", 1, false, false, string.Empty), true, AggregateMode.None,
                                alllines.Select(pt => ((ZCoordinateKey)pt.b1, (AngleKey)pt.b2)).ToArray());
                                }

                            }
                        }

                    }
                    // After a successful build the rollback point moves forward and the points
                    // clear, so a later failure does not undo this axis.
                    curGripInLevelSnap = GetModel().TakeSnapshot();
                    cashTiPiUIPanels = null;
                    ptcash=new List<ProfileSpec>() { };
                }
                catch
                {
                    // Any exception while building undoes the partial change back to the last
                    // committed state.
                    GetModel().RestoreSnapshot(curGripInLevelSnap);
                    dc_.SetEnabled(true);
                    return CommandResult.Finished;
                }
                dc_.SetEnabled(true);
                return CommandResult.Finished;

            }

        }

        if ((dc_.GetCommand() == CommonCommandsDa.Cancel))
        {

            // Cancel discards everything since the start command, using the snapshot taken there.
            GetModel().RestoreSnapshot(levelSnap);
            dc_.SetEnabled(true);
            return CommandResult.Finished;

        }

        // Other commands and ignored clicks end here.
        return CommandResult.Finished;
    }

    /// <summary>
    /// Candidate snap points, each with the two rows crossing there; rebuilt on the first click of
    /// each session.
    /// </summary>
    private List<(double x, double y, GridRow b11, GridRow b22)> allPts = new List<(double x, double y, GridRow b11, GridRow b22)>();

    /// <summary>
    /// Every line of the chosen system; used only to make the new axis name unique.
    /// </summary>
    private GridRow[] ov_selectedWorkLinesArr;

    /// <summary>
    /// Copies of the two crossing families taken on the first click.
    /// </summary>
    private GridRow[] selectedAxes;
    private GridRow[] selectedCols;

    /// <summary>
    /// System captured on the first click; null means the intersection list must be rebuilt.
    /// </summary>
    private GridSystem tsCash;
    /// <summary>
    /// Row pair recorded with each snapped point, passed to the axis constructor on commit.
    /// </summary>
    private List<(GridRow b1, GridRow b2)> alllines=new List<(GridRow b1, GridRow b2)>();
}
