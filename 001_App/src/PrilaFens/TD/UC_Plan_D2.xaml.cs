/*
 * Hosts the 2D plan view of one story: a WPF user control around the model1 view that redraws the
 * story when its data context, model or command list changes, and turns mouse input into point
 * commands. A left click either builds helper lines and circles (when WinMain.HelpLinesMode is
 * active) or sends the snapped coordinate as PointTwoD and MouseLeftButtonDown commands, and a
 * release sends MouseLeftButtonUp. ApplyCommandsChanged seeds the lineTemp and FloorTemp previews
 * from the current command. On every regen, ActionRegenTempPreviewEntities pulls their free ends
 * to the cursor and draws them with the stored helper geometry. The mouse-move handler shows a
 * tooltip with segment measurements, displacements or member health. Selection flows through
 * Model1_DaSelectionChanged into the shared WinMain selection and is pushed back into model1
 * through SelectedObjectsAndInvalidate after each Draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using App.Views;
using devDept.Eyeshot;
using devDept.Geometry;
using Dialogs;
using Eyeshot = devDept.Eyeshot;
using Geometry = devDept.Geometry;
using Graphics = devDept.Graphics;
using Line = devDept.Eyeshot.Entities.Line;
using Point = System.Windows.Point;
using ToolTip = System.Windows.Controls.ToolTip;
// The dialog a frame's right-click opens (see Model1_DaRightClick).
using MainWindow = App.Controls.MainWindow;

namespace PrilaFens.TD
{
    /// <summary>
    ///     Interaction logic for UC_Plan_D2.xaml
    /// </summary>
    public partial class UC_DaModel_Plan_D2
    {
        /// <summary>
        /// Value of GetCurrentDataOfDrawed taken after Draw or an incremental redraw;
        /// RedrawForModelChange passes it to GetNearestsObjectsXYArea so only objects near the last
        /// drawn state are redrawn. It is -1 until the first successful draw.
        /// </summary>
        private int currOfDrawed = -1;
        private int currOfDrawedAll = -1;


        /// <summary>
        /// While true, ReDraw defers its draw through the dispatcher; it is cleared inside that
        /// deferred callback, not when the callback is queued.
        /// </summary>
        internal bool isFirst = true;
        /// <summary>
        /// Set by Model1_Loaded only after the first Draw and selection push succeed;
        /// OnCommandsChanged ignores command changes until then.
        /// </summary>
        internal bool isInited;

        /// <summary>
        /// Plan point of the last point of the current command, at z 200; ApplyCommandsChanged
        /// resets it on every command change.
        /// </summary>
        internal Point3D circleTemp;

        /// <summary>
        /// Rubber-band preview for a single-point profile command: P0 stays at the command's point,
        /// and ActionRegenTempPreviewEntities moves P1 to the snapped cursor at z 200. Null when no
        /// such command runs.
        /// </summary>
        internal Segment3D lineTemp;

        /// <summary>
        /// Polyline preview for a multi-point command: a vertical stub at the first point, one
        /// segment per consecutive point pair, and a stub at the last point. The last segment's P1
        /// follows the cursor, and the first one's too when closed is true.
        /// </summary>
        private List<Segment3D> FloorTemp;
        private bool closed;
        private bool isRamp;

        /// <summary>
        /// First point of a helper line or circle being placed; null when none is in progress.
        /// ResetHideLinesMode clears it.
        /// </summary>
        internal Point3D helpLinesP0;

        private bool isAdded;

        /// <summary>
        /// Loaded once in the constructor; ActionRegenTempPreviewEntities picks one on each regen
        /// from the help-lines mode or the drawing mode.
        /// </summary>
        private Cursor cursor_None, cursor_Draw, cursor_DrawDash, cursor_Select, cursor_Offset, cursor_SelectMagic, cursor_Command;

        /// <summary>
        /// Set on right button down while drawing or placing helpers, so the next
        /// ContextMenuOpening suppresses the menu once; cleared there and on mouse leave.
        /// </summary>
        private bool isInRightClick;

        /// <summary>
        /// The getter of SelectedObjectsAndInvalidate returns this field, while its setter forwards
        /// to model1.
        /// </summary>
        internal IEnumerable<IPlanElement> selectedObjects;

        /// <summary>
        /// Single tooltip reused for measurements, displacements and health text; it is placed
        /// relative to this control at the mouse position plus 10 pixels.
        /// </summary>
        private ToolTip _toolTip;

        /// <summary>
        /// Re-entrancy guard for UC_DaModel_Plan_D2_MouseMove; every exit path after it is set
        /// resets it, otherwise all later moves would be ignored.
        /// </summary>
        internal bool isInMove;

        /// <summary>
        /// Stopwatch time of the last mouse move that was processed; it throttles the handler to
        /// one pass per 20 ms.
        /// </summary>
        private long lastTime;

        private Stopwatch Stopwatch = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Builds the context menu, loads the custom cursors and wires model1's mouse events, regen
        /// callback, selection callbacks and right-click hook. Cursor starts as Cursors.None until
        /// the first regen assigns a custom cursor.
        /// </summary>
        public UC_DaModel_Plan_D2()
        {
            InitializeComponent();
            SelectionContextMenu contextMenu1 = new SelectionContextMenu();
            this.ContextMenu = contextMenu1;

            this.ContextMenuOpening += UC_DaModel_Plan_D2_ContextMenuOpening;

            // Each cursor is read from an application resource stream by relative pack URI.
            cursor_Draw = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_Draw2.cur", UriKind.Relative)).Stream);


            cursor_DrawDash = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_DrawDash.cur", UriKind.Relative)).Stream);

            cursor_Offset = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Draw_Dash.cur", UriKind.Relative)).Stream);

            cursor_Select = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_Select.cur", UriKind.Relative)).Stream);

            cursor_SelectMagic = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_SelectMagic.cur", UriKind.Relative)).Stream);

            cursor_Command = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_Command.cur", UriKind.Relative)).Stream);

            cursor_None = new Cursor(Application.GetResourceStream(new Uri("/LANRILIX.AlphaUI;component/Src/icons/Cursors/Cursor_None.cur", UriKind.Relative)).Stream);

            Cursor = Cursors.None;

            model1.IsPlanView = true;
            model1.InitializeScene += Model1_InitializeScene;
            model1.Loaded += Model1_Loaded;
            DataContextChanged += UC_DaModel_Plan_D2_DataContextChanged;

            model1.MouseLeftButtonDown += Model1_MouseLeftButtonDown;
            model1.MouseLeftButtonUp += Model1_MouseLeftButtonUp;
            model1.MouseRightButtonDown += Model1_MouseRightButtonDown;
            // model1 calls this on each regen to draw the preview geometry, and calls
            // ActActionSelection with the two corners of a window drag.
            model1.ActionRegen = ActionRegenTempPreviewEntities;
            model1.DaSelectionChanged += Model1_DaSelectionChanged;
            // Snap index for dynamic lines; Draw replaces it on every redraw and then saves its
            // state, so helper lines can be rolled back and re-added.
            model1.DynamicLines = new SnapIndex(true);
            model1.ActActionSelection = ActionSelection;

            // A right-click on an entity is routed to Model1_DaRightClick with that entity.
            model1.AddDaRightClick(Model1_DaRightClick);

            MouseMove += UC_DaModel_Plan_D2_MouseMove;
            _toolTip = new ToolTip();
            _toolTip.BorderThickness = new Thickness(0);
            _toolTip.Background = System.Windows.Media.Brushes.LightYellow;
            this.MouseLeave += UC_DaModel_Plan_D2_MouseLeave;
        }

        /// <summary>
        /// Write-only in effect toward the view: assigning pushes the objects into model1 through
        /// ObjSelectionOverride, and reading returns selectedObjects. ReDraw assigns an empty array
        /// to clear the view's selection before drawing.
        /// </summary>
        internal IEnumerable<object> SelectedObjectsAndInvalidate
        {
            get => this.selectedObjects;
            set => model1.ObjSelectionOverride(value);
        }

        // The 3D view's right-click handler (UC_DaModel_TD) spelled out: the pier label (arde,
        // its story and pier), the lateral cases (Columns, IsAvailable), the pier results
        // (PierResults), the pier dialog and the frame's story (GetSourceInfo) are what this view called
        // Story (name, mat), beamHeights (cond), lineSlabs, W_MaterialPointStory and Story.
        private void Model1_DaRightClick(object obj)
        {
            // A designed pier shows its design report.
            if (obj is ArcEntity designed && designed.Report != null)
            {
                // The design report takes priority over the pier dialog, even when the entity also
                // carries arde.
                CombinationResultsWindow.ShowReport(designed.Report);
                return;
            }
            if (obj is ArcEntity floor && floor.arde != null)
            {
                // Keys of all available Columns entries, deduplicated; the pier dialog receives
                // them as its list of choices.
                string[] oldH = WinMain.winMainThis.etabsData.Columns.Where(b => b.Value.IsAvailable()).Select(b => b.Key).Distinct().ToArray();


                // Distinct Item5 values of the PierResults rows whose story matches and whose pier
                // name matches case-insensitively; null when there are no pier results at all, not
                // an empty array.
                string[] oldlw = WinMain.winMainThis.etabsData.PierResults == null ? null : WinMain.winMainThis.etabsData.PierResults.Where(
                    h => h.Item1 == floor.arde.story && h.Item2.ToLower() == floor.arde.pier.ToLower())
                    .Select(h => h.Item5.ToString())
                    .Distinct()
                    .ToArray();

                Window newW = new DQ_Increase_PopUpWindow(floor.arde, oldH, oldlw);
                // Owning the window to the topmost open dialog keeps the modal window above any
                // dialog already shown.
                newW.Owner = WinMain.winMainThis.GetToppestDialog();
                newW.ShowDialog();
                return;
            }

            // Entities matching none of the three patterns open nothing.
            if (obj is NodeMerger wall && wall.GetSourceInfo() != null)
            {
                Window newW2 = new MainWindow(wall.GetSourceInfo());
                newW2.Owner = WinMain.winMainThis.GetToppestDialog();
                newW2.ShowDialog();
            }
        }

        private void UC_DaModel_Plan_D2_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // A right-click made while drawing or placing helpers suppresses the menu once and
            // resets the flag.
            if (isInRightClick)
            {
                isInRightClick = false;
                e.Handled = true;
            }
            // Independently of the flag, the selection menu only opens in Select mode.
            if (WinMain.IsInDrawingMode != DrawMode.Select)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Leaving the control drops a pending right-click flag so a later right-click elsewhere
        /// does not suppress the menu, and hides the tooltip.
        /// </summary>
        private void UC_DaModel_Plan_D2_MouseLeave(object sender, MouseEventArgs e)
        {
            isInRightClick = false;
            _toolTip.IsOpen = false;
        }

        /// <summary>
        /// Internal so it can also be called with a null e; then the tooltip is opened in place
        /// without repositioning.
        /// </summary>
        internal void UC_DaModel_Plan_D2_MouseMove(object sender, MouseEventArgs e)
        {


            if(isInMove) return;
            // Moves within 20 ms of the last processed one are dropped; for example a move at 105
            // ms after one processed at 90 ms is skipped, and one at 110 ms is handled.
            if (Stopwatch.ElapsedMilliseconds - this.lastTime < 20) return;

            this.lastTime = Stopwatch.ElapsedMilliseconds;

            isInMove = true;

            // Opens the tooltip and, when mouse args exist, moves it 10 pixels right of and below
            // the cursor, relative to this control.
            void ShowToolTip()
            {
                if (e is null)
                {
                    if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                }
                else
                {
                    Point tooltipPosition = e.GetPosition(this);
                    if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                    _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                    _toolTip.HorizontalOffset = tooltipPosition.X + 10;
                    _toolTip.VerticalOffset = tooltipPosition.Y + 10;
                    _toolTip.PlacementTarget = this; // Set the target to this control
                }
            }

            // All tooltip content depends on ShowTextDialog; when it is off the tooltip is just
            // closed.
            if(WinMain.ShowTextDialog)
            {
                if ((WinMain.IsInDrawingMode != DrawMode.Select))
                {
                    // A single-point preview wins over the last FloorTemp segment when both exist.
                    Segment3D lastCrv = null;
                    if (lineTemp != null) lastCrv = lineTemp;
                    else if(this.FloorTemp != null && FloorTemp.Count > 0) lastCrv = FloorTemp.Last();

                    if (lastCrv is not null)
                    {
                        // Length is the 3D segment length and ΔX/ΔY are planar, all divided by 100
                        // and rounded to 4 decimals. Angle is degrees from +X. For P0 (0,0,200)
                        // and P1 (300,400,200): L 5, Angle 53.1301, ΔX 3, ΔY 4. Before the first
                        // regen, P1 is still at z 1000, so L includes the vertical 800.
                        _toolTip.Content =
                            "L: " + Math.Round(lastCrv.Length / 100, 4) +
                            "\nAngle: " + Math.Round(Math.Atan2(lastCrv.P1.Y - lastCrv.P0.Y, lastCrv.P1.X - lastCrv.P0.X) * 180 / Math.PI, 4) +
                            ",\nΔX: " + Math.Round((lastCrv.P1.X - lastCrv.P0.X) / 100, 4) +
                            ",\nΔY: " + Math.Round((lastCrv.P1.Y - lastCrv.P0.Y) / 100, 4) + ",\nǁ";

                        ShowToolTip();
                    }
                    else _toolTip.IsOpen = false;
                }
                else
                {
                    // True when a snapped point under the cursor has a DaTowerShellNode among its
                    // first parents and 2D deformation display is switched on.
                    bool isDeformed = model1.GetSnapper().GetEntitiesFromScreenPoint().
                        Where(x => x.Item1 == SnapKind.EyeshotPoint).
                        SelectMany(x => model1.GetSnapper().GetFirstPrParents(x)).
                        Where(b => b is DaTowerShellNode).Cast<DaTowerShellNode>().FirstOrDefault() is not null && WinMain.Show_Deformation_2D;

                    // With no Deformation shown, only the displacement tooltip can appear;
                    // otherwise the health tooltip branch below is used.
                    if (isDeformed || model1.Deformation == null)
                    {
                        if(isDeformed)
                        {
                            // Coordinates are rounded to 2 decimals. Z adds the base elevation set
                            // by Draw to the snapped point's Z.
                            double cursorX = Math.Round(this.model1.GetLastPoint().X, 2);
                            double cursorY = Math.Round(this.model1.GetLastPoint().Y, 2);
                            double cursorZ = Math.Round(model1.GetBaseElevation() + this.model1.GetLastPoint().Z, 2);

                            string r = "X: " + cursorX.ToString() + ", " + cursorY.ToString() + ", " + cursorZ.ToString() + "\n";

                            // Only Assignment items in the result contribute names; a null result
                            // leaves just the coordinate line.
                            object[] genResult = WinMain.MBuilding.GetDisplacementByLpr(WinMain.MBuilding.GetSource(), new CalcerKey[] { AnnotationToolCommand.ClearedLiteral });

                            if (genResult is not null)
                                foreach (string geOut in genResult.OfType<Assignment>().Select(b => b.GetName()).ToArray())
                                {
                                    // The key concatenates the name, the text False and the three
                                    // rounded coordinates with no separators. Name A at (1.5, 2,
                                    // 3.25) gives AFalse1.523.25. Names without a stored entry add
                                    // no line.
                                    var startName = geOut + false + cursorX.ToString() + cursorY.ToString() + cursorZ.ToString();
                                    if (WinMain.MBuilding.Displacements.TryGetValue(startName, out (double X, double Y, double Z) fff))
                                        r += "\n" + geOut + ":" + Math.Round(fff.X, 6).ToString() + ", " + Math.Round(fff.Y, 6).ToString() + ", " + Math.Round(fff.Z, 6).ToString();
                                }

                            _toolTip.Content = r;

                            if (e is not null)
                            {
                                Point tooltipPosition = e.GetPosition(this);
                                if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                                _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                                _toolTip.HorizontalOffset = tooltipPosition.X + 10;
                                _toolTip.VerticalOffset = tooltipPosition.Y + 10;
                                _toolTip.PlacementTarget = this; // Set the target to this control
                            }
                            else
                            {
                                if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                            }
                            // The guard must be reset before the early return, or every later move
                            // would be rejected at the isInMove check.
                            isInMove = false;
                            return;
                        }
                        _toolTip.IsOpen = false;
                        isInMove = false;
                        return;
                    }
                    else
                    {
                        // Hit entities of the second list whose first argument is the current
                        // Deformation object, reduced to their distinct Options. ToArray
                        // materializes them once for both the Any test and the grouping.
                        IEnumerable<BuildContext2> countHealthy = model1.HitEntities[1].
                            Where(x => x.Options is not null && x.GetArguments().FirstOrDefault() is object parent && parent == model1.Deformation).
                            Select(x => x.Options).
                            Distinct().ToArray();


                        // One tooltip line per GetIssue group, listing the group's distinct health
                        // texts ordered by GetPoints descending; duplicate lines are dropped.
                        // Points 5 → 80%, 3 → 60% and 1 → 80% in one group give "80%, 60%".
                        if (countHealthy.Any(y => y.GetMemberHealthPercent() != string.Empty))
                        {
                            _toolTip.Content = string.Join("\n",
                                countHealthy.GroupBy(b => b.GetIssue()).Select(b => string.Join(", ",
                                    b.OrderByDescending(c => c.GetPoints()).Select(c => c.GetMemberHealthPercent()).Distinct())).Distinct());
                            if (e is not null)
                            {
                                Point tooltipPosition = e.GetPosition(this);
                                if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                                _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                                _toolTip.HorizontalOffset = tooltipPosition.X + 10;
                                _toolTip.VerticalOffset = tooltipPosition.Y + 10;
                                _toolTip.PlacementTarget = this; // Set the target to this control
                            }
                            else
                            {
                                if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                            }
                        }
                        else
                        {
                            // Hit entities with only empty health texts close the tooltip.
                            _toolTip.IsOpen = false;
                        }
                    }
                }
            }
            else
            {
                _toolTip.IsOpen = false;
            }
            isInMove = false;
        }

        private void Model1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records whether this right-click happens while drawing or placing helpers, for
            // ContextMenuOpening to consume.
            if (WinMain.IsInDrawingMode != DrawMode.Select || WinMain.HelpLinesMode != HelpLinesKind.None)
                isInRightClick = true;
            else
                isInRightClick = false;

            if (DataContext is StoryInfo && WinMain.HelpLinesMode == HelpLinesKind.None)
            {
                // The shared RightClick command runs only for a story context outside help-lines
                // mode.
                DaDB.UI.Commands.CommonCommandsDa.RightClick.Execute(null, this);
            }

            // A right-click always cancels a helper line or circle in progress and restores the
            // points saved by the first helper click.
            ResetHideLinesMode();
            if (WinMain.HelpLinesMode != HelpLinesKind.None)
                ResetObjectSnaps(true);
        }

        private void UC_DaModel_Plan_D2_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Redraws with setNewDraw false whenever another story or object becomes the data
            // context.
            this.ReDraw(false);
        }

        internal void ReDraw(bool setNewDraw = true)
        {
            // Clears the view selection first, so the redraw never shows objects selected for the
            // previous context.
            SelectedObjectsAndInvalidate = new object[] { };

            if (isFirst)
            {
                // The first draw is queued at Render priority instead of run inline. Because
                // isFirst is only cleared inside the callback, ReDraw calls made before it runs
                // each queue another deferred draw.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    isFirst = false;
                    Draw(setNewDraw);
                    SelectedObjectsAndInvalidate = WinMain.SelectedObjects;

                    if (WinMain.mustZoomFitPlane)
                    {
                        try
                        {
                            // The flag is cleared before zooming, so a zoom failure, swallowed
                            // here, is not retried on the next redraw.
                            WinMain.mustZoomFitPlane = false;
                            model1.ZoomFit();
                            this.model1.ZoomFit();
                        }
                        catch
                        {

                        }
                    }
                }), DispatcherPriority.Render);
            }
            else
            {
                Draw(setNewDraw);
                SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                if (WinMain.mustZoomFitPlane)
                {
                    // Later redraws draw inline; the one-shot zoom flag is honoured the same way.
                    WinMain.mustZoomFitPlane = false;
                    model1.ZoomFit();
                    this.model1.ZoomFit();
                }
            }
        }

        internal void Model1_DaSelectionChanged(SelectionSender selectType, IEnumerable<object> selecteds)
        {
            // Lock variants pass hasLines to SimilarStorySelect, so the line-lock behaviour is
            // kept across the replace, add and remove cases.
            var hasLines = (selectType is SelectionSender.AddByLinesLock or SelectionSender.RemoveByLinesLock or SelectionSender.ByLinesLock);
            if (WinMain.IsInDrawingMode == DrawMode.Select)
            {
                // In Select mode, a plain or line-locked pick with a known pick point is turned
                // into one SelectAdd command per distinct object; WinMain.SelectedObjects is not
                // assigned on this path.
                if ((selectType == SelectionSender.Normal || selectType == SelectionSender.ByLinesLock) && model1.PickPoint is not null)
                {
                    foreach (var o in WinMain.SimilarStorySelect(selecteds, hasLines).Distinct())
                    {
                        BuildingDB.Commands.Scenarios.BuildingCommands.SelectAdd.Execute(new SelectionSource(o, model1.PickPoint), this);
                    }
                    return;
                }
            }

            // Otherwise plain picks replace the shared selection. Add variants union it with
            // model1's current selection, and Remove variants subtract from it. Any other sender
            // type changes nothing.
            if (selectType is SelectionSender.Normal or SelectionSender.ByLinesLock)
                WinMain.SelectedObjects = WinMain.SimilarStorySelect(selecteds, hasLines);
            else if (selectType is SelectionSender.Add or SelectionSender.AddByLinesLock)
                WinMain.SelectedObjects_AddRemove(
                    model1.GetSelectedObjects().Union(WinMain.SimilarStorySelect(selecteds, hasLines)));
            else if (selectType is SelectionSender.Remove or SelectionSender.RemoveByLinesLock)
                WinMain.SelectedObjects_AddRemove(
                    (model1.GetSelectedObjects().Except(WinMain.SimilarStorySelect(selecteds, hasLines))));
        }


        /// <summary>
        ///     Regenerates the entities that are visible while moving the mouse (like a temporary line while drawing).
        /// </summary>
        private void ActionRegenTempPreviewEntities(AnalysisContext daModel, bool isMouseIn, bool isInToolbar)
        {
            var model = daModel;
            Point3D p;
            if (!isMouseIn)
                p = new Point3D(0, 0, 0);
            else
                p = model1.GetMouseWorldPoint();
            List<Point3D> entitiesTemp = new List<Point3D>();

            // Over the toolbar only the hand cursor is set and no preview is drawn.
            if (isInToolbar)
            {
                Cursor = Cursors.Hand;
                return;
            }

            // Help-lines mode decides the cursor before the drawing mode does. Helper window
            // selection uses the magic-select cursor.
            if (WinMain.HelpLinesMode != HelpLinesKind.None)
            {
                switch (WinMain.HelpLinesMode)
                {
                    case HelpLinesKind.Line:
                        Cursor = cursor_Draw;
                        break;
                    case HelpLinesKind.Arc:
                        Cursor = cursor_Draw;
                        break;
                    case HelpLinesKind.Window:
                        Cursor = cursor_SelectMagic;
                        break;
                }
            }
            else
            {
                switch (WinMain.IsInDrawingMode)
                {
                    case DrawMode.Draw:
                        // Drawing on the building source's default root level shows the solid draw
                        // cursor; any other selected level shows the dashed one.
                        if (WinMain.winMainThis.listBox_Levels.SelectedItem == WinMain.MBuilding.GetSource().GetDefaultRoot())
                            Cursor = cursor_Draw;
                        else Cursor = cursor_DrawDash;
                        break;
                    case DrawMode.Offset:
                        Cursor = cursor_Offset;
                        break;
                    case DrawMode.Select:
                        Cursor = cursor_Select;
                        break;
                    case DrawMode.RunningCommand:
                        Cursor = cursor_Command;
                        break;
                    case DrawMode.SelectMagic:
                        Cursor = cursor_SelectMagic;
                        break;
                    case DrawMode.NoCommand:
                        Cursor = cursor_None;
                        break;
                    default:
                        Cursor = cursor_None;
                        break;
                }
            }

            // The single-point preview follows the cursor only while the mouse is inside the view,
            // and always at z 200.
            if (isMouseIn && lineTemp != null)
            {
                lineTemp.P1 = new Point3D(GetCoordX(),
                    GetCoordY(), 200);
                entitiesTemp.Add(lineTemp.P0);
                entitiesTemp.Add(lineTemp.P1);
            }

            // FloorTemp follows the cursor even when the mouse is outside. When closed, the first
            // stub's top is also pulled to the cursor, so the preview shows both the line from the
            // last point and the closing line from the first point.
            if (FloorTemp != null && FloorTemp.Count > 0)
            {
                if (closed)
                    FloorTemp.First().P1 = new Point3D(GetCoordX(),
                    GetCoordY(), 200);
                FloorTemp.Last().P1 = new Point3D(GetCoordX(),
                    GetCoordY(), 200);

                // In ramp mode only segment 0 and the odd-indexed segments are drawn: aa admits
                // the first one and bb toggles on every pass. Five segments draw 0, 1 and 3.
                bool bb = false;
                bool aa = true;
                foreach (Segment3D f in FloorTemp)
                {
                    if (isRamp)
                    {
                        if (bb || aa)
                        {
                            entitiesTemp.Add(f.P0);
                            entitiesTemp.Add(f.P1);
                            // Each drawn ramp segment gets a chevron: a and b sit at 40% and 60%
                            // along it, and c is the midpoint pushed sideways by 0.6 of their
                            // distance. For a 1000-long segment, a and b are 200 apart and c is
                            // 120 off the midpoint.
                            Point3D a = f.PointAt(0.4);
                            Point3D b = f.PointAt(0.6);

                            double h = b.DistanceTo(a);

                            Point2D c = new Segment2D(f.P0.X, f.P0.Y, f.P1.X, f.P1.Y)
                                .Offset(-0.6 * h).PointAt(0.5);
                            // Points are added in pairs because DrawLines draws one segment per
                            // consecutive pair; the list must stay even.
                            entitiesTemp.Add(a);
                            entitiesTemp.Add(new Point3D(c.X, c.Y));

                            entitiesTemp.Add(b);
                            entitiesTemp.Add(new Point3D(c.X, c.Y));
                        }
                        bb = !bb;
                        aa = false;
                    }
                    else
                    {
                        entitiesTemp.Add(f.P0);
                        entitiesTemp.Add(f.P1);
                    }
                }
            }



            // Dashed drawing for the helper line or circle being placed and for the stored helper
            // geometry.
            model.renderContext.SetLineStipple(2, (ushort)0x0F0F, model.Viewports[0].Camera);
            model.renderContext.EnableLineStipple(true);

            // Only Line and Arc draw a live helper: a line from the first point to the cursor, or
            // a circle through the cursor. Window mode draws nothing here.
            if (helpLinesP0 is not null)
            {
                Point3D p1 = new Point3D(GetCoordX(),
                    GetCoordY(), 0.0);

                switch (WinMain.HelpLinesMode)
                {
                    case HelpLinesKind.Line:
                        model.renderContext.DrawLine(model.WorldToScreen(helpLinesP0), model.WorldToScreen(p1));
                        break;
                    case HelpLinesKind.Arc:
                        DrawCircle(model, helpLinesP0.X, helpLinesP0.Y, helpLinesP0.DistanceTo(p1));
                        break;
                }
            }

            model.renderContext.EnableLineStipple(true);
            model.renderContext.SetState(
                        Graphics.blendStateType.SrcInvDstInv
                           | Graphics.blendStateType.DstDepthOn
                           | Graphics.blendStateType.LineSmooth
                           | Graphics.blendStateType.Triangle);
            model.renderContext.SetLineSize(1.4f, true, false);
            model.renderContext.SetColorWireframe(Color.FromArgb(200, 255, 0, 220), true);


            // Stored helper lines and circles are drawn at z 0 on every regen, with the blend
            // state, width and colour set just above.
            foreach (var hh in WinMain.Building.Lines)
            {
                model.renderContext.DrawLine(model.WorldToScreen(hh.Item1, hh.Item2, 0), model.WorldToScreen(hh.Item3, hh.Item4, 0));
            }
            foreach (var hh in WinMain.Building.Circles)
            {
                DrawCircle(model, hh.Item1, hh.Item2, hh.Item3);
            }

            // Stipple is turned off so the command previews draw as solid lines.
            model.renderContext.EnableLineStipple(false);
            model.renderContext.DrawLines(entitiesTemp.Select(b => model.WorldToScreen(b)).ToArray());
        }

        /// <summary>
        /// Draws a circle as a closed loop through the 32 screen points from BuildCircle.
        /// </summary>
        private void DrawCircle(AnalysisContext daModel, double x1, double y1, double r)
        {
            List<Point3D> entities = BuildCircle(daModel, x1, y1, r);
            daModel.renderContext.DrawLineLoop(entities.ToArray());
        }

        /// <summary>
        /// Converts 32 world points on the circle at z 0 to screen space, one every 11.25°. Centre
        /// (0,0) with r 100 gives world (100,0) for i 0 and (0,100) for i 8. ActionSelection reuses
        /// the points for crossing tests.
        /// </summary>
        private List<Point3D> BuildCircle(AnalysisContext daModel, double x1, double y1, double r)
        {
            List<Point3D> entities = new List<Point3D>();
            int n = 32;
            for (int i = 0; i < n; i++)
            {
                entities.Add(daModel.WorldToScreen(new Point3D(x1 + r * Math.Cos((i * 2 * Math.PI) / n),
                    y1 + r * Math.Sin(i * 2 * Math.PI / n), 0)));
            }
            return entities;
        }

        private void Model1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HandleLeftClickAction();
        }

        /// <summary>
        /// Internal so the click can also be replayed from outside the mouse event. It does nothing
        /// while model1 runs an action mode or when the click is over the toolbar.
        /// </summary>
        internal void HandleLeftClickAction()
        {
            if (model1.ActionMode != actionType.None) return;

            // ignores clicks over the toolbar
            ToolBar toolbarTest = model1.GetToolBar();
            if (toolbarTest != null && toolbarTest.Contains(model1.GetCursorPosition()))
                return;

            if (DataContext is StoryInfo daModel)
            {
                if (WinMain.HelpLinesMode is not HelpLinesKind.None)
                {
                    // Helper points use the same locked, polar or rounded coordinates as drawing
                    // clicks.
                    Point3D p = new Point3D(GetCoordX(),
                    GetCoordY(), 0.0);

                    if (helpLinesP0 == null)
                    {
                        // On the first helper click, the current drawing point is saved in
                        // pointPrevTemp and replaced by the click, so snapping and polar input
                        // measure from the helper start. ResetHideLinesMode restores it.
                        helpLinesP0 = p;

                        WinMain.winMainThis.pointPrevTemp = WinMain.winMainThis.pointPrev;
                        WinMain.winMainThis.pointPrev = new ProfileSpec(p.X, p.Y, null, null, 0, null);
                    }
                    else
                    {
                        switch (WinMain.HelpLinesMode)
                        {
                            case HelpLinesKind.Line:
                                Line line = new Line(helpLinesP0.X, helpLinesP0.Y,
                                    0, p.X, p.Y, 0);
                                // A finished helper line is stored and added as a temporary snap
                                // line. The click then becomes the next start, so further clicks
                                // chain helper lines until the mode is reset.
                                WinMain.Building.Lines.Add((helpLinesP0.X, helpLinesP0.Y, p.X, p.Y));
                                model1.DynamicLines.AddLine(line, null, false, DrawMode2.Temporary);
                                break;
                            case HelpLinesKind.Arc:
                                // The radius is the distance to the second click: centre (0,0) and
                                // click (300,400) give rr 500. A circle ends help-lines mode at
                                // once and skips the point shift below.
                                double dx = p.X - helpLinesP0.X;
                                double dy = p.Y - helpLinesP0.Y;
                                double rr = Math.Sqrt(dx * dx + dy * dy);

                                WinMain.Building.Circles.Add((helpLinesP0.X, helpLinesP0.Y, rr));
                                ResetHideLinesMode();
                                return;
                        }

                        helpLinesP0 = p;
                        WinMain.winMainThis.pointPrev = new ProfileSpec(p.X, p.Y, null, null, 0, null);
                    }
                    // Shifts model1's current point into pointPrev; ResetHideLinesMode undoes this
                    // by moving pointPrev back.
                    model1.pointPrev = model1.pointCurrent;

                    model1.pointCurrent = new Point3D(p.X, p.Y, 0);
                    return;
                }


                double coordx = GetCoordX();
                double coordy = GetCoordY();

                // A temporary snap line from the previous command point to this click lets later
                // clicks snap to the segment being drawn.
                if (WinMain.winMainThis.pointPrev.HasValue)
                {
                    model1.DynamicLines.AddLine(new Line(WinMain.winMainThis.pointPrev.Value.GetWidth(),
                        WinMain.winMainThis.pointPrev.Value.GetHeight(), 0, coordx, coordy, 0), null, false, DrawMode2.Temporary);
                }

                // PointTwoD is sent before MouseLeftButtonDown, each with its own ProfileSpec
                // built from the same coordinates, story and selected stories.
                BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD.Execute(
                    new ProfileSpec(coordx, coordy, daModel, null, 0, WinMain.SelectedStories),
                    this);

                BuildingDB.Commands.Scenarios.BuildingCommands.MouseLeftButtonDown.Execute(
                    new ProfileSpec(coordx, coordy, daModel, null, 0, WinMain.SelectedStories),
                    this);
            }
        }

        private void ActionSelection(AnalysisContext daModel, System.Drawing.Point p1, System.Drawing.Point p2)
        {
            // Window drags delete helper geometry only in the Window help-lines mode; other drags
            // are ignored here.
            if (WinMain.HelpLinesMode != HelpLinesKind.Window) return;


            double xMin = Math.Min(p1.X, p2.X);
            double xMax = Math.Max(p1.X, p2.X);
            // Rectangle Y values are flipped by model1's height, so they can be compared with the
            // WorldToScreen results below.
            double yMin = Math.Min(model1.Size.Height - p1.Y, model1.Size.Height - p2.Y);
            double yMax = Math.Max(model1.Size.Height - p1.Y, model1.Size.Height - p2.Y);

            List<(double, double, double, double)> selectedLines = new();

            foreach (var hh in WinMain.Building.Lines)
            {

                var p0 = model1.WorldToScreen(hh.Item1, hh.Item2, 0);
                var p1z = model1.WorldToScreen(hh.Item3, hh.Item4, 0);


                // Lines with both ends inside the rectangle are deleted by not being kept.
                bool isAllInside = this.Inside(xMin, xMax, yMin, yMax, p0.X, p0.Y) && this.Inside(xMin, xMax, yMin, yMax, p1z.X, p1z.Y);
                if (!isAllInside)
                {

                    // A right-to-left drag also deletes lines that cross any rectangle edge, and a
                    // left-to-right drag keeps them. Lines entirely outside are kept in both
                    // cases.
                    if (p1.X > p2.X)
                    {
                        Segment2D g = new Segment2D(p0.X, p0.Y, p1z.X, p1z.Y);

                        if (new List<Segment2D> { new Segment2D(xMin, yMin, xMax, yMin),
                            new Segment2D(xMax, yMin, xMax, yMax),
                            new Segment2D(xMax, yMax, xMin, yMax),
                            new Segment2D(xMin, yMax, xMin, yMin),
                        }.Any(b =>
                        {
                            bool res = Segment2D.IntersectionAndT(b, g, out Point2D intPoint);
                            return res;
                        })) continue;
                    }

                    selectedLines.Add(hh);
                }
            }

            // Clearing and refilling keeps the same list instance that the regen and the snap
            // rebuild iterate.
            WinMain.Building.Lines.Clear();
            WinMain.Building.Lines.AddRange(selectedLines);

            List<(double, double, double)> selectedCircles = new();
            foreach (var hh in WinMain.Building.Circles)
            {
                // A circle counts as inside when its top, bottom, right and left extreme points
                // all fall within the rectangle.
                var c0 = model1.WorldToScreen(hh.Item1, hh.Item2 + hh.Item3, 0);
                var c1 = model1.WorldToScreen(hh.Item1, hh.Item2 - hh.Item3, 0);
                var c2 = model1.WorldToScreen(hh.Item1 + hh.Item3, hh.Item2, 0);
                var c3 = model1.WorldToScreen(hh.Item1 - hh.Item3, hh.Item2, 0);

                bool isAllInside = this.Inside(xMin, xMax, yMin, yMax, c0.X, c0.Y) && this.Inside(xMin, xMax, yMin, yMax, c1.X, c1.Y) &&
                    this.Inside(xMin, xMax, yMin, yMax, c2.X, c2.Y) && this.Inside(xMin, xMax, yMin, yMax, c3.X, c3.Y);
                if (!isAllInside)
                {
                    if (p1.X > p2.X)
                    {
                        List<Segment2D> diag = new List<Segment2D>() {
                            new Segment2D(xMin, yMin, xMax, yMin),
                            new Segment2D(xMax, yMin, xMax, yMax),
                            new Segment2D(xMax, yMax, xMin, yMax),
                            new Segment2D(xMin, yMax, xMin, yMin)
                        };

                        // For right-to-left drags, the circle's 32-gon is closed by repeating its
                        // first point, and any of its sides crossing a rectangle edge deletes the
                        // circle.
                        var points = BuildCircle(model1, hh.Item1, hh.Item2, hh.Item3);
                        points.Add(points[0]);

                        var sg = new List<Segment2D>();
                        for (int i = 0; i < points.Count - 1; i++)
                        {
                            sg.Add(new Segment2D(points[i], points[i + 1]));
                        }

                        if (diag.Any(b => sg.Any(m =>
                            {
                                bool U = Segment2D.IntersectionAndT(b, m, out Point2D intPoint);
                                return U;
                            })))
                            continue;
                    }

                    selectedCircles.Add(hh);
                }
            }

            WinMain.Building.Circles.Clear();
            WinMain.Building.Circles.AddRange(selectedCircles);

            // The mode is ended, and the snap index is rolled back to its post-Draw state and
            // refilled with the surviving lines, so deleted lines no longer snap.
            ResetHideLinesMode();
            ResetObjectSnaps(true);
        }


        /// <summary>
        /// Bounds are inclusive, so a point exactly on an edge counts as inside.
        /// </summary>
        private bool Inside(double xMin, double xMax, double yMin, double yMax, double x1, double y1)
        {
            return x1 >= xMin && x1 <= xMax && y1 >= yMin && y1 <= yMax;
        }

        /// <summary>
        /// Leaves help-lines mode and discards a helper in progress. It moves model1's pointPrev
        /// back into pointCurrent and restores the drawing point saved before the first helper
        /// click, if any. IsDrawing is re-derived from the drawing mode.
        /// </summary>
        internal void ResetHideLinesMode()
        {
            WinMain.HelpLinesMode = HelpLinesKind.None;
            helpLinesP0 = null;

            model1.IsDrawing = WinMain.IsInDrawingMode != DrawMode.Select;

            model1.pointCurrent = model1.pointPrev;
            model1.pointPrev = null;
            if (WinMain.winMainThis.pointPrevTemp.HasValue)
                WinMain.winMainThis.pointPrev = WinMain.winMainThis.pointPrevTemp;
            WinMain.winMainThis.pointPrevTemp = null;
        }

        /// <summary>
        /// With restore, the snap index first returns to the state saved by Draw, so re-adding
        /// lines creates no duplicates. Only helper lines become snap lines; circles do not.
        /// </summary>
        internal void ResetObjectSnaps(bool restore)
        {
            if (restore)
                model1.DynamicLines.RestoreState();

            foreach (var hh in WinMain.Building.Lines)
            {
                model1.DynamicLines.AddLine(new Line(hh.Item1, hh.Item2, hh.Item3, hh.Item4), null, false, DrawMode2.Temporary);
            }
        }

        /// <summary>
        /// Handles the left mouse button released event of the model1.
        /// </summary>
        private void Model1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HandleLeftButtonUpAction();
        }

        /// <summary>
        /// Same guards as the press. It sends only MouseLeftButtonUp, with fresh coordinates and no
        /// helper handling.
        /// </summary>
        private void HandleLeftButtonUpAction()
        {
            if (model1.ActionMode != actionType.None) return;

            // ignores clicks over the toolbar
            ToolBar toolbarTest = model1.GetToolBar();
            if (toolbarTest != null && toolbarTest.Contains(model1.GetCursorPosition()))
                return;

            if (DataContext is StoryInfo daModel)
            {
                BuildingDB.Commands.Scenarios.BuildingCommands.MouseLeftButtonUp.Execute(
                    new ProfileSpec(GetCoordX(), GetCoordY(), daModel, null, 0, WinMain.SelectedStories),
                    this);
            }
        }

        /// <summary>
        /// IsDrawing is updated before redrawing because RedrawForModelChange chooses the building
        /// source from it.
        /// </summary>
        internal void OnModelChanged(object sender, EventArgs e)
        {
            model1.IsDrawing = WinMain.IsInDrawingMode != DrawMode.Select;
            RedrawForModelChange();

        }

        private void RedrawForModelChange()
        {
            // Outside Draw mode every model change triggers a full Draw.
            if (WinMain.IsInDrawingMode != DrawMode.Draw)
            {
                Draw(true);
                SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                return;
            }

            if (DataContext is not null)
            {

                if (DataContext is StoryInfo daModel)
                {
                    // In Draw mode only the children of scene objects near the last drawn state
                    // are collected and redrawn, instead of the whole story.
                    List<SceneObject> hh = new List<SceneObject>();

                    foreach (var o in
                          WinMain.Building.GetModelTowerArray().GetNearestsObjectsXYArea(
                              WinMain.Building.BuildItemList().Select(b => b.GetInnerItem()).ToArray(), currOfDrawed).Item1
                                        .Where(b => b is SceneObject)
                          )
                    {
                        SceneObject h = (SceneObject)o;
                        hh.AddRange(h.GetChildren());
                    }

                    FrameAnalysis level;
                    if (model1.IsDrawing)
                    {
                        // First throws InvalidOperationException when no level's spec is this
                        // story.
                        level = WinMain.MBuildingAddedElements.GetLevels().Where(b => b.GetSpec() == daModel).First();
                    }
                    else
                    {
                        level = WinMain.MBuilding.GetLevels().Where(b => b.GetSpec() == daModel).First();
                    }

                    AnalysisDrawing.Add(new ViewDisplayState(), level, false, daModel.LoadMaterial(), model1, hh, false, null, true);


                    // Remembers the drawn state so the next incremental redraw starts from it.
                    currOfDrawed = WinMain.Building.GetModelTowerArray().GetCurrentDataOfDrawed();
                }
            }

            // Unlike Draw, this calls DrawBuilding with its last argument true, and
            // FinalizeUpdate, SaveState and ResetObjectSnaps are not called.
            model1.DrawBuilding(new ViewDisplayState(), WinMain.MBuilding, 1, true);
            SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
        }

        internal void OnCommandsChanged(object sender, ItemsChangedArgs e)
        {
            // Command changes before the first successful load are ignored.
            if (isInited)
            {
                ApplyCommandsChanged();

            }
        }

        private void ApplyCommandsChanged()
        {
            // Every command change first drops all previews and the current point.
            model1.IsDrawing = false;

            if (circleTemp != null)
                circleTemp = null;

            if (lineTemp != null)
                lineTemp = null;

            if (FloorTemp != null)
                FloorTemp = null;

            model1.pointCurrent = null;
            model1.IsDrawing = WinMain.IsInDrawingMode != DrawMode.Select;


            if (DataContext is StoryInfo)
                foreach(var command in WinMain.Building.CommandSet.Reason()){
            if(command is ISelectable)
            {
                // A selectable command triggers a full redraw and stops the loop; Draw's branch
                // pushes the selection itself.
                Draw();
                SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                return;
            }
            else if (command is Dialogs.IProfileSource comm1)
            {
                if (circleTemp != null)
                    circleTemp = null;

                if (lineTemp != null)
                    lineTemp = null;

                // The preview starts as a vertical stub from z 200 to 1000 at the command's point;
                // the regen then swings P1 to the cursor.
                lineTemp = new Segment3D(
                    new Point3D(comm1.GetProfile().GetWidth(),
                    comm1.GetProfile().GetHeight(), 200),
                    new Point3D(
                    comm1.GetProfile().GetWidth(),
                comm1.GetProfile().GetHeight(), 1000));

                model1.pointCurrent = new Point3D(comm1.GetProfile().GetWidth(),
                comm1.GetProfile().GetHeight(), 0);
                isAdded = false;

                circleTemp = new Point3D(comm1.GetProfile().GetWidth(),
                comm1.GetProfile().GetHeight(), 200);
            }
            else if (command is IImagesItem comm2)
            {

                // ShowImages decides whether the first point also follows the cursor, and IsLarge
                // decides whether ramp chevrons are drawn.
                closed = comm2.ShowImages();
                isRamp = comm2.IsLarge();

                FloorTemp = new List<Segment3D>();

                // GetImages must contain at least one point; index 0 is read unconditionally.
                AddFloorTemp(comm2.GetImages()[0].GetWidth(),
                comm2.GetImages()[0].GetHeight(), 200,
                comm2.GetImages()[0].GetWidth(),
                comm2.GetImages()[0].GetHeight(), 1000);


                // Points A, B and C give four segments: stub at A, A→B, B→C and stub at C. Stub C
                // is the last one, so its top becomes the rubber band from C.
                for (int i = 1; i < comm2.GetImages().Length; i++)
                {
                    AddFloorTemp(comm2.GetImages()[i - 1].GetWidth(),
                comm2.GetImages()[i - 1].GetHeight(),
                200,
                comm2.GetImages()[i].GetWidth(),
                comm2.GetImages()[i].GetHeight(), 200);
                }

                if (comm2.GetImages().Length > 1)
                    AddFloorTemp(comm2.GetImages()[comm2.GetImages().Length - 1].GetWidth(),
                comm2.GetImages()[comm2.GetImages().Length - 1].GetHeight(),
                200,
                comm2.GetImages()[comm2.GetImages().Length - 1].GetWidth(),
                comm2.GetImages()[comm2.GetImages().Length - 1].GetHeight(), 1000);

                // The current point and circleTemp are set to the last point so the next click
                // continues from it.
                model1.pointCurrent = new Point3D(comm2.GetImages()[comm2.GetImages().Length - 1].GetWidth(),
                comm2.GetImages()[comm2.GetImages().Length - 1].GetHeight(), 0);
                isAdded = false;
                circleTemp = new Point3D(comm2.GetImages().Last().GetWidth(),
                comm2.GetImages().Last().GetHeight(), 200);

            }
        }
        

            SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
        }


        /// <summary>
        /// Appends one segment to FloorTemp, which must already be allocated.
        /// </summary>
        private void AddFloorTemp(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            Segment3D l = new Segment3D(new Point3D(x1, y1, z1),
                new Point3D(x2, y2, z2));
            FloorTemp.Add(l);
        }

        /// <summary>
        /// Sets up the view once: XY working plane, no wait cursor, gold first layer and a
        /// perspective camera. Rotation is bound to the right button, pan to the middle button and
        /// zoom to Control+middle. Every display mode gets the same thin black single-colour edges
        /// without silhouettes, so switching modes keeps line work consistent.
        /// </summary>
        protected virtual void Model1_InitializeScene(object sender, EventArgs e)
        {
            model1.SetWorkingPlane(devDept.Geometry.Plane.XY);
            model1.WaitCursorMode = waitCursorType.Off;

            // Sets the color of the first layer
            model1.Layers[0].Color = System.Drawing.Color.Gold;

            model1.CreateControl();

            // Places the grid just below the XY plane
            var grid = model1.GetGrid();
            grid.Plane = new Geometry.Plane(new Point3D(0, 0, -0.1),
                                    new Vector3D(0, 0, 1));

            // Sets the projection mode
            model1.Viewports[0].Camera.ProjectionMode = Graphics.projectionType.Perspective;

            // Turntable rotation about the world origin on the right button, the same button that
            // raises right-click commands and the context menu.
            model1.Viewports[0].Rotate = new Eyeshot.RotateSettings(new Eyeshot.MouseButton(Eyeshot.mouseButtonsZPR.Right, Eyeshot.modifierKeys.None), 1.0, false, 1.0, Eyeshot.rotationType.Turntable, Eyeshot.rotationCenterType.Point, new Point3D(0, 0, 0));

            model1.Viewports[0].Pan = new Eyeshot.PanSettings(new Eyeshot.MouseButton(Eyeshot.mouseButtonsZPR.Middle, Eyeshot.modifierKeys.None), 1, true);
            model1.Viewports[0].Zoom = new Eyeshot.ZoomSettings(new Eyeshot.MouseButton(Eyeshot.mouseButtonsZPR.Middle, Eyeshot.modifierKeys.Control), 1, true, Eyeshot.zoomStyleType.ViewportCenter, false, 1.0, System.Drawing.Color.Orange, Eyeshot.Camera.perspectiveFitType.Accurate, true, 5);


            // Sets display mode
            model1.DisplayMode = Eyeshot.displayType.Shaded;
            model1.Entities.FrontFacingOnly = true;


            model1.Rendered.ShadowMode = Graphics.shadowType.Realistic;
            model1.Rendered.EdgeThickness = 0.5f;
            model1.Rendered.ShowInternalWires = false;
            model1.Rendered.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Rendered.EdgeColor = Color.Black;
            model1.Rendered.ShowEdges = true;
            model1.Rendered.SilhouettesDrawingMode = silhouettesDrawingType.Never;
            model1.Rendered.SilhouetteThickness = 1f;

            //shadow
            model1.Shaded.ShadowMode = Graphics.shadowType.None;
            model1.Shaded.EdgeThickness = 0.5f;
            model1.Shaded.ShowInternalWires = false;
            model1.Shaded.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Shaded.EdgeColor = Color.Black;
            model1.Shaded.ShowEdges = true;
            model1.Shaded.SilhouettesDrawingMode = silhouettesDrawingType.Never;
            model1.Shaded.SilhouetteThickness = 1f;

            //flat
            model1.Flat.EdgeThickness = 0.5f;
            model1.Flat.ShowInternalWires = false;
            model1.Flat.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Flat.EdgeColor = Color.Black;
            model1.Flat.ShowEdges = true;
            model1.Flat.SilhouettesDrawingMode = silhouettesDrawingType.Never;
            model1.Flat.SilhouetteThickness = 1f;

            //HiddenLines
            model1.HiddenLines.EdgeThickness = 0.5f;
            model1.HiddenLines.ShowInternalWires = false;
            model1.HiddenLines.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.HiddenLines.EdgeColor = Color.Black;
            model1.HiddenLines.ShowEdges = true;
            model1.HiddenLines.SilhouettesDrawingMode = silhouettesDrawingType.Never;
            model1.HiddenLines.SilhouetteThickness = 1f;
            model1.HiddenLines.Lighting = false;

            //Wireframe
            model1.Wireframe.EdgeThickness = 0.5f;
            model1.Wireframe.ShowInternalWires = false;
            model1.Wireframe.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Wireframe.EdgeColor = Color.Black;
            model1.Wireframe.ShowEdges = true;
            model1.Wireframe.SilhouettesDrawingMode = silhouettesDrawingType.Never;
            model1.Wireframe.SilhouetteThickness = 1f;
        }

        /// <summary>
        /// The first Draw runs once the view is loaded. A failure is swallowed and leaves isInited
        /// false, so command changes keep being ignored until a later load succeeds.
        /// </summary>
        private void Model1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Draw();
                SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                isInited = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Redraws the data-context story in full: optional ghost geometry first, then the story at
        /// its base elevation, then optional attached blocks. It always finishes by rebuilding the
        /// view, saving the snap state and re-adding the helper lines.
        /// </summary>
        internal
        void Draw(bool setNewDraw = true)
        {

            // Nothing is drawn while sub-dialogs are open.
            if (WinMain.IsInSubDialogs) return;

            ViewDisplayState settings = new ViewDisplayState();
            // A fresh snap index drops all earlier temporary snap lines; the helper lines come
            // back through ResetObjectSnaps at the end.
            model1.DynamicLines = new SnapIndex(true);


            // Sets system coordinate indicator
            model1.Entities.Add(new Eyeshot.Entities.Point(0, 0, 0));
            model1.Entities.Add(new Eyeshot.Entities.Point(1000, 1000, 0));

            try
            {

                if (DataContext is StoryInfo daModel && WinMain.MBuilding != null)
                {
                    // The plan document title follows the drawn story's name.
                    WinMain.winMainThis.layoutDocumentPlanD2.Title = "Plan: " + daModel.NameZ;
                    var dd_plan = WinMain.MBuilding.GetLevels().Where(b => b.Spec == daModel).FirstOrDefault();
                    if (dd_plan != null)
                    {
                        // WinMain.Ghost selects background geometry: a given story, the previous
                        // or next story by text key, the story's category block for DWall, or a
                        // given block.
                        if (WinMain.Ghost is StoryInfo ghostModel)
                            AnalysisDrawing.Add(settings, dd_plan.Model.FindEntity(ghostModel), false, ghostModel.LoadMaterial(), model1, null, true, null, true);
                        else if (WinMain.Ghost is string tt && tt == "DownNearest")
                        {
                            StoryInfo @sp = daModel.GetCalcerValue(StoryInfo.Previous);
                            if (@sp != null)
                                AnalysisDrawing.Add(settings, dd_plan.Model.FindEntity(@sp), false, @sp.LoadMaterial(), model1, null, true, null, true);
                        }
                        else if (WinMain.Ghost is string rt && rt == "TopNearest")
                        {
                            StoryInfo @sp = daModel.GetCalcerValue(StoryInfo.Next);
                            if (@sp != null)
                                AnalysisDrawing.Add(settings, dd_plan.Model.FindEntity(@sp), false, @sp.LoadMaterial(), model1, null, true, null, true);
                        }
                        else if (WinMain.Ghost is string bt && bt == "DWall")
                        {
                            BlockSource block = daModel.GetCalcerValue(StoryInfo.Category);
                            if (block != null)
                                block.Insert(model1, true, false, false, false);
                        }
                        else if (WinMain.Ghost is BlockSource ghostBlock)
                            ghostBlock.Insert(model1, true, false, false, false);

                        // The base elevation comes from the story's entity; the tooltip adds it to
                        // snapped Z values.
                        model1.SetBaseElevation(WinMain.MBuilding.FindEntity(daModel).GetElevation());

                        AnalysisDrawing.Add(settings, dd_plan, false, daModel.LoadMaterial(), model1, null, false, null, true);
                        

                        // With ShowDwgArch, each block in the story command's FinalSteps whose
                        // Items list contains this story is inserted.
                        if(WinMain.ShowDwgArch)
                        {
                            foreach (BlockSource g in daModel.GetCommand().FinalSteps)
                            {
                                if (((IList)g.GetCalcerValue(BlockSource.Items)).Contains(daModel))
                                {
                                    g.Insert(model1, false, false, false, true);
                                }
                            }
                        }
                    }

                    // Both drawn-state counters are refreshed only when the story branch runs
                    // without throwing.
                    currOfDrawed = WinMain.Building.GetModelTowerArray().GetCurrentDataOfDrawed();
                    currOfDrawedAll = WinMain.Building.GetModelTowerArray().GetCurrentDataOfDrawed();
                }
            }
            catch
            {

            }

            // Runs even if the story part failed, so the building view, snap save and helper snaps
            // are always rebuilt.
            model1.DrawBuilding(new ViewDisplayState(), WinMain.MBuilding, 1, false);
            model1.FinalizeUpdate();
            // The saved state is the snap index without helper lines; ResetObjectSnaps(true) later
            // returns to it.
            model1.DynamicLines.SaveState();
            ResetObjectSnaps(false);
        }

        /// <summary>
        /// Locking X or Y, or any non-zero polar option, takes the coordinate computed in
        /// WinMain.CoordinateXY. Otherwise it takes the rounded last snapped point. GetCoordY
        /// applies the same test, so both axes always come from the same source.
        /// </summary>
        private double GetCoordX()
        {
            return WinMain.winMainThis.toggle_LockX.IsChecked.Value ||
                   WinMain.winMainThis.toggle_LockY.IsChecked.Value ||
                   WinMain.winMainThis.Comb_Polar.SelectedIndex != 0
                ? WinMain.CoordinateXY.Item1
                : AnnotationToolCommand.RoundValue(model1.GetLastPoint().X);
        }

        private double GetCoordY()
        {
            // Same rule as GetCoordX for the Y axis.
            return WinMain.winMainThis.toggle_LockX.IsChecked.Value ||
                       WinMain.winMainThis.toggle_LockY.IsChecked.Value ||
                       WinMain.winMainThis.Comb_Polar.SelectedIndex != 0
                ? WinMain.CoordinateXY.Item2
                : AnnotationToolCommand.RoundValue(model1.GetLastPoint().Y);
        }
    }
}
