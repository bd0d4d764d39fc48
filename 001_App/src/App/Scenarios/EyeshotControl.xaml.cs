/*
 * Draws the first story of the current building into an Eyeshot viewport, choosing the source of
 * grid lines by the type of the DataContext. LoadBuildingScene rebuilds the scene on load, on
 * every DataContext change, on RefreshScene, and on two building events that reach
 * OnBuildingChanged through weak handlers. OnSceneInitialized configures the viewport once its
 * InitializeScene event fires: working plane, grid, orthographic camera, mouse bindings and
 * shading. Every rebuild path first replaces the viewport's SnapIndex with a new one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.Windows.Input;
using devDept.Geometry;
using devDept.Eyeshot;
using System.Windows.Controls;
using System.Collections.Generic;

namespace App.Scenarios
{
    public sealed partial class BuildingViewer : UserControl
    {
        public BuildingViewer()
        {
            InitializeComponent();

            // Builds the control's cursor from an application resource stream whose relative path
            // comes from the string table.
            Cursor cur = new Cursor(Application.GetResourceStream(new Uri(StringTable.chi(-1281011852), UriKind.Relative)).Stream);
            this.Cursor = cur;

            // Wait until OpenGL has been initialized before setting any properties
            viewport.InitializeScene += new System.EventHandler(OnSceneInitialized);

            viewport.Loaded += Threed_Loaded;

            // The DataContext type decides what LoadBuildingScene draws, so any change of it
            // triggers a full redraw.
            DataContextChanged += (e, p) =>
            {

                LoadBuildingScene();

            };

            viewport.SnapIndex = new SnapIndex(false);

            // Weak subscriptions let the building raise these events without holding a strong
            // reference to this control; both named events go to the same handler.
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(PrilaFens.WinMain.Building, StringTable.chi(-1281011946), OnBuildingChanged);
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(PrilaFens.WinMain.Building, StringTable.chi(-1281011931), OnBuildingChanged);

        }

        static readonly Color goldenFill = System.Drawing.Color.FromArgb(250, 180, 70);

        /// <summary>
        /// Rebuilds the scene, then queues ZoomToFit at ContextIdle so the fit runs after pending
        /// dispatcher work. Exceptions are swallowed, and if the rebuild throws, the zoom is not
        /// queued.
        /// </summary>
        internal void RefreshScene()
        {
            try
            {
                LoadBuildingScene();
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ZoomToFit), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
            catch { }
        }
        /// <summary>
        /// Always resets the snap index, but redraws only while IsInteractive is false; otherwise
        /// the existing scene stays on screen.
        /// </summary>
        internal void OnBuildingChanged(object e, EventArgs p)
        {
            if (viewport == null) return;
            viewport.SnapIndex = new SnapIndex(false);
            if (viewport.IsInteractive == false)
            {
                LoadBuildingScene();
                viewport.Invalidate();
            }
        }

        internal void OnExternalEvent(object e, ItemsChangedArgs p)
        {
        }

        protected void OnSceneInitialized(object e, System.EventArgs p)
        {
            viewport.SetWorkingPlane(devDept.Geometry.Plane.XY);

            viewport.WaitCursorMode = devDept.Eyeshot.waitCursorType.None;

            viewport.Layers[0].Color = Color.Gold;
            // The grid sits on a plane 100 units below the XY working plane (z = -100, normal +Z),
            // so it is drawn beneath the model.
            viewport.GetGrid().Plane = new devDept.Geometry.Plane(
              new devDept.Geometry.Point3D(0, 0, -100), new Vector3D(0, 0, 1));
            viewport.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Orthographic;

            // Right button rotates as a turntable about a point, while middle alone pans
            // and Ctrl+middle zooms, so the middle button changes role by modifier.
            viewport.Viewports[0].Rotate = new devDept.Eyeshot.RotateSettings(
              new devDept.Eyeshot.MouseButton(
                devDept.Eyeshot.mouseButtonsZPR.Right, devDept.Eyeshot.modifierKeys.None),
              1.0,
              false, 1, devDept.Eyeshot.rotationType.Turntable, devDept.Eyeshot.rotationCenterType.Point,
              new Point3D());

            viewport.Viewports[0].Pan = new devDept.Eyeshot.PanSettings(
              new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.None),
              1, true);

            // Zoom uses the same middle button as panning, told apart only by the Ctrl modifier.
            viewport.Viewports[0].Zoom = new devDept.Eyeshot.ZoomSettings(
              new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.Ctrl),
              1, true, devDept.Eyeshot.zoomStyleType.Standard, false, 1, Color.Orange,
              devDept.Eyeshot.Camera.perspectiveFitType.ByWidth, true, 5);


            // Faces are shaded without shadows, and only outer edges are drawn, all in one black
            // colour.
            viewport.Shaded.ShadowMode = devDept.Graphics.shadowType.None;
            viewport.Shaded.ShowInternalWires = false;
            viewport.Shaded.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.Single;
            viewport.Shaded.EdgeColor = System.Drawing.Color.Black;
            viewport.Shaded.ShowEdges = true;

        }





        /// <summary>
        /// Runs LoadBuildingScene when the viewport is loaded; exceptions are swallowed.
        /// </summary>
        private void Threed_Loaded(object e, RoutedEventArgs p)
        {
            try
            {
                LoadBuildingScene();
            }
            catch { }

        }
        /// <summary>
        /// Tries DimensionLayout first and ArcModel only when the DataContext is not one; any other
        /// type draws nothing. Both branches use the first story of MBuilding; if there are no
        /// stories, First throws and the catch leaves the scene as it was. The SnapIndex reset sits
        /// outside the try, so it happens even when drawing fails.
        /// </summary>
        internal void LoadBuildingScene()
        {
            viewport.SnapIndex = new SnapIndex(false);
            try
            {
                DimensionLayout hl = DataContext as DimensionLayout;
                if (hl != null)
                {
                    FrameAnalysis nstry = PrilaFens.WinMain.MBuilding.Stories().First();

                    IEnumerable<ContourPath> circles;
                    IEnumerable<devDept.Geometry.Segment2D> secs;

                    // GetSegments fills circles and secs, which are passed straight to
                    // DrawGridLayer with the constants 1 and 0.1.
                    hl.GetSegments(nstry, out circles, out secs);
                    // The grid layer gets its own fresh ViewDisplayState, separate from the one
                    // shared by the two building layers.
                    AnalysisDrawing.DrawGridLayer(new ViewDisplayState(), nstry, viewport, hl, circles, secs, 1, 0.1);
                    ViewDisplayState drlayers = new ViewDisplayState();
                    // Layers 1 and 2 share one ViewDisplayState and are regenerated after the
                    // scene is built.
                    viewport.DrawBuilding(drlayers, PrilaFens.WinMain.MBuilding, 1, false);
                    viewport.DrawBuilding(drlayers, PrilaFens.WinMain.MBuilding, 2, false);
                    // Fits the view with the argument 15, unlike ZoomToFit, which calls ZoomFit
                    // with no argument.
                    viewport.ZoomFit(15);
                    viewport.Invalidate();
                }
                else
                {
                    ArcModel ed = DataContext as ArcModel;
                    if (ed != null)
                    {
                        FrameAnalysis nstry = PrilaFens.WinMain.MBuilding.Stories().First();

                        IEnumerable<ContourPath> circles;
                        IEnumerable<devDept.Geometry.Segment2D> secs;

                        ed.GetSegments(nstry, out circles, out secs);
                        AnalysisDrawing.DrawGridLayer(new ViewDisplayState(), nstry, viewport, ed, circles, secs, 1, 0.1);
                        ViewDisplayState drlayers = new ViewDisplayState();
                        viewport.DrawBuilding(drlayers, PrilaFens.WinMain.MBuilding, 1, false);
                        viewport.DrawBuilding(drlayers, PrilaFens.WinMain.MBuilding, 2, false);
                        viewport.ZoomFit(15);
                        viewport.Invalidate();
                    }
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Queued by RefreshScene at ContextIdle; fits the view and repaints.
        /// </summary>
        private void ZoomToFit()
        {
            viewport.ZoomFit();
            viewport.Invalidate();
        }
    }
}
