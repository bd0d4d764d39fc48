/*
 * Hosts an Eyeshot model view (model1) inside a WPF user control and routes its mouse, selection
 * and regeneration events, leaving most behaviour to virtual hooks that derived views override.
 * The constructor loads custom cursors, installs the selection context menu, hides the system
 * cursor and subscribes the handlers; the scene itself is configured in D1 once model1 raises
 * InitializeScene. Mouse moves are throttled and fill a hover tooltip, either from analysis
 * results at a snapped point or from the contexts of entities tied to the hovered object. A
 * right-click on an ArcEntity or a NodeMerger opens a modal window, and a right-click during a
 * drawing or help-line mode sets a flag that stops the next context menu.
 */
using App.Views;
using devDept.Graphics;
using devDept.Geometry;
using devDept.Eyeshot;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using MouseButton = devDept.Eyeshot.MouseButton;
// The dialog a frame's right-click opens (see Model1_DaRightClick).
using MainWindow = App.Controls.MainWindow;


namespace PrilaFens.TD
{
    /// <summary>
    /// UC_DaModel_TD.xaml 的交互逻辑
    /// </summary>
    public partial class UC_DaModel_TD : UserControl
    {
        internal bool isInited = false;

        /// <summary>
        /// One tooltip instance is shared by the mouse-move and mouse-leave handlers, so closing it
        /// in either place hides whatever the other opened.
        /// </summary>
        System.Windows.Controls.ToolTip _toolTip;

        protected System.Windows.Input.Cursor cursor_None;
        protected System.Windows.Input.Cursor cursor_Draw;
        protected System.Windows.Input.Cursor cursor_DrawDash;
        protected System.Windows.Input.Cursor cursor_Select;
        protected System.Windows.Input.Cursor cursor_Offset;
        protected System.Windows.Input.Cursor cursor_SelectMagic;
        protected System.Windows.Input.Cursor cursor_Command;
        /// <summary>
        /// Runs from construction and, together with lastTime, throttles UC_DaModel_TD_MouseMove.
        /// </summary>
        System.Diagnostics.Stopwatch Stopwatch = System.Diagnostics.Stopwatch.StartNew();
       
