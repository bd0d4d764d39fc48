using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using PrilaFens;

namespace App.Views
{

    /// <summary>
    /// Interaction logic for TowerAutomisationControl.xaml
    /// </summary>
    ///
    public sealed partial class SceneView : UserControl
    {
        /// <summary>
        /// Fixed preview colour kept as a static so every instance shares one value.
        /// </summary>
        private static readonly System.Drawing.Color cold = System.Drawing.Color.FromArgb(250, 180, 70);
        public SceneView()
        {
            this.InitializeComponent();
            // GetResourceStream returns null for a missing resource, so a missing cursor file
            // makes this constructor throw rather than fall back to the default cursor.
            System.Windows.Input.Cursor myCursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/" + "architecture.cur", UriKind.Relative)).Stream);
            this.Cursor = myCursor;
            this.Viewer.InitializeScene += new System.EventHandler(this.OnEnvironmentInitialized);
            this.Viewer.Loaded += this.Environment_Loaded;
            this.DataContextChanged += this.Environment_DataContextChanged;

            this.Viewer.SnapIndex = new SnapIndex(false);
            // Weak subscriptions keep the shared building from holding this view alive after it is
            // closed. Both events route to the same full reload.
            WeakEventManager<BuildingClass, EventArgs>.AddHandler((BuildingClass)WinMain.Building, "RefreshMaXYZEvent", this.OnBuildingChanged);
            WeakEventManager<BuildingClass, EventArgs>.AddHandler((BuildingClass)WinMain.Building, "RefreshViewportEvent", this.OnBuildingChanged);
        }

        private void Environment_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.LoadBuilding();
        }        
        internal void RefreshScene()
        {
            try
            {
                LoadBuilding();

                // Zoom-fit is queued at Render priority so it runs after the rebuilt scene has
                // been laid out, not against the previous extents.
                Application.Current.Dispatcher.BeginInvoke(new Action(this.ZoomFitAndRefreshViewport), System.Windows.Threading.DispatcherPriority.Render, null);
            }
            catch (Exception)
            {
            }
        }
        internal void OnBuildingChanged(object _, EventArgs e)
        {
            if (this.Viewer == null)
            {
                return;
            }
            // Snap state is reset before every rebuild so snap data from the old geometry is not
            // reused.
            this.Viewer.SnapIndex = new SnapIndex(false);
            LoadBuilding();
            this.Viewer.Invalidate();
        }
        internal void HandleSceneEvent(object sender, ItemsChangedArgs e)
        {
        }
        private void ZoomFitAndRefreshViewport()
        {
            this.Viewer.ZoomFit();
            this.Viewer.Invalidate();
        }
        protected void OnEnvironmentInitialized(object sender, EventArgs e)
        {
            this.Viewer.SetWorkingPlane(Plane.XY);
            this.Viewer.WaitCursorMode = waitCursorType.Never;
            this.Viewer.Layers[0].Color = System.Drawing.Color.Gold;
            this.Viewer.CreateControl();
            // The grid is moved to z = -100 so it draws below the model instead of cutting through
            // the first level.
            this.Viewer.GetGrid().Plane = new Plane(new Point3D(0.0, 0.0, -100.0), new Vector3D(0.0, 0.0, 1.0));

            this.Viewer.Viewports[0].Camera.ProjectionMode = projectionType.Perspective;
            // Rotation uses the right button. Pan takes the middle button alone and zoom
            // takes Ctrl+middle, so the modifier decides which one the middle button does.
            this.Viewer.Viewports[0].Rotate = new RotateSettings(new MouseButton(mouseButtonsZPR.Right, modifierKeys.None), 1.0, false, 1.0, rotationType.Turntable, rotationCenterType.ViewportCenter, new Point3D(0.0, 0.0, 0.0));
            this.Viewer.Viewports[0].Pan = new PanSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.None) /* Middle button.*/, 1, true);
            this.Viewer.Viewports[0].Zoom = new ZoomSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.Control) /* Middle button + Ctrl modifier.*/, 1, true, zoomStyleType.AtCursorLocation, false, 1.0, System.Drawing.Color.Orange, devDept.Eyeshot.Camera.perspectiveFitType.Accurate, true, 5);
            this.Viewer.Shaded.ShadowMode = shadowType.None;
            this.Viewer.Shaded.ShowInternalWires = false;
            this.Viewer.Shaded.EdgeColorMethod = edgeColorMethodType.SingleColor;
            this.Viewer.Shaded.EdgeColor = System.Drawing.Color.Black;
            this.Viewer.Shaded.ShowEdges = true;
        }
        private void Environment_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadBuilding();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws the grid and points of the first story for whichever of the two data-context types
        /// is set. Any failure is swallowed and leaves the scene as it was. This includes a
        /// building with no stories, where First throws.
        /// </summary>
        internal void LoadBuilding()
        {
            AnalysisDrawing.EnsureStandardSymbols(this.Viewer);
            this.Viewer.SnapIndex = new SnapIndex(false);
            try
            {
                if (this.DataContext != null)
                {
                    DimensionLayout towerAutomisationSettingsData = this.DataContext as DimensionLayout;
                    if (towerAutomisationSettingsData != null)
                    {
                        FrameAnalysis story = WinMain.MBuilding.Stories().First<FrameAnalysis>();
                        IEnumerable<ContourPath> pts;
                        IEnumerable<Segment2D> segs;
                        towerAutomisationSettingsData.GetSegments(story, out pts, out segs);
                        // Grid lines are drawn first, and points for kinds 1 and 2 go on one
                        // shared display state over them.
                        AnalysisDrawing.DrawGridLayer(new ViewDisplayState(), story, this.Viewer, towerAutomisationSettingsData, pts, segs, 1, 0.1);
                        ViewDisplayState layer = new ViewDisplayState();
                        this.Viewer.DrawBuilding(layer, WinMain.MBuilding, 1, false);
                        this.Viewer.DrawBuilding(layer, WinMain.MBuilding, 2, false);
                        // The zoom-fit margin of 15 keeps the outer grid lines off the viewport
                        // edge.
                        this.Viewer.ZoomFit(15);
                        this.Viewer.Invalidate();
                        return;
                    }
                }
                // This is reached only when the data context is not a DimensionLayout, because
                // that branch returns.
                if (this.DataContext != null)
                {
                    ArcModel towerAutomisationSettingsDataApp = this.DataContext as ArcModel;
                    if (towerAutomisationSettingsDataApp != null)
                    {
                        FrameAnalysis firstStory = WinMain.MBuilding.Stories().First<FrameAnalysis>();
                        IEnumerable<ContourPath> pts;
                        IEnumerable<Segment2D> segs;
                        towerAutomisationSettingsDataApp.GetSegments(firstStory, out pts, out segs);
                        AnalysisDrawing.DrawGridLayer(new ViewDisplayState(), firstStory, this.Viewer, towerAutomisationSettingsDataApp, pts, segs, 1, 0.1);
                        ViewDisplayState layer2 = new ViewDisplayState();
                        this.Viewer.DrawBuilding(layer2, WinMain.MBuilding, 1, false);
                        this.Viewer.DrawBuilding(layer2, WinMain.MBuilding, 2, false);
                        this.Viewer.ZoomFit(15);
                        this.Viewer.Invalidate();
                    }
                }
            }
            catch (Exception)
            {
            }
        }                
    }
}
