/*
 * Hosts an Eyeshot model view with a custom select cursor and a snap indexer. Two model events
 * drive it: InitializeScene sets the working plane, flat display, grid and mouse bindings, then
 * Loaded calls Draw. The control counts as initialised only after Draw returns on that load.
 * Derived controls can override the scene setup and Draw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using devDept.Graphics;
using App.Views;
namespace PrilaFens.TD
{
    /// <summary>
    /// Interaction logic for UC_DaModel_Paper.xaml
    /// </summary>
    public partial class UC_DaModel_Paper
    {

        /// <summary>
        /// Set only by Model1_Loaded after Draw returns without throwing, and read through
        /// IsInited.
        /// </summary>
        protected bool isInited = false;

        public UC_DaModel_Paper()
        {
            InitializeComponent();
            System.Windows.Input.Cursor cr;
            // The cursor comes from a relative resource path and applies to the whole control, not
            // just the model.
            System.IO.Stream cs = Application.GetResourceStream(new Uri("Resource/Cursor_Select.cur", UriKind.Relative)).Stream;
            cr = new System.Windows.Input.Cursor(cs);
            this.Cursor = cr;
            // Scene setup runs on InitializeScene and drawing on Loaded, so the viewport is
            // configured before Draw fits the view.
            model1.InitializeScene += Model1_InitializeScene;
            model1.Loaded += Model1_Loaded;
            model1.SnapIndexer = new SnapIndex(true);
        }

        internal bool IsInited
        {
            get
            {
                return isInited;
            }
        }

        protected virtual void Model1_InitializeScene(object sender, EventArgs e)
        {
            D1();
        }

        private void D1()
        {
            model1.SetWorkingPlane(Plane.XY);

            model1.WaitCursorMode = waitCursorType.None;

            model1.DisplayMode = displayType.Flat;
            model1.Layers[0].Color = System.Drawing.Color.Gold;
            model1.CreateControl();
            // The grid moves to z = -0.1 with a +Z normal, so it lies just below the XY working
            // plane set above.
            model1.GetGrid().Plane = new Plane(new Point3D(0, 0, -0.1), new Vector3D(0, 0, 1));

            model1.Viewports[0].Camera.ProjectionMode = projectionType.Perspective;
            // Right drag rotates as a turntable; middle alone pans and Ctrl+middle
            // zooms, so the middle button is shared and the modifier picks the action.
            model1.Viewports[0].Rotate = new RotateSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Right, modifierKeys.None), 1.0, false, 1.0, rotationType.Turntable, rotationCenterType.TargetPositionFocalLength, new Point3D(0, 0, 0));
            model1.Viewports[0].Pan = new PanSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Middle, modifierKeys.None), 1, true);
            model1.Viewports[0].Zoom = new ZoomSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Middle, modifierKeys.Control), 1, true, zoomStyleType.Dolly, false, 1.0, System.Drawing.Color.Orange, Camera.perspectiveFitType.Object, true, 5);

        }

        private void Model1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Draw();
                // This line runs only when Draw returns; if Draw throws, the exception is
                // discarded and IsInited stays false.
                isInited = true;
            }
            catch { }
        }

        /// <summary>
        /// The base version empties the model and then fits the view to whatever remains.
        /// </summary>
        internal virtual void Draw()
        {
            model1.Clear();

            model1.ZoomFit();//fit view
            
        }
    }
}