        public UC_DaModel_TD()
        {
            
            InitializeComponent();
            #region ContextMenu
            ContextMenu myContextMenu = new SelectionContextMenu();
            ContextMenu = myContextMenu;
            ContextMenuOpening += UC_DaModel_TD_ContextMenuOpening;
            #endregion



            // Each cursor is read from a resource stream under WinMain.uriGbResources; a missing
            // resource makes GetResourceStream fail here, inside the constructor.
            Cursor cursor_Draw = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "PenPlusSquare4.cur", UriKind.Relative)).Stream);
            this.cursor_Draw = cursor_Draw;

            Cursor cursor_DrawDash = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "Pen.cur", UriKind.Relative)).Stream);
            this.cursor_DrawDash = cursor_DrawDash;

            Cursor cursor_Offset = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "CopyMouse4.cur", UriKind.Relative)).Stream);
            this.cursor_Offset = cursor_Offset;

            Cursor cursor_Select = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "CursorD.cur", UriKind.Relative)).Stream);
            this.cursor_Select = cursor_Select;

            Cursor cursor_SelectMagic = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "NavigationHand (1).cur", UriKind.Relative)).Stream);
            this.cursor_SelectMagic = cursor_SelectMagic;

            Cursor cursor_Command = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "MouseCommand.cur", UriKind.Relative)).Stream);
            this.cursor_Command = cursor_Command;

            Cursor cursor_None = new Cursor(Application.GetResourceStream(new Uri(WinMain.uriGbResources + "BlankCursor.cur", UriKind.Relative)).Stream);
            this.cursor_None = cursor_None;
            // The control's own cursor is set to Cursors.None, so the system pointer is hidden
            // over the view.
            Cursor = Cursors.None;

            model1.isDrawRectangle = true;

            model1.InitializeScene += Model1_InitializeScene;
            model1.Loaded += Model1_Loaded;
            DataContextChanged += UC_DaModel_TD_DataContextChanged;


            // Left-button, selection, InitializeScene, Loaded and DataContextChanged all go to
            // virtual methods that are empty here, so a derived view supplies their behaviour.
            model1.MouseLeftButtonDown += Model1_MouseLeftButtonDown;
            model1.MouseRightButtonDown += Model1_MouseRightButtonDown;
            model1.ActionRegen += ActionRegen;
            model1.DaSelectionChanged += Model1_DaSelectionChanged;
            model1.SnapIndex = new SnapIndex(false);
            // The callback receives whatever object was right-clicked in the model;
            // Model1_DaRightClick decides which window, if any, to open.
            model1.AddDaRightClick(Model1_DaRightClick);
            MouseMove += UC_DaModel_TD_MouseMove;

            _toolTip = new System.Windows.Controls.ToolTip();
            _toolTip.BorderThickness = new Thickness(0);
            _toolTip.Background = Brushes.LightYellow;
            MouseLeave += UC_DaModel_TD_MouseLeave;

        }






        /// <summary>
        /// Checks are ordered: an ArcEntity with a Report shows only the report, even if it also
        /// has arde; only without a Report does arde open the increase dialog; anything else is
        /// tried as a NodeMerger. Objects of other types, or ones without the needed data, do
        /// nothing.
        /// </summary>
        private void Model1_DaRightClick(object obj)
        {
            ArcEntity arcEntity = obj as ArcEntity;
            // A designed pier shows its design report.
            if (arcEntity != null && arcEntity.Report != null)
            {
                CombinationResultsWindow.ShowReport(arcEntity.Report);
                return;
            }
            if (arcEntity != null && arcEntity.arde != null)
            {
                // stores holds the distinct keys of etabsData.Columns whose value reports
                // IsAvailable. xi_t holds the distinct Item5 values, as strings, of the
                // PierResults rows whose story matches arde.story exactly and whose pier matches
                // arde.pier ignoring case through ToLower; it stays null when PierResults is null.
                var stores = WinMain.winMainThis.etabsData.Columns.Where(x => x.Value.IsAvailable()).Select(x => x.Key).Distinct().ToArray();
                var xi_t = WinMain.winMainThis.etabsData.PierResults != null
                    ? WinMain.winMainThis.etabsData.PierResults.Where(x => x.Item1 == arcEntity.arde.story && x.Item2.ToLower() == arcEntity.arde.pier.ToLower()).Select(x => x.Item5.ToString()).Distinct().ToArray()
                    : null;

                DQ_Increase_PopUpWindow dQ_Increase_PopUpWindow = new DQ_Increase_PopUpWindow(arcEntity.arde, stores, xi_t);
                // Owning the dialog by the top-most open dialog keeps the new modal window above
                // any window that is already showing.
                dQ_Increase_PopUpWindow.Owner = WinMain.winMainThis.GetToppestDialog();
                dQ_Increase_PopUpWindow.ShowDialog();
                return;
            }
            NodeMerger nodeMerger = obj as NodeMerger;
            // Without source info the NodeMerger right-click opens nothing.
            if(nodeMerger!=null &&  nodeMerger.GetSourceInfo()!=null)
            {
                MainWindow mainWindow = new MainWindow(nodeMerger.GetSourceInfo());
                mainWindow.Owner = WinMain.winMainThis.GetToppestDialog();
                mainWindow.ShowDialog();
            }
        }

        /// <summary>
        /// isInRightClick is a one-shot flag: Model1_MouseRightButtonDown sets it while a drawing
        /// or help-line mode is active, and here it is cleared as it suppresses one menu.
        /// </summary>
        private void UC_DaModel_TD_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            if (isInRightClick)
            {
                isInRightClick = false;
                //禁止弹出右击菜单
                e.Handled = true;
            }
            //当控件绘制时禁用上下文菜单显示
            if ((WinMain.IsInDrawingMode != DrawMode.NoCommand))
            {
                e.Handled = true;
            }
        }

        private void UC_DaModel_TD_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the control clears the pending right-click flag, so a stale flag cannot
            // suppress a later menu.
            isInRightClick = false;
            _toolTip.IsOpen = false;
        }

        /// <summary>
        /// Re-entrancy guard for UC_DaModel_TD_MouseMove; every exit path after it is set resets it
        /// to false.
        /// </summary>
        internal bool isInMove = false;

        internal void UC_DaModel_TD_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isInMove == true)
            {
                return;
            }

            // Throttle: if the last handled move was at 1000 ms, a move at 1015 ms returns at once
            // and one at 1020 ms is processed and sets lastTime to 1020.
            if (Stopwatch.ElapsedMilliseconds - lastTime < 20)
            {
                return;
            }
            lastTime = Stopwatch.ElapsedMilliseconds;

            isInMove = true;

            if (WinMain.ShowTextDialog)
            {
                // While a drawing command runs, the text comes from the virtual ActionShowText
                // (empty here); with a null e that branch is skipped and the hover logic below
                // runs instead.
                if (WinMain.IsInDrawingMode != DrawMode.NoCommand && e!=null)
                {
                    ActionShowText(model1, _toolTip, e);
                }
                else
                {
                    string tipStr;

                    // True only when some Point-kind snap point has a P3null among its objects and
                    // WinMain.Show_Deformation_3D is on; otherwise the hovered-object tooltip is
                    // used.
                    bool isPointSelected = model1.GetSnapIndex().GetSnapPoints()
                        .Where(s => s.Item1 == SnapKind.Point)
                        .SelectMany(s => model1.GetSnapIndex().GetObjectsAt(s))
                        .OfType<P3null>().FirstOrDefault() != null && WinMain.Show_Deformation_3D;

                    if (isPointSelected)
                    {
                        double x = Math.Round(model1.GetMouseWorldPoint().X, 2);
                        double y = Math.Round(model1.GetMouseWorldPoint().Y, 2);
                        // Z adds the base elevation to the world Z, e.g. base 3.0 and mouse Z
                        // 1.234 give 4.23 after rounding to two decimals.
                        double z = Math.Round(model1.GetBaseElevation() + model1.GetMouseWorldPoint().Z, 2);

                        tipStr = "选中点位" + "全局坐标" + x + "," + y + "," + z + "\r\n";
                        // A null result leaves the tooltip with the coordinate line alone.
                        object[] unit_Stores = WinMain.MBuilding.Exe_ETABS_Function(WinMain.MBuilding.GetAnalysisResults(), new CalcerKey[] { AnnotationToolCommand.ClearedLiteral });
                        if (unit_Stores != null)
                        {
                            foreach (var store in unit_Stores.OfType<Assignment>().Select(o => o.GetUnitStore()).ToArray())
                            {
                                // The lookup key is store name, "False" and the rounded
                                // coordinates joined as text with no separator: store "S1" at 1.5,
                                // 2, 4.23 gives "S1False1.524.23". Stores without a matching key
                                // add no line.
                                var loadCase = store + false.ToString() + x.ToString() + y.ToString() + z.ToString();
                                if (WinMain.MBuilding.unit_d_jc_key_x_y_z.TryGetValue(loadCase, out var result))
                                {
                                    tipStr += "\n" + store + ":" + Math.Round(result.Item1, 6) + "," + Math.Round(result.Item2, 6) + "," + Math.Round(result.Item3, 6);
                                }
                            }
                        }

                        _toolTip.Content = tipStr;

                        // With a null e (a direct call rather than a real event) the tooltip is
                        // opened without being moved, keeping its last placement.
                        if (e != null)
                        {
                            var p = e.GetPosition(this);
                            if (!_toolTip.IsOpen)
                            {
                                _toolTip.IsOpen = true;
                            }
                            // RelativePoint placement with this control as target puts the
                            // tooltip's corner 10 units right of and below the cursor.
                            _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                            _toolTip.HorizontalOffset = p.X + 10;  // 向右偏移ToolTip框
                            _toolTip.VerticalOffset = p.Y + 10;    // 向下偏移ToolTip框
                            _toolTip.PlacementTarget = this;       // ToolTip框的参照对象
                        }
                        else
                        {
                            if (!_toolTip.IsOpen)
                            {
                                _toolTip.IsOpen = true;
                            }
                        }
                        isInMove = false;
                        return;
                    }
                    else if (model1.HoverObject == null)
                    {
                        _toolTip.IsOpen = false;
                        isInMove = false;
                        return;
                    }
                    else
                    {
                        // The plan view's member tooltip spelled out on the hovered object: its
                        // HitEntities[1], Options, GetArguments, GetIssue, GetPoints and
                        // GetMemberHealthPercent are the layer entities, context, sources, group
                        // key, order and name read here.
                        // Only entities in layer 1 whose first source is the hovered
                        // object are used. Entities without a Context or without any source never
                        // match.
                        var contexts = model1.HitEntities[1]
                            .Where(o =>
                            {
                                // An entity matches only when it has Options and the first item
                                // from GetArguments is the same reference as model1.HoverObject.
                                if (o.Options != null)
                                {
                                    object source = o.GetArguments().FirstOrDefault();
                                    if (source != null)
                                    {
                                        return source == model1.HoverObject;
                                    }
                                }
                                return false;
                            })
                            .Select(o => o.Options).Distinct().ToArray();

                        // Only when at least one matched context has a non-empty
                        // GetMemberHealthPercent is the tooltip shown; otherwise it is closed.
                        if (contexts.Any(o => o.GetMemberHealthPercent() != string.Empty))
                        {
                            // Contexts are grouped by GetIssue; within each group the percent
                            // strings are ordered by GetPoints descending, de-duplicated and
                            // joined with "、", and the group lines, de-duplicated again, are
                            // joined with newlines.
                            _toolTip.Content = string.Join("\n", contexts.GroupBy(o => o.GetIssue())
                                .Select(g => string.Join("、", g.OrderByDescending(o => o.GetPoints()).Select(o => o.GetMemberHealthPercent()).Distinct()))
                                .Distinct());

                            if (e != null)
                            {
                                var p = e.GetPosition(this);
                                if (!_toolTip.IsOpen)
                                {
                                    _toolTip.IsOpen = true;
                                }
                                _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                                _toolTip.HorizontalOffset = p.X + 10;
                                _toolTip.VerticalOffset = p.Y + 10;
                                _toolTip.PlacementTarget = this;
                            }
                            else
                            {
                                if (!_toolTip.IsOpen)
                                {
                                    _toolTip.IsOpen = true;
                                }
                            }
                        }
                        else
                        {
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
        bool isInRightClick = false;
        long lastTime;

        /// <summary>
        /// Forwards every regeneration from model1 to the virtual ActionRegenTempPreview, which is
        /// empty here, so temporary previews come only from derived views.
        /// </summary>
        private void ActionRegen(AnalysisContext daModel, bool isMouseIn, bool isInToolbar)
        {
            ActionRegenTempPreview(daModel, isMouseIn, isInToolbar);
        }

        internal virtual void ActionShowText(AnalysisContext daModel, System.Windows.Controls.ToolTip _toolTip, System.Windows.Input.MouseEventArgs e)
        {

        }

        internal virtual void ActionRegenTempPreview(AnalysisContext daModel, bool isMouseOver, bool isInToolbar)
        {

        }

        /// <summary>
        /// Records whether this right-click happens during a drawing command or an active help-line
        /// mode; UC_DaModel_TD_ContextMenuOpening consumes the flag.
        /// </summary>
        protected virtual void Model1_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (WinMain.IsInDrawingMode != DrawMode.NoCommand|| WinMain.HelpLinesMode!=HelpLinesKind.None)
            {
                isInRightClick = true;
            }
            else
            {
                isInRightClick = false;
            }
        }

        protected virtual void Model1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private protected virtual void Model1_DaSelectionChanged(SelectionSender selectType, IEnumerable<object> selecteds)
        {
            
        }

        protected virtual void UC_DaModel_TD_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Scene setup runs in D1 when model1 raises InitializeScene; an override that does not
        /// call the base skips that configuration.
        /// </summary>
        protected virtual void Model1_InitializeScene(object sender, EventArgs e)
        {
            D1();

        }

        private void D1()
        {
            // Working plane XY, no wait cursor and a hidden grid are set before any viewport
            // settings.
            model1.SetWorkingPlane(Plane.XY);
            model1.WaitCursorMode = waitCursorType.None;
            model1.CreateControl();

            model1.GetGrid().Visible = false;

            // All navigation uses the middle button: plain drag rotates turntable-style about the
            // viewport centre, Shift pans and Ctrl zooms at the cursor location.
            model1.Viewports[0].Rotate = new RotateSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.None),
               1, true, 1, rotationType.Turntable, rotationCenterType.ViewportCenter, new Point3D(0.0, 0.0, 0.0));
            model1.Viewports[0].Pan = new PanSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.Shift), 1, true);
            model1.Viewports[0].Zoom = new ZoomSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.Ctrl),
                1, true, zoomStyleType.AtCursorLocation, false, 1, System.Drawing.Color.Orange, Camera.perspectiveFitType.Accurate, true, 5);
            model1.Viewports[0].Camera.ProjectionMode = projectionType.Orthographic;
            model1.DisplayMode = displayType.Shaded;
            // With HideSmall on, entities whose drawn size falls below SmallSize (4) are skipped
            // while drawing.
            model1.HideSmall = true;//hide too small patterns
            model1.SmallSize = 4;

            //提升性能
            model1.Entities.FrontFacingOnly = true;


            // Only Rendered mode gets a floor shadow; Shaded is set to no shadows.
            model1.Rendered.ShadowMode = shadowType.SimpleFloor;
            // The same edge settings (0.5 thickness, black single colour, no internal wires,
            // last-frame silhouettes of thickness 1) are repeated for every display mode, so
            // switching modes keeps edges looking alike.
            model1.Rendered.EdgeThickness = 0.5f;//边线粗细
            model1.Rendered.ShowInternalWires = false;//内部线条
            model1.Rendered.EdgeColorMethod = edgeColorMethodType.SingleColor;//画线方法，以及真实表现模式，有的画是物体原本颜色，有的给上统一的边界显示颜色
            model1.Rendered.EdgeColor = System.Drawing.Color.Black;
            model1.Rendered.ShowEdges = true;
            model1.Rendered.SilhouettesDrawingMode = silhouettesDrawingType.LastFrame;
            model1.Rendered.SilhouetteThickness = 1;

            model1.Shaded.ShadowMode = shadowType.NoShadows;
            model1.Shaded.EdgeThickness = 0.5f;
            model1.Shaded.ShowInternalWires = false;
            model1.Shaded.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Shaded.EdgeColor = System.Drawing.Color.Black;
            model1.Shaded.ShowEdges = true;
            model1.Shaded.SilhouettesDrawingMode = silhouettesDrawingType.LastFrame;
            model1.Shaded.SilhouetteThickness = 1;

            model1.Flat.EdgeThickness = 0.5f;
            model1.Flat.ShowInternalWires = false;
            model1.Flat.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Flat.EdgeColor = System.Drawing.Color.Black;
            model1.Flat.ShowEdges = true;
            model1.Flat.SilhouettesDrawingMode = silhouettesDrawingType.LastFrame;
            model1.Flat.SilhouetteThickness = 1;

            model1.HiddenLines.EdgeThickness = 0.5f;
            model1.HiddenLines.ShowInternalWires = false;
            model1.HiddenLines.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.HiddenLines.EdgeColor = System.Drawing.Color.Black;
            model1.HiddenLines.ShowEdges = true;
            model1.HiddenLines.SilhouettesDrawingMode = silhouettesDrawingType.LastFrame;
            model1.HiddenLines.SilhouetteThickness = 1;
            model1.HiddenLines.Lighting = false;

            model1.Wireframe.EdgeThickness = 0.5f;
            model1.Wireframe.ShowInternalWires = false;
            model1.Wireframe.EdgeColorMethod = edgeColorMethodType.SingleColor;
            model1.Wireframe.EdgeColor = System.Drawing.Color.Black;
            model1.Wireframe.ShowEdges = true;
            model1.Wireframe.SilhouettesDrawingMode = silhouettesDrawingType.LastFrame;
            model1.Wireframe.SilhouetteThickness = 1;

            model1.GetViewCubeIcon().Size = 120;
            

        }
        protected virtual void Model1_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Clears model1 and redraws through DrawAll(true); derived views can override to change
        /// what is drawn.
        /// </summary>
        internal virtual void Draw()
        {
            model1.Clear();
            model1.DrawAll(true);
        }
    }
}
