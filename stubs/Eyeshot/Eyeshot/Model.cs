// Stand-in for the Eyeshot CAD view control (devDept.Eyeshot.Model and its viewports, camera,
// grids, display settings), which no registry serves. It is a plain WPF control: the
// collections hold what is added, settings keep what is set, drawing does nothing.

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devdept.com/winfx/2008/xaml/control", "devDept.Eyeshot")]

namespace devDept.Eyeshot
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Markup;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using devDept.Graphics;

    public enum viewType { Top, Bottom, Front, Rear, Left, Right, Isometric, Dimetric, Trimetric, Other }
    public enum displayType { Wireframe, Shaded, Rendered, Flat, HiddenLines }
    public enum edgeColorMethodType { EntityColor, SingleColor, OneColor, Single, BlackThroughShaded }
    public enum silhouettesDrawingType { Never, LastFrame, AllSilhouettes }
    public enum waitCursorType { None, Off, Never, Disabled, Automatic }
    [Flags] public enum mouseButtonsZPR { None = 0, Left = 1, Middle = 2, Right = 4 }
    [Flags] public enum modifierKeys { None = 0, Shift = 1, Ctrl = 2, Control = 2, Alt = 4 }
    public enum rotationType { Turntable, Trackball, Axonometric }
    public enum rotationCenterType { ViewportCenter, ScreenCenter, CursorLocation, Point, RotationPoint, TargetPositionFocalLength }
    public enum zoomStyleType { Standard, AtCursorLocation, ScreenCenter, ViewportCenter, PivotPoint, Linear, Dolly, Projected }
    public enum actionType { None, SelectByPick, SelectByBox, SelectVisibleByPick, SelectVisibleByBox, Zoom, Pan, Rotate }

    /// <summary>A mouse button with modifier keys.</summary>
    public class MouseButton
    {
        public MouseButton(mouseButtonsZPR button, modifierKeys modifier) { Button = button; ModifierKey = modifier; }
        public mouseButtonsZPR Button { get; set; }
        public modifierKeys ModifierKey { get; set; }
    }

    public class PanSettings
    {
        public PanSettings(MouseButton mouseButton, double speed, bool enabled) { MouseButton = mouseButton; Speed = speed; Enabled = enabled; }
        public MouseButton MouseButton { get; set; }
        public double Speed { get; set; }
        public bool Enabled { get; set; }
    }

    public class RotateSettings
    {
        public RotateSettings(MouseButton mouseButton, double speed, bool enabled, double rotationSpeed, rotationType rotationMode, rotationCenterType rotationCenter, Point3D rotationPoint)
        { MouseButton = mouseButton; Speed = speed; Enabled = enabled; RotationSpeed = rotationSpeed; RotationMode = rotationMode; RotationCenter = rotationCenter; RotationPoint = rotationPoint; }
        public MouseButton MouseButton { get; set; }
        public double Speed { get; set; }
        public bool Enabled { get; set; }
        public double RotationSpeed { get; set; }
        public rotationType RotationMode { get; set; }
        public rotationCenterType RotationCenter { get; set; }
        public Point3D RotationPoint { get; set; }
    }

    public class ZoomSettings
    {
        public ZoomSettings(MouseButton mouseButton, double speed, bool enabled, zoomStyleType style, bool invert, double zoomFactor, Color boxColor, Camera.perspectiveFitType fitType, bool animate, int animationSteps)
        { MouseButton = mouseButton; Speed = speed; Enabled = enabled; Style = style; Invert = invert; ZoomFactor = zoomFactor; BoxColor = boxColor; PerspectiveFitMode = fitType; Animate = animate; AnimationSteps = animationSteps; }
        public ZoomSettings(MouseButton mouseButton, double speed, bool enabled, zoomStyleType style) : this(mouseButton, speed, enabled, style, false, 1, Color.Orange, Camera.perspectiveFitType.Accurate, false, 0) { }
        public MouseButton MouseButton { get; set; }
        public double Speed { get; set; }
        public bool Enabled { get; set; }
        public zoomStyleType Style { get; set; }
        public bool Invert { get; set; }
        public double ZoomFactor { get; set; }
        public Color BoxColor { get; set; }
        public Camera.perspectiveFitType PerspectiveFitMode { get; set; }
        public bool Animate { get; set; }
        public int AnimationSteps { get; set; }
    }

    /// <summary>The point of view of a viewport.</summary>
    [Serializable]
    public class Camera : ICloneable
    {
        public enum perspectiveFitType { Accurate, Quick, Object, Static, Volume, Width, ByWidth }

        public projectionType ProjectionMode { get; set; } = projectionType.Perspective;
        public Point3D Location { get; set; } = new Point3D(0, 0, 1);
        public Point3D Target { get; set; } = new Point3D(0, 0, 0);
        public bool Anaglyph3D { get; set; }
        public double FocalLength { get; set; } = 50;
        public double Distance { get; set; } = 1;
        public double ZoomFactor { get; set; } = 1;
        public Quaternion Rotation { get; set; } = new Quaternion(0, 0, 0, 1);
        public FlowDirection FlowDirection { get; set; }
        public Size2D Frame { get; set; }
        public object Clone() => MemberwiseClone();

        /// <summary>The camera frame: its location and unit axes (x right, y up, direction of view).</summary>
        public void GetFrame(out Point3D location, out Vector3D xAxis, out Vector3D yAxis, out Vector3D direction)
        {
            location = G.Copy(Location);
            var q = Rotation ?? new Quaternion(0, 0, 0, 1);
            xAxis = Rotate(q, new Vector3D(1, 0, 0)); yAxis = Rotate(q, new Vector3D(0, 1, 0)); direction = Rotate(q, new Vector3D(0, 0, -1));
        }

        private static Vector3D Rotate(Quaternion q, Vector3D v)
        {
            // v' = v + 2w (u x v) + 2 u x (u x v), u = (x, y, z)
            double n = Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W); if (n == 0) n = 1;
            var u = new Vector3D(q.X / n, q.Y / n, q.Z / n); double w = q.W / n;
            var t = G.Mul(G.Cross(u, v), 2);
            var r = G.Cross(u, t);
            return new Vector3D(v.X + w * t.X + r.X, v.Y + w * t.Y + r.Y, v.Z + w * t.Z + r.Z);
        }
    }

    /// <summary>A grid shown in a viewport.</summary>
    public class Grid
    {
        public bool Visible { get; set; } = true;
        public Point2D Min { get; set; } = new Point2D(-100, -100);
        public Point2D Max { get; set; } = new Point2D(100, 100);
        public double Step { get; set; } = 10;
        public Plane Plane { get; set; } = Plane.XY;
        public bool AutoSize { get; set; }
        public Color MajorLinesColor { get; set; } = Color.Gray;
        public Color MinorLinesColor { get; set; } = Color.LightGray;
    }

    /// <summary>Base of the small on-screen items of a viewport.</summary>
    public abstract class ViewportItem : DependencyObject
    {
        public bool Visible { get; set; } = true;
    }
    public class CoordinateSystemIcon : ViewportItem { }
    public class ViewCubeIcon : ViewportItem { public int Size { get; set; } = 120; }
    public class OriginSymbol : ViewportItem { }
    public abstract class ToolBarButton : ViewportItem { public string Name { get; set; } public bool Pushed { get; set; } }
    public class HomeToolBarButton : ToolBarButton { }
    public class RotateToolBarButton : ToolBarButton { }
    public class ZoomToolBarButton : ToolBarButton { }
    public class PanToolBarButton : ToolBarButton { }
    public class ZoomFitToolBarButton : ToolBarButton { }

    public class ToolBar : ViewportItem
    {
        public ObservableCollection<ToolBarButton> Buttons { get; } = new ObservableCollection<ToolBarButton>();
        public bool Contains(ToolBarButton button) => Buttons.Contains(button);
        /// <summary>Whether a screen point falls on the toolbar: the stand-in draws no toolbar, so none does.</summary>
        public bool Contains(System.Drawing.Point location) => false;
    }

    /// <summary>Edge and silhouette settings of one display mode.</summary>
    public class DisplayModeSettings
    {
        public bool ShowEdges { get; set; } = true;
        public bool ShowInternalWires { get; set; }
        public edgeColorMethodType EdgeColorMethod { get; set; } = edgeColorMethodType.EntityColor;
        public Color EdgeColor { get; set; } = Color.Black;
        public float EdgeThickness { get; set; } = 1;
        public silhouettesDrawingType SilhouettesDrawingMode { get; set; } = silhouettesDrawingType.LastFrame;
        public float SilhouetteThickness { get; set; } = 1;
        public shadowType ShadowMode { get; set; } = shadowType.None;
        public bool Lighting { get; set; } = true;
    }

    /// <summary>A clipping plane of the scene.</summary>
    public class ClippingPlane
    {
        public Plane Plane { get; set; } = Plane.XY;
        public bool Active { get; set; }
        public Color CappingColor { get; set; } = Color.Red;
    }

    /// <summary>One view of the model.</summary>
    /// <summary>The viewport's background (its colour; nothing is drawn).</summary>
    public class BackgroundSettings
    {
        public System.Drawing.Color TopColor { get; set; }
    }

    public class Viewport : FrameworkElement
    {
        public Camera Camera { get; set; } = new Camera();
        public List<Grid> Grids { get; } = new List<Grid>();
        public Grid Grid => Grids.FirstOrDefault();
        public CoordinateSystemIcon CoordinateSystemIcon { get; set; } = new CoordinateSystemIcon();
        public ViewCubeIcon ViewCubeIcon { get; set; } = new ViewCubeIcon();
        public OriginSymbol OriginSymbol { get; set; } = new OriginSymbol();
        public ObservableCollection<ToolBar> ToolBars { get; } = new ObservableCollection<ToolBar>();
        public PanSettings Pan { get; set; }
        public RotateSettings Rotate { get; set; }
        public ZoomSettings Zoom { get; set; }
        /// <summary>The size in pixels.</summary>
        public System.Drawing.Size Size { get; set; }
        public displayType DisplayMode { get; set; } = displayType.Shaded;
        public BackgroundSettings Background { get; set; } = new BackgroundSettings();

        /// <summary>Turns the camera to a standard view.</summary>
        public void SetView(viewType view) => Camera.Rotation = Model.ViewRotation(view);
        /// <summary>Aims the camera at a point (the second point, a direction hint, is kept as the camera location).</summary>
        public void OrientCamera(Point3D target, Point3D location) { Camera.Target = G.Copy(target); Camera.Location = G.Copy(location); }
        /// <summary>
        /// Does nothing in this stub, so the camera stays where it is. Eyeshot instead moves the
        /// camera so the viewport's entities fill the view.
        /// </summary>
        public void ZoomFit() { }
        public void Invalidate() { }
    }

    /// <summary>The CAD view control with its model (entities and tables).</summary>
    public class Model : System.Windows.Controls.Control, IDisposable
    {
        public Model()
        {
            Entities = new EntityList { Blocks = Blocks };
            Light1 = new LightSettings(); Light2 = new LightSettings(); Light3 = new LightSettings(); Light4 = new LightSettings();
            Light5 = new LightSettings(); Light6 = new LightSettings(); Light7 = new LightSettings(); Light8 = new LightSettings();
        }

        public EntityList Entities { get; }
        public LayerKeyedCollection Layers { get; } = new LayerKeyedCollection();
        public BlockKeyedCollection Blocks { get; } = new BlockKeyedCollection();
        public TextStyleKeyedCollection TextStyles { get; } = new TextStyleKeyedCollection();
        public LineTypeKeyedCollection LineTypes { get; } = new LineTypeKeyedCollection();
        public Labels.LabelList Labels { get; } = new Labels.LabelList();
        public ObservableCollection<Viewport> Viewports { get; } = new ObservableCollection<Viewport>();
        public Viewport ActiveViewport => Viewports.FirstOrDefault();

        /// <summary>The camera of the first viewport.</summary>
        public Camera Camera { get => Vp().Camera; set => Vp().Camera = value; }
        public System.Drawing.Size Size { get; set; }
        public linearUnitsType Units { get; set; }
        public displayType DisplayMode { get; set; } = displayType.Shaded;
        public waitCursorType WaitCursorMode { get; set; }
        public bool AntiAliasing { get; set; }
        public bool AccurateTransparency { get; set; }
        public actionType ActionMode { get; set; }
        public DisplayModeSettings Wireframe { get; } = new DisplayModeSettings();
        public DisplayModeSettings Shaded { get; } = new DisplayModeSettings();
        public DisplayModeSettings Rendered { get; } = new DisplayModeSettings();
        public DisplayModeSettings Flat { get; } = new DisplayModeSettings();
        public DisplayModeSettings HiddenLines { get; } = new DisplayModeSettings();
        public ClippingPlane ClippingPlane1 { get; } = new ClippingPlane();
        public LightSettings Light1 { get; set; }
        public LightSettings Light2 { get; set; }
        public LightSettings Light3 { get; set; }
        public LightSettings Light4 { get; set; }
        public LightSettings Light5 { get; set; }
        public LightSettings Light6 { get; set; }
        public LightSettings Light7 { get; set; }
        public LightSettings Light8 { get; set; }

        private Viewport Vp() { if (Viewports.Count == 0) Viewports.Add(new Viewport()); return Viewports[0]; }

        /// <summary>Makes sure the control has a viewport.</summary>
        public void InitializeViewports() => Vp();
        public void CreateControl() => Vp();
        public Grid GetGrid() { var v = Vp(); if (v.Grids.Count == 0) v.Grids.Add(new Grid()); return v.Grids[0]; }
        public ToolBar GetToolBar() { var v = Vp(); if (v.ToolBars.Count == 0) v.ToolBars.Add(new ToolBar()); return v.ToolBars[0]; }
        public ViewCubeIcon GetViewCubeIcon() => Vp().ViewCubeIcon;
        public void SetView(viewType view) => Vp().SetView(view);
        /// <summary>
        /// The zoomFit and animate arguments are ignored here, and only the camera rotation
        /// changes. Eyeshot also fits the entities to the view when zoomFit is true, and animates
        /// the turn when animate is true.
        /// </summary>
        public void SetView(viewType view, bool zoomFit, bool animate) => SetView(view);
        /// <summary>Looks at the plane from the side its normal points to (plane X to the right, plane Y up).</summary>
        public void SetView(Plane plane) => Camera.Rotation = FromAxes(plane.AxisX, plane.AxisY, plane.AxisZ);

        internal static Quaternion FromAxes(Vector3D x, Vector3D y, Vector3D z)
        {
            // rotation matrix with columns x, y, z to a unit quaternion
            double m00 = x.X, m11 = y.Y, m22 = z.Z, tr = m00 + m11 + m22;
            if (tr > 0) { double s = Math.Sqrt(tr + 1) * 2; return new Quaternion((y.Z - z.Y) / s, (z.X - x.Z) / s, (x.Y - y.X) / s, 0.25 * s); }
            if (m00 > m11 && m00 > m22) { double s = Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(0.25 * s, (y.X + x.Y) / s, (z.X + x.Z) / s, (y.Z - z.Y) / s); }
            if (m11 > m22) { double s = Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((y.X + x.Y) / s, 0.25 * s, (z.Y + y.Z) / s, (z.X - x.Z) / s); }
            double t = Math.Sqrt(1 + m22 - m00 - m11) * 2; return new Quaternion((z.X + x.Z) / t, (z.Y + y.Z) / t, 0.25 * t, (x.Y - y.X) / t);
        }
        /// <summary>
        /// Leaves the near and far clipping planes as they are. Eyeshot recomputes them from the
        /// extent of the scene.
        /// </summary>
        public void AdjustNearAndFarPlanes() { }
        public void SetZnearToZero() { }
        /// <summary>
        /// Only the entities' bounding box is updated, and the camera is not moved. In Eyeshot,
        /// ZoomFit frames all entities in the view.
        /// </summary>
        public void ZoomFit() => Entities.UpdateBoundingBox();
        /// <summary>
        /// Does nothing: the given entities are not framed, and selectedOnly is not read.
        /// </summary>
        public void ZoomFit(IList<Entity> entities, bool selectedOnly) { }
        /// <summary>
        /// Neither Invalidate nor Refresh redraws anything here, because the stub draws nothing. In
        /// Eyeshot they repaint the view.
        /// </summary>
        public void Invalidate() { }
        public void Refresh() { }
        public void Regen() => Entities.Regen();
        /// <summary>
        /// The margin is ignored, so this gives the same result as ZoomFit().
        /// </summary>
        public void ZoomFit(int marginInPixels) => ZoomFit();
        public void ZoomFitFill() => ZoomFit();

        /// <summary>An image of the view; nothing is drawn, so it is a blank bitmap of the view's size.</summary>
        public Bitmap RenderToBitmap(double scale) => new Bitmap(Math.Max(1, (int)(Math.Max(1, Size.Width) * scale)), Math.Max(1, (int)(Math.Max(1, Size.Height) * scale)));
        /// <summary>
        /// The transparentBackground and antiAliasing arguments are ignored. The result is the same
        /// blank bitmap as the overload that takes only a size.
        /// </summary>
        public Bitmap RenderToBitmap(System.Drawing.Size size, bool transparentBackground, bool antiAliasing) => RenderToBitmap(size);
        public Bitmap RenderToBitmap(System.Drawing.Size size) => new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));

        /// <summary>Screen position of a model point: the view is not projected, so X, Y are returned unchanged.</summary>
        public Point3D WorldToScreen(Point3D point) => G.Copy(point);
        public Point3D WorldToScreen(double x, double y, double z) => new Point3D(x, y, z);

        /// <summary>The screen point onto a plane: the stand-in's view maps world to screen one to one, so the
        /// point is where the line through (x, y) along Z crosses the plane; false when the plane is parallel to it.</summary>
        public bool ScreenToPlane(System.Drawing.Point mousePosition, Plane plane, out Point3D point)
        {
            Vector3D normal = plane.AxisZ;
            point = null;
            if (Math.Abs(normal.Z) < 1e-12) return false;
            double t = (normal.X * (plane.Origin.X - mousePosition.X) + normal.Y * (plane.Origin.Y - mousePosition.Y) + normal.Z * plane.Origin.Z) / normal.Z;
            point = new Point3D(mousePosition.X, mousePosition.Y, t);
            return true;
        }

        /// <summary>The view's drawing context (draws nothing).</summary>
        public RenderContextBase renderContext = new RenderContextBase();

        /// <summary>Removes the entities, labels and tables.</summary>
        public void Clear() { Entities.Clear(); Labels.Clear(); Blocks.Clear(); Layers.Clear(); TextStyles.Clear(); LineTypes.Clear(); }

        /// <summary>
        /// Frees nothing. In Eyeshot, Dispose releases the control's rendering resources.
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>The camera rotation of a standard view (camera X right, Y up, looking along -Z).</summary>
        internal static Quaternion ViewRotation(viewType view)
        {
            Vector3D V(double x, double y, double z) => new Vector3D(x, y, z);
            switch (view)
            {
                case viewType.Front: return FromAxes(V(1, 0, 0), V(0, 0, 1), V(0, -1, 0));
                case viewType.Rear: return FromAxes(V(-1, 0, 0), V(0, 0, 1), V(0, 1, 0));
                case viewType.Left: return FromAxes(V(0, -1, 0), V(0, 0, 1), V(-1, 0, 0));
                case viewType.Right: return FromAxes(V(0, 1, 0), V(0, 0, 1), V(1, 0, 0));
                case viewType.Bottom: return FromAxes(V(1, 0, 0), V(0, -1, 0), V(0, 0, -1));
                case viewType.Isometric:
                case viewType.Dimetric:
                case viewType.Trimetric:
                {
                    var z = G.Unit(V(1, -1, 1)); var x = G.Unit(V(1, 1, 0)); return FromAxes(x, G.Cross(z, x), z);
                }
                default: return new Quaternion(0, 0, 0, 1);
            }
        }
    }
}
