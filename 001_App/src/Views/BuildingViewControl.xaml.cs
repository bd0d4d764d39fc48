/*
 * Hosts an Eyeshot scene that shows a building over a drawing read from a file or a block already
 * held by the BuildingViewModel in DataContext. Loading, a DataContext change, building events and
 * RefreshScene all lead to ReloadScene or OnBuildingChanged, and both redraw through
 * Design_DrawWorkEntities. In normal mode a left click turns the picked scene point into new
 * origin values on the view model. In HideMode or ClearMode, selected entities instead get new
 * EntityData, and savedEntityData keeps their earlier data. The zoomFitOnDraw flag lets one redraw
 * keep the current camera.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Views;
using Line = devDept.Eyeshot.Entities.Line;
using Path = System.IO.Path;
using Point = devDept.Geometry.Point3D;

namespace Views
{
    /// <summary>
    /// Interaction logic for BuildingViewControl.xaml
    /// </summary>
    public sealed partial class BuildingViewControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Called after an origin pick has been written and committed to undo, just before the
        /// scene reloads.
        /// </summary>
        internal System.Func<int> OriginPicked;
        internal bool HideMode;
        internal bool ClearMode;
        /// <summary>
        /// Holds each entity's EntityData from before its first hide or clear, so later changes to
        /// the same entity never overwrite the first saved value.
        /// </summary>
        internal Dictionary<Entity, object> savedEntityData = new System.Collections.Generic.Dictionary<devDept.Eyeshot.Entities.Entity, object>();
        /// <summary>
        /// When false, the next deferred redraw skips ZoomFit and then sets the flag back to true,
        /// so it suppresses only one pass.
        /// </summary>
        private bool zoomFitOnDraw = true;

        public BuildingViewControl()
        {
            InitializeComponent();

            // The arrow cursor is loaded from an application resource stream through a relative
            // pack URI.
            System.Windows.Input.Cursor cursor1 = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new System.Uri(ResourceStrings.dgn(-684922770), UriKind.Relative)).Stream);

            this.Cursor = cursor1;

            this.scene.InitializeScene += OnSceneInitialized;

            // Exceptions from the first reload are swallowed so a bad drawing file cannot stop the
            // control from loading.
            this.scene.Loaded += delegate (object sender, System.Windows.RoutedEventArgs e)
           {
               try
               {
                   ReloadScene();
               }
               catch
               {

               }
           };
            this.DataContextChanged += delegate (object sender, DependencyPropertyChangedEventArgs e)
            {
                ReloadScene();
            };

            scene.MouseLeftButtonDown += (b, e) =>
            {
                // While hiding or clearing, clicks are for selection only and must not move the
                // origin.
                if (HideMode || ClearMode)
                    return;

                var d = DataContext as BuildingViewModel;
                if (d != null)
                {
                    var p = this.scene.GetLastPoint();
                    if (p != null)
                    {
                        // The building transform is cloned before it is inverted so the view
                        // model's own transform stays unchanged. The inverse maps the picked world
                        // point back into building coordinates.
                        var t = d.BuildTransform().Clone() as Transformation;
                        t.Invert();

                        var pt = p.Clone() as Point;
                        pt.TransformBy(t);

                        // The editors get the negated coordinates, so a point picked at building
                        // coordinates (120, 45) gives X = -120 and Y = -45.
                        d.CreateXEditor().Value = -pt.X;
                        d.CreateYEditor().Value = -pt.Y;

                        // The origin change is recorded and committed as one undo step before
                        // listeners and the redraw run.
                        PrilaFens.WinMain.MBuilding.GetProject().GetUndoManager().RecordStep(ResourceStrings.dgn(-684922675));
                        PrilaFens.WinMain.MBuilding.GetProject().GetUndoManager().Commit();

                        OriginPicked.Invoke();

                        ReloadScene();
                    }
                }
            };

            this.scene.DaSelectionChanged += DesignTileSelectionChanged;

            this.scene.SnapIndex = new SnapIndex(false);

            this.scene.IsInteractive = true;
            // Weak handlers stop the long-lived building object from keeping this control alive.
            // Two building events share one handler.
            System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.AddHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922735), OnBuildingChanged);
            System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.AddHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922692), OnBuildingChanged);
            System.Windows.WeakEventManager<IF.IPropertyEntryList, StateArgs>.AddHandler(PrilaFens.WinMain.Building.CM, ResourceStrings.dgn(-684922718), OnCmChanged);
        }

        /// <summary>
        /// Handles selection only in HideMode or ClearMode. Every selected Entity gets either a
        /// HiddenEntityData marker or null EntityData, and the first original value is saved.
        /// </summary>
        private void DesignTileSelectionChanged(SelectionSender sender, IEnumerable<object> selected)
        {
            if (HideMode == false && ClearMode == false) return;
            if (selected != null)
            {
                var set = false;

                // Non-Entity items in the selection are skipped.
                foreach (var entity in selected.Where(x => x is Entity).Cast<Entity>())
                {
                    if (HideMode)
                    {
                        if (savedEntityData.ContainsKey(entity) == false)
                            savedEntityData[entity] = entity.EntityData;

                        entity.EntityData = new HiddenEntityData();

                        set = true;
                    }
                    else  if (ClearMode)
                    {
                        if (savedEntityData.ContainsKey(entity) == false)
                            savedEntityData[entity] = entity.EntityData;

                        entity.EntityData = null;

                        set = true;
                    }
                }
                if (set)
                {
                    // A hide or clear redraws without ZoomFit so the user keeps the current view.
                    zoomFitOnDraw = false;
                    var dc = DataContext as BuildingViewModel;

                    if (dc != null)
                    {
                        // Bumping the view model counter signals that entity data has changed.
                        dc.Counter.SetValue(dc.Counter.GetValue() + 1);
                    }
                    OnBuildingChanged(null, null);
                }
            }
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Window.GetWindow(this).Closing += OnWindowClosing;
            }
            catch { }
        }

        internal void UpdateInteractionState()
        {
            // The scene is interactive only in the normal picking mode.
            scene.IsInteractive = !HideMode && !ClearMode;
        }

        /// <summary>
        /// Removes the same three weak handlers that the constructor added, using the same event
        /// names.
        /// </summary>
        private void OnWindowClosing(object b, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.RemoveHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922735), OnBuildingChanged);
            System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.RemoveHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922692), OnBuildingChanged);
            System.Windows.WeakEventManager<IF.IPropertyEntryList, StateArgs>.RemoveHandler(PrilaFens.WinMain.Building.CM, ResourceStrings.dgn(-684922718), OnCmChanged);
        }

        /// <summary>
        /// Reloads the scene, then schedules one more ZoomFit and Invalidate at ContextIdle. Any
        /// exception is swallowed.
        /// </summary>
        internal void RefreshScene()
        {
            try
            {
                ReloadScene();

                Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    if (zoomFitOnDraw)
                        this.scene.ZoomFit();
                    zoomFitOnDraw = true;

                    scene.Invalidate();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Outside Draw mode the whole scene is reloaded. In Draw mode the scene is cleared and
        /// redrawn here, and the zoom is deferred until layout has settled.
        /// </summary>
        internal void OnBuildingChanged(object b, System.EventArgs x)
        {
            if (scene == null)
                return;

            // A fresh SnapIndex is made on each redraw so snapping never uses entities that have
            // been cleared.
            scene.SnapIndex = new SnapIndex(false);

            if (PrilaFens.WinMain.IsInDrawingMode != DrawMode.Draw)
            {
                ReloadScene();
                scene.Invalidate();
                return;
            }

            if (DataContext != null)
            {
                var d = DataContext as BuildingViewModel;
                if (d != null)
                {
                    scene.Clear();

                    Design_DrawWorkEntities(d);

                    // Deferring to ContextIdle lets FinalizeUpdate below finish and the control
                    // lay out before ZoomFit measures the extents.
                    Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        if (zoomFitOnDraw)
                            this.scene.ZoomFit();
                        zoomFitOnDraw = true;

                        scene.Invalidate();
                    }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);

                    scene.FinalizeUpdate();
                }
            }
        }

        internal void OnCmChanged(object b, StateArgs e)
        {
        }

        /// <summary>
        /// Sets up the scene once: XY working plane, gold default layer, grid dropped to z = -200,
        /// perspective camera, turntable rotation with the right button around the cursor, panning
        /// with the middle button, and Ctrl+middle zoom at the cursor.
        /// </summary>
        protected void OnSceneInitialized(object sender, System.EventArgs e)
        {
            this.scene.SetWorkingPlane(Plane.XY);
            this.scene.WaitCursorMode = default(devDept.Eyeshot.waitCursorType);
            this.scene.Layers[0].Color = System.Drawing.Color.Gold;

            this.scene.CreateControl();

            this.scene.GetGrid().Plane = new Plane(new Point3D(0, 0, -200), new Vector3D(0, 0, 1));

            this.scene.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;

            this.scene.Viewports[0].Rotate = new devDept.Eyeshot.RotateSettings(new MouseButton(mouseButtonsZPR.Right, modifierKeys.None), 1, false, 1, devDept.Eyeshot.rotationType.Turntable, devDept.Eyeshot.rotationCenterType.CursorLocation, new Point3D(0, 0, 0));
            this.scene.Viewports[0].Pan = new devDept.Eyeshot.PanSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.None), 1, true);


            this.scene.Viewports[0].Zoom = new devDept.Eyeshot.ZoomSettings(new MouseButton(mouseButtonsZPR.Middle, modifierKeys.Control),
                1, true, devDept.Eyeshot.zoomStyleType.AtCursorLocation, false,
                1.0, System.Drawing.Color.Orange,
                default(devDept.Eyeshot.Camera.perspectiveFitType), true, 5);

            this.scene.Shaded.ShadowMode = devDept.Graphics.shadowType.None;
            this.scene.Shaded.ShowInternalWires = false;
            this.scene.Shaded.EdgeColorMethod = default(devDept.Eyeshot.edgeColorMethodType);
            this.scene.Shaded.EdgeColor = System.Drawing.Color.Black;
            this.scene.Shaded.ShowEdges = true;
        }

        /// <summary>
        /// Clears the scene, redraws it from the view model, and schedules the deferred zoom. It
        /// does nothing when DataContext is not a BuildingViewModel, and it swallows drawing
        /// errors.
        /// </summary>
        internal void ReloadScene()
        {
            if (this.scene == null)
                return;

            this.scene.Clear();
            this.scene.SnapIndex = new SnapIndex(false);

            try
            {
                if (this.DataContext != null)
                {
                    BuildingViewModel d = this.DataContext as BuildingViewModel;
                    if (d != null)
                    {
                        Design_DrawWorkEntities(d);
                        Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                        {
                            if (zoomFitOnDraw)
                                this.scene.ZoomFit();
                            zoomFitOnDraw = true;
                            scene.Invalidate();
                        }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);

                        scene.FinalizeUpdate();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// If the view model already has a block, that block is inserted directly. Otherwise the
        /// drawing file named by GetCaption is read, its resources are merged into the scene, and
        /// its entities are exploded and shifted to the origin. The results are stored on the view
        /// model and inserted, and the building is always drawn on top.
        /// </summary>
        private void Design_DrawWorkEntities(BuildingViewModel dc)
        {
            if (dc.GetBlock() != null)
            {
                dc.Insert(scene, true, false, true, false);
            }
            else
            {
                // Every scene table is emptied first so resources from an earlier drawing do not
                // remain.
                scene.Entities.Clear();
                scene.Labels.Clear();
                scene.Blocks.Clear();
                scene.LineTypes.Clear();
                scene.TextStyles.Clear();
                scene.Layers.Clear();

                Entity[] entArr = null;

                try
                {
                    var filepath = dc.GetCaption();

                    XPFData dwgData = PrilaFens.WinMain.DwgRead(filepath, true);

                    // Line types, text styles and layers are added only when no item with the same
                    // name exists, so duplicate names in the file keep the first one. Blocks are
                    // added without that check.
                    foreach (var pattern in dwgData.LinePatterns)
                        if (scene.LineTypes.Any(x => x.Name == pattern.Name) == false)
                            scene.LineTypes.Add(pattern);

                    foreach (var style in dwgData.TextStyles)
                        if (scene.TextStyles.Any(x => x.Name == style.Name) == false)
                            scene.TextStyles.Add(style);

                    foreach (var layer in dwgData.Layers)
                        try
                        {
                            if (scene.Layers.Any(x => x.Name == layer.Name) == false)
                                scene.Layers.Add(layer);
                        }

                        catch { }

                    foreach (var block in dwgData.Blocks)
                        scene.Blocks.Add(block);

                    // Null entities are filtered out, and an entity the scene refuses is skipped
                    // one at a time so the others still load.
                    foreach (var r in dwgData.Entities.Where(x => x != null).ToArray())
                        try
                        {
                            scene.Entities.Add(r);
                        }
                        catch
                        {
                        }

                    // Exploding breaks block references and compound entities into simple
                    // entities. The scene list is then cleared because these copies are what the
                    // view model will keep.
                    entArr = scene.Entities.Explode(false);

                    scene.Entities.Clear();
                }
                catch
                {
                    // If reading or exploding fails, only the building is drawn, with no drawing
                    // under it.
                    scene.Entities.Clear();
                    scene.DrawBuilding(new ViewDisplayState(), PrilaFens.WinMain.MBuilding, 1, false);
                    scene.FinalizeUpdate();
                    scene.Invalidate();
                    return;
                }

                // These sentinels lie outside any real coordinate, so the first Min and Max calls
                // take the data values.
                double xmin = 9E20;
                double xmax = -9E20;

                double ymin = 9E20;
                double ymax = -9E20;

                // Only curve entities contribute to the extent; other exploded entities are
                // translated but never measured.
                var xv = entArr.Where(x => x is ICurve).Cast<ICurve>().SelectMany(b => new double[] { b.StartPoint.X, b.EndPoint.X }).ToArray();
                var yv = entArr.Where(x => x is ICurve).Cast<ICurve>().SelectMany(b => new double[] { b.StartPoint.Y, b.EndPoint.Y }).ToArray();

                if (CollectionChecks.HasItems(xv))
                {
                    xmin = Math.Min(xmin, xv.Min());
                    xmax = Math.Max(xmax, xv.Max());
                }
                else
                {
                    // With no curves the extent falls back to -1000 to 1000 on each axis, which
                    // centres to 0, so nothing is moved.
                    xmin = -1E3; xmax = +1E3;
                }

                if (CollectionChecks.HasItems(yv))
                {
                    ymin = Math.Min(ymin, yv.Min());
                    ymax = Math.Max(ymax, yv.Max());
                }
                else
                {
                    ymin = -1E3; ymax = 1E3;
                }

                if (xmin == 9E20 || xmax == -9E20)
                {
                    xmin = 0;
                    xmax = 0;
                }

                if (ymin == 9E20 || ymax == -9E20)
                {
                    ymin = 0.0;
                    ymax = 0.0;
                }

                // The midpoint is rounded to whole units, but it is replaced by the minimum
                // whenever curve points exist.
                var translateXxc = Math.Round((xmin + xmax) / 2, 0);
                var translateYxc = Math.Round((ymin + ymax) / 2, 0);

                if (xv != null && CollectionChecks.HasItems(xv))
                {
                    // The shift uses the smallest curve X and Y. Curves spanning X 100 to 500 and
                    // Y 20 to 80 move by (-100, -20), so their lower-left corner lands at (0, 0).
                    translateXxc = xv.Min();
                }
                if (yv != null && CollectionChecks.HasItems(yv))
                {
                    translateYxc = yv.Min();
                }
                // Every exploded entity is shifted by the same amount, including those not counted
                // in the extent, so the layout stays together.
                foreach (var ent in entArr)
                    ent.Translate(-translateXxc, -translateYxc, 0);

                // The merged resources and the shifted entities are given to the view model, so
                // later inserts use this processed drawing.
                dc.SetTextStyles(scene.TextStyles.ToArray());
                dc.SetLinePatterns(scene.LineTypes.ToArray());
                dc.SetLayers(scene.Layers.ToArray());
                dc.SetEntities(entArr);

                dc.Insert(scene, true, false, true, false);
            }

            // The building is drawn last so it appears over the inserted drawing, and
            // FinalizeUpdate runs before the repaint.
            scene.DrawBuilding(new ViewDisplayState(), PrilaFens.WinMain.MBuilding, 1, false);

            scene.FinalizeUpdate();

            scene.Invalidate();
        }
    }
}
