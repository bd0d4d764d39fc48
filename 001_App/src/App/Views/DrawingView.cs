/*
 * Shows a 2D drawing together with the building model in a scene control and lets the user pick a
 * reference point on it. The DataContext, a DrawingViewModel, supplies the drawing. ReloadScene
 * and OnBuildingChanged clear the scene and call AddToView, which either inserts the model's
 * existing block or reads the drawing named by the model's caption, moves it near the origin and
 * stores it in the model before inserting it, then draws the building. After each load a
 * Render-priority dispatcher callback zooms to fit unless zoomToFit was cleared, and it then
 * resets the flag. In Hide or Detach mode clicks do not pick points; instead, selected entities
 * have their EntityData swapped, with the originals kept in EntityDataBackup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrilaFens;
using Dialogs;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using XPF;
namespace App.Views;


/// <summary>
/// Interaction logic for DrawingView.xaml
/// </summary>
public sealed partial class DrawingView : UserControl
{
    /// <summary>
    /// Invoked after a pick has set the coordinates and committed the undo step. It is called
    /// without a null check, so it must be assigned before the user clicks.
    /// </summary>
    internal Func<int> PickCompleted;

    public DrawingView()
    {
        InitializeComponent();
        // The cursor is loaded from a packaged resource at a relative URI, so that resource must
        // exist for construction to succeed.
        var streamResourceInfo = System.Windows.Application.GetResourceStream(new Uri(StringDecoder.GetString(994826935), UriKind.Relative));
        Cursor cursor = new System.Windows.Input.Cursor(streamResourceInfo.Stream);
        this.Cursor = cursor;
        Scene.InitializeScene += OnSceneInitialized;
        Scene.Loaded += DwgDraw_Loaded;
        DataContextChanged += DwgDraw_DataContextChanged;
        Scene.MouseLeftButtonDown += DwgView_MouseLeftButtonDown;
        Scene.DaSelectionChanged += DwgView_SelectionChanged;
        Scene.SnapIndex = new SnapIndex(false);
        Scene.IsInteractive = true;
        // Weak subscriptions let the shared building raise events to this view without holding it
        // alive; both building events route to OnBuildingChanged. w_Closing removes the same three
        // handlers.
        WeakEventManager<BuildingModel, EventArgs>.AddHandler(WinMain.Building, StringDecoder.GetString(994827604), OnBuildingChanged);
        WeakEventManager<BuildingModel, EventArgs>.AddHandler(WinMain.Building, StringDecoder.GetString(994827617), OnBuildingChanged);
        WeakEventManager<IManageMemoryItems, PropertyChangeArgs>.AddHandler(WinMain.Building.CM, StringDecoder.GetString(994827531), OnBuildingCmEvent);
    }
    // Set while Hide mode is enabled
    internal bool IsHidingEntities;

    // Set while Detach mode is enabled
    internal bool IsDetachingEntities;
    /// <summary>
    /// Holds each entity's original EntityData, captured the first time it is hidden or detached,
    /// so a later selection does not overwrite the saved value with the replacement.
    /// </summary>
    internal Dictionary<Entity, object> EntityDataBackup = new Dictionary<Entity, object>();

    // Whether the next refresh should zoom to fit
    private bool zoomToFit = true;
    /// <summary>
    /// Acts only in Hide or Detach mode. Hide gives each selected entity an EmptyEntityData and
    /// Detach sets it to null. If both flags are set, Hide wins because it is checked first.
    /// </summary>
    private void DwgView_SelectionChanged(SelectionSender oSlmgr, System.Collections.Generic.IEnumerable<object> param)
    {
        if (!IsHidingEntities && !IsDetachingEntities)
        {
            //No special mode enabled
            return;
        }

        if (param != null)
        {
            bool isSelectedExists = false;
            foreach (Entity ent in param.Where(pr => pr is Entity))
            {
                if (IsHidingEntities)
                {
                    if (!EntityDataBackup.ContainsKey(ent))
                    {
                        // For example, if entity A is selected twice in Hide mode, its real data
                        // is stored once; the second pass finds the key and keeps the saved value.
                        EntityDataBackup[ent] = ent.EntityData;
                    }
                    ent.EntityData = new EmptyEntityData();

                    isSelectedExists = true;
                }
                else if (IsDetachingEntities)
                {
                    if (!EntityDataBackup.ContainsKey(ent))
                    {
                        EntityDataBackup[ent] = ent.EntityData;
                    }

                    ent.EntityData = null;
                    isSelectedExists = true;
                }
            }
            if (isSelectedExists)
            {
                // Keeps the current zoom for the refresh that follows; the deferred callback sets
                // the flag back to true afterwards.
                zoomToFit = false;

                // Force refresh
                var dscntx = this.DataContext as DrawingViewModel;
                if (dscntx != null)
                {
                    dscntx.Counter.SetValue(dscntx.Counter.GetValue() + 1);
                }

                // Passing nulls is harmless because the handler ignores both sender and args.
                OnBuildingChanged(null, null);
            }
        }
    }

    private void this_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Clean up event handlers
            Window w = System.Windows.Window.GetWindow(this);
             w.Closing += w_Closing;
        }
        catch
        {
            //nothing
        }
    }
    /// <summary>
    /// The scene accepts interaction only when neither mode is on.
    /// </summary>
    internal void RefreshInteractivity()
    {
        Scene.IsInteractive = !IsHidingEntities && !IsDetachingEntities;
    }
    private void w_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        WeakEventManager<BuildingModel, EventArgs>.RemoveHandler(WinMain.Building, StringDecoder.GetString(994827604), OnBuildingChanged);
        WeakEventManager<BuildingModel, EventArgs>.RemoveHandler(WinMain.Building, StringDecoder.GetString(994827617), OnBuildingChanged);
        WeakEventManager<IManageMemoryItems, PropertyChangeArgs>.RemoveHandler(WinMain.Building.CM, StringDecoder.GetString(994827531), OnBuildingCmEvent);
    }
    /// <summary>
    /// A new view model means a new drawing, so the scene is rebuilt.
    /// </summary>
    void DwgDraw_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        ReloadScene();
    }

    internal void RefreshView()
    {
        try
        {
            ReloadScene();
            // ReloadScene queues its own zoom callback first; this second one, at the same
            // priority, runs after it.
            Application.Current.Dispatcher.BeginInvoke(new Action(DwgRefreshThen1), System.Windows.Threading.DispatcherPriority.Render);
        }
        catch
        {
            //nothing
        }
    }

    private void DwgView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // In Hide or Detach mode, clicks are left to the selection handler.
        if (IsHidingEntities || IsDetachingEntities)
        {
            return;
        }
        var vm = this.DataContext as DrawingViewModel;
        if (vm != null)
        {
            // When there is no last point, the click changes nothing.
            var pt = Scene.GetLastPoint();
            if (pt != null)
            {
                // The model's transform maps drawing coordinates into the scene. Inverting a clone
                // maps the clicked scene point back into drawing coordinates without altering the
                // transformation the model returned.
                var AntiTransform = vm.BuildTransform().Clone() as Transformation;
                AntiTransform.Invert();
                var newpt = pt.Clone() as Point3D;
                newpt.TransformBy(AntiTransform);
                // The editors receive negated coordinates, so a click at drawing point (120, 40)
                // stores -120 and -40.
                vm.CreateXEditor().Value = -newpt.X;
                vm.CreateYEditor().Value = -newpt.Y;
                // The change is recorded and committed as one undo step before PickCompleted runs
                // and the scene reloads.
                WinMain.MBuilding.GetProject().GetUndoManager().RecordStep(StringDecoder.GetString(994827536));
                WinMain.MBuilding.GetProject().GetUndoManager().Commit();
                PickCompleted.Invoke();
                ReloadScene();
            }
        }
    }

    /// <summary>
    /// Outside Draw mode the scene is fully reloaded through ReloadScene. In Draw mode it is
    /// cleared and refilled from the view model with the same deferred zoom, but without
    /// ReloadScene's exception catch.
    /// </summary>
    internal void OnBuildingChanged(object sender, System.EventArgs e)
    {
        if (Scene == null)
        {
            return;
        }
        // A fresh SnapIndex replaces the old one on every change, as ReloadScene also does.
        Scene.SnapIndex = new SnapIndex(false);
        if (WinMain.IsInDrawingMode != DrawMode.Draw)
        {

            ReloadScene();
            Scene.Invalidate();

            return;
        }

        if (this.DataContext != null)
        {
            var DrawModel = this.DataContext as DrawingViewModel;
            if (DrawModel != null)
            {
                Scene.Clear();
                AddToView(DrawModel);
                // Queued at Render priority, so it runs only after this method returns and
                // FinalizeUpdate below has completed.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (zoomToFit)
                    {
                        Scene.ZoomFit();
                    }
                    else
                    {
                        zoomToFit = true; // Reset for next time
                    }
                    Scene.Invalidate();
                }), System.Windows.Threading.DispatcherPriority.Render);
                Scene.FinalizeUpdate();
            }
        }
    }
    internal void OnBuildingCmEvent(object sender, PropertyChangeArgs e)
    {
    }

    /// <summary>
    /// Configures the scene once it is initialized: an XY working plane and a grid plane at z =
    /// -200. The camera is orthographic, with right-drag to rotate about the origin, middle-drag to
    /// pan and Ctrl plus middle to zoom. Shaded display shows black edges and no shadows.
    /// </summary>
    protected void OnSceneInitialized(object sender, EventArgs e)
    {
        Scene.SetWorkingPlane(Plane.XY);
        Scene.WaitCursorMode = devDept.Eyeshot.waitCursorType.None;
        // Layer 0 must exist at this point; AddToView later clears all layers when it loads a
        // drawing from a file.
        Scene.Layers[0].Color = System.Drawing.Color.Gold;
        Scene.CreateControl();

        Scene.GetGrid().Plane = new Plane(new Point3D(0, 0, -200), new Vector3D(0, 0, 1));
        Scene.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Orthographic;
        Scene.Viewports[0].Rotate = new devDept.Eyeshot.RotateSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Right, devDept.Eyeshot.modifierKeys.None), 1, false, 1, devDept.Eyeshot.rotationType.Axonometric, devDept.Eyeshot.rotationCenterType.RotationPoint, new Point3D(0, 0, 0));
        Scene.Viewports[0].Pan = new devDept.Eyeshot.PanSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.None), 1, true);
        Scene.Viewports[0].Zoom = new devDept.Eyeshot.ZoomSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.Ctrl), 1, true, devDept.Eyeshot.zoomStyleType.ScreenCenter, false, 1.0, System.Drawing.Color.Orange, devDept.Eyeshot.Camera.perspectiveFitType.Volume, true, 5);
        Scene.Shaded.ShadowMode = devDept.Graphics.shadowType.None;
        Scene.Shaded.ShowInternalWires = false;
        Scene.Shaded.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.BlackThroughShaded;
        Scene.Shaded.EdgeColor = System.Drawing.Color.Black;
        Scene.Shaded.ShowEdges = true;
    }

    /// <summary>
    /// Load errors are swallowed so a drawing that fails to load does not stop the control from
    /// appearing.
    /// </summary>
    private void DwgDraw_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            ReloadScene();
        }
        catch
        {
            //nothing
        }
    }
    
    /// <summary>
    /// Returns quietly before the scene exists. Any failure while adding the drawing is ignored and
    /// leaves the scene as far as it got.
    /// </summary>
    internal void ReloadScene()
    {

        if (Scene == null)
        {
            return;
        }
        Scene.Clear();
        Scene.SnapIndex = new SnapIndex(false);
        try
        {

            if (this.DataContext != null)
            {
                var DrawModel = this.DataContext as DrawingViewModel;
                if (DrawModel != null)
                {
                    AddToView(DrawModel);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (zoomToFit)
                        {
                            Scene.ZoomFit();
                        }
                        else
                        {
                            zoomToFit = true; // Reset for next time
                        }
                        Scene.Invalidate();
                    }), System.Windows.Threading.DispatcherPriority.Render);
                    Scene.FinalizeUpdate();
                }
            }
        }
        catch
        {
            //nothing
        }



    }

    /// <summary>
    /// A model that already has a block is inserted directly. Otherwise the drawing is read using
    /// the model's caption, and every entity, label, block, line type, text style and layer in the
    /// scene is replaced first.
    /// </summary>
    void AddToView(DrawingViewModel DrawModel)
    {
        if (DrawModel.GetBlock() != null)
        {
            DrawModel.Insert(Scene, true, false, true, false);
        }
        else
        {
            Scene.Entities.Clear();
            Scene.Labels.Clear();
            Scene.Blocks.Clear();
            Scene.LineTypes.Clear();
            Scene.TextStyles.Clear();
            Scene.Layers.Clear();

            Entity[] result = null;
            try
            {
                XPFData ss = WinMain.DwgRead(DrawModel.GetCaption(), true);
                // Line types, text styles and layers are added only when no item of the same name
                // exists, and a layer that fails to add is skipped. Blocks are added without a
                // name check.
                foreach (var pnew in ss.LinePatterns)
                {
                    if (!Scene.LineTypes.Any(b => b.Name == pnew.Name))
                    {
                        Scene.LineTypes.Add(pnew);
                    }
                }
                foreach (var tstyle in ss.TextStyles)
                {
                    if (!Scene.TextStyles.Any(a => a.Name == tstyle.Name))
                    {
                        Scene.TextStyles.Add(tstyle);
                    }
                }
              
                foreach (var l in ss.Layers)
                {
                    try
                    {
                        if (!Scene.Layers.Any(or => or.Name == l.Name))
                        {
                            Scene.Layers.Add(l);
                        }
                    }
                    catch
                    {
                        //pass
                    }
                }
                foreach (var block in ss.Blocks)
                {
                    Scene.Blocks.Add(block);
                }
                // Null entities are dropped, and any entity the scene rejects is skipped.
                foreach (var p in ss.Entities.Where(pp => pp != null).ToArray())
                {
                    try
                    {
                        Scene.Entities.Add(p);
                    }
                    catch
                    {
                        //pass
                    }
                }
                // The exploded entities become the result and the scene list is emptied, so they
                // reach the scene only through Insert below.
                result = Scene.Entities.Explode(false);
                Scene.Entities.Clear();
            }
            catch
            {
                // If reading or loading fails, only the building is drawn and the model receives
                // no entities.
                Scene.Entities.Clear();
                Scene.DrawBuilding(new ViewDisplayState(), WinMain.MBuilding, 1, false);
                Scene.FinalizeUpdate();
                Scene.Invalidate();
                return;
            }

            // The start values lie far outside any expected coordinate, so the first real Min or
            // Max replaces them. With no curves, the range defaults to -1000 to 1000.
            double minx = 9e20;
            double maxx = -9e20;
            double miny = 9e20;
            double maxy = -9e20;
            // Only curve start and end points count, so text and other non-curve entities do not
            // affect the offset.
            var x = result.Where(pp => pp is ICurve).Cast<ICurve>().SelectMany(b => new double[] { b.StartPoint.X, b.EndPoint.X }).ToArray();
            var y = result.Where(pp => pp is ICurve).Cast<ICurve>().SelectMany(b => new double[] { b.StartPoint.Y, b.EndPoint.Y }).ToArray();
            if (x.Any())
            {
                minx = Math.Min(minx, x.Min());
                maxx = Math.Max(maxx, x.Max());
            }
            else
            {
                minx = -1000;
                maxx = 1000;
            }
            if (y.Any())
            {
                miny = Math.Min(miny, y.Min());
                maxy = Math.Max(maxy, y.Max());
            }
            else
            {
                miny = -1000;
                maxy = 1000;
            }
            if (minx == 9e20 || maxx == -9e20)
            {
                minx = 0;
                maxx = 0;
            }
            if (miny == 9e20 || maxy == -9e20)
            {
                miny = 0;
                maxy = 0;
            }
            // The rounded centre is used as the offset only when there are no curves, where it
            // comes out as 0; otherwise the smallest X and Y are used. For example, endpoints with
            // X from 150 to 450 and Y from -20 to 80 give an offset of (150, -20), moving the
            // drawing to X 0..300 and Y 0..100.
            double gX = Math.Round((minx + maxx) / 2, 0), gY = Math.Round((miny + maxy) / 2, 0);
            if (x!=null && x.Any())
            {
                gX = x.Min();
            }
            if (y != null && y.Any())
            {
                gY = y.Min();
            }
            
            foreach (var item in result)
            {
                item.Translate(-gX, -gY, 0);
            }
            // The model keeps the loaded styles, patterns, layers and moved entities, and Insert
            // then places them in the scene.
            DrawModel.SetTextStyles(Scene.TextStyles.ToArray());
            DrawModel.SetLinePatterns(Scene.LineTypes.ToArray());
            DrawModel.SetLayers(Scene.Layers.ToArray());
            DrawModel.SetEntities(result);
            DrawModel.Insert(Scene, true, false, true, false);
        }
        // The building is drawn on top on both the block path and the file path.
        Scene.DrawBuilding(new ViewDisplayState(), WinMain.MBuilding, 1, false);

        Scene.FinalizeUpdate();
        Scene.Invalidate();
    }

    /// <summary>
    /// Performs the same zoom-or-reset step as the callbacks in ReloadScene and OnBuildingChanged;
    /// RefreshView queues it.
    /// </summary>
    void DwgRefreshThen1()
    {
        if (zoomToFit)
        {
            Scene.ZoomFit();
        }
        else
        {
            zoomToFit = true; // Reset for next time
        }
        Scene.Invalidate();
    }
}
