/*
 * Shows a drawing bound to a DrawingViewModel inside a 3D scene and overlays the building model on
 * top of it. DataContext changes, scene load and building events all lead to RebuildScene or
 * OnBuildingChanged, which call LoadDrawing. LoadDrawing either inserts the view model's existing
 * block, or runs an external process that fills a shared memory map, reads the drawing back,
 * shifts it and stores it on the view model. After each load, a deferred dispatcher callback zooms
 * to fit unless the one-shot fitOnRefresh flag was cleared. Clicks write a picked point into the
 * view model's editors, while the two selection modes instead tag or clear entity data.
 */
namespace App.Scenarios {
    using PrilaFens;
    using Fluent;
    using GongSolutions.Wpf.DragDrop;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.IO.MemoryMappedFiles;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Xceed.Wpf.AvalonDock.Layout;
    using Xceed.Wpf.Toolkit;

    public sealed partial class DrawingView : UserControl
	{
        internal Func<int> ResetCallback;
        internal bool TagSelectionEnabled = false;
        internal bool ClearSelectionEnabled = false;
        /// <summary>
        /// Holds the first EntityData seen for each entity that was tagged or cleared. Later
        /// selections of the same entity do not overwrite it, so the value stored is the one from
        /// before any tagging.
        /// </summary>
        internal Dictionary<devDept.Eyeshot.Entities.Entity, object> originalEntityData = new Dictionary<devDept.Eyeshot.Entities.Entity, object>();
        /// <summary>
        /// One-shot flag read by the deferred fit callbacks. When false, the next callback skips
        /// ZoomFit and sets it back to true, so only a single refresh keeps the current camera.
        /// </summary>
        bool fitOnRefresh = true;

        // constructor
        public DrawingView()
		{
            this.InitializeComponent();
            System.Windows.Input.Cursor arrow = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("General/Arrow.cur", UriKind.Relative)).Stream);
            this.Cursor = arrow;
            this.Scene.InitializeScene += this.OnSceneInitialized;
            this.Scene.Loaded += this.OnSceneLoaded;
            // Any new DataContext (view model) triggers a full rebuild. A context that is not a
            // DrawingViewModel leaves the scene empty.
            this.DataContextChanged += (e, p) => this.RebuildScene();
            this.Scene.MouseLeftButtonDown += this.OnSceneMouseDown;
            this.Scene.DaSelectionChanged += (e, p) => {
                // Selection changes are ignored unless one of the two selection modes is on. In
                // that case the handler rewrites the entity data instead of using normal
                // interaction.
                if (!this.TagSelectionEnabled && !this.ClearSelectionEnabled) return;
                if (p != null) {
                    bool isViewsUpdated = false;
                    foreach (devDept.Eyeshot.Entities.Entity entity in p.Where(item => item is devDept.Eyeshot.Entities.Entity)) {
                        if (TagSelectionEnabled) {
                            // TagSelectionEnabled is tested first, so if both flags are set,
                            // entities are tagged rather than cleared.
                            if (!originalEntityData.ContainsKey(entity)) originalEntityData[entity] = entity.EntityData;
                            entity.EntityData = new EntityTag();
                            isViewsUpdated = true;
                        } else if (ClearSelectionEnabled) {
                            if (!originalEntityData.ContainsKey(entity)) originalEntityData[entity] = entity.EntityData;
                            entity.EntityData = null;
                            isViewsUpdated = true;
                        }
                    }
                    if (isViewsUpdated) {
                        // Clearing fitOnRefresh keeps the user's view while the scene redraws with
                        // the changed entity data. Incrementing Counter lets the view model record
                        // that its entities changed.
                        fitOnRefresh = false;
                        if (this.DataContext is DrawingViewModel context_i) context_i.Counter.SetValue(context_i.Counter.GetValue() + 1);
                        this.OnBuildingChanged(null, null);
                    }
                }
            };
            // A fresh, empty snap index is assigned here and again on each rebuild, so snapping
            // never refers to entities from an earlier load.
            this.Scene.SnapIndex = new SnapIndex(false);
            this.Scene.IsInteractive = true;

            //refreshViews
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(PrilaFens.WinMain.Building, "daSectionCutsUpdated", this.OnBuildingChanged);
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(PrilaFens.WinMain.Building, "daJointUpdated", this.OnBuildingChanged);
            WeakEventManager<IF.IPropertyEntryList, ItemsChangedArgs>.AddHandler(PrilaFens.WinMain.Building.CM, "daTensionInfoUpdated", this.OnChangeNotified);
        }


        private void OnLoaded(object e, RoutedEventArgs p) {
            try {
                // Window.GetWindow returns null when the control is not hosted in a window; the
                // resulting exception is swallowed and no closing hook is added.
                Window.GetWindow(this).Closing += this.OnWindowClosing;
            } catch { }
        }


        internal void RefreshSelectionState() {
            // Must be called after either selection flag changes. Turning interaction off also
            // sends OnBuildingChanged down its RebuildScene branch.
            this.Scene.IsInteractive = !this.TagSelectionEnabled && !this.ClearSelectionEnabled;
        }


        private void OnWindowClosing(object e, CancelEventArgs p) {
            WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(PrilaFens.WinMain.Building, "daSectionCutsUpdated", this.OnBuildingChanged);
            WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(PrilaFens.WinMain.Building, "daJointUpdated", this.OnBuildingChanged);
            WeakEventManager<IF.IPropertyEntryList, ItemsChangedArgs>.RemoveHandler(PrilaFens.WinMain.Building.CM, "daTensionInfoUpdated", this.OnChangeNotified);
        }


        /// <summary>
        /// RebuildScene already queues its own fit callback, and this method queues a second one at
        /// ContextIdle. That priority runs the callback after pending layout and render work. Any
        /// exception is swallowed.
        /// </summary>
        internal void RefreshAndFit() {
            try {
                this.RebuildScene();
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    if (this.fitOnRefresh) {
                        this.Scene.ZoomFit();
                    } else {
                        this.fitOnRefresh = true;
                    }
                    this.Scene.Invalidate();
                }), DispatcherPriority.ContextIdle);
            } catch { }
        }

        private void OnSceneMouseDown(object e, MouseButtonEventArgs p) {
            // In the selection modes, clicks only select; they must not move the point.
            if (this.TagSelectionEnabled || this.ClearSelectionEnabled) return;
            if (this.DataContext is DrawingViewModel context_i) {
                // GetLastPoint returns null when the click did not hit anything, and then nothing
                // changes.
                devDept.Geometry.Point3D line = this.Scene.GetLastPoint();
                if (line != null) {
                    // The view model's transform is cloned before being inverted so its stored
                    // transform is not changed. The inverse maps the scene point back into drawing
                    // coordinates. For example, with a translation of (100, 50), a scene point of
                    // (130, 70) becomes (30, 20), and the editors then get -30 and -20.
                    devDept.Geometry.Transformation rotationMatrix = context_i.BuildTransform().Clone() as devDept.Geometry.Transformation; rotationMatrix.Invert();
                    devDept.Geometry.Point3D point = line.Clone() as devDept.Geometry.Point3D; point.TransformBy(rotationMatrix);
                    context_i.CreateXEditor().Value = -point.X; context_i.CreateYEditor().Value = -point.Y;
                    // The stop point is added before Commit so the edit becomes one labelled undo
                    // step. ResetCallback must already be assigned, and its return value is not
                    // used.
                    PrilaFens.WinMain.MBuilding.GetSource().GetHistory().AddStopPoint(StringTable.chi(-1281011758));
                    PrilaFens.WinMain.MBuilding.GetSource().GetHistory().Commit();
                    this.ResetCallback();
                    this.RebuildScene();
                }
            }
        }


        /// <summary>
        /// Has two paths. With interaction off, it does a full RebuildScene. Otherwise it clears
        /// and reloads directly, without RebuildScene's try/catch, so load errors reach whoever
        /// raised the event.
        /// </summary>
        internal void OnBuildingChanged(object e, EventArgs p) {
            if (this.Scene == null) return;
            this.Scene.SnapIndex = new SnapIndex(false);
            if (!this.Scene.IsInteractive) {
                this.RebuildScene();
                this.Scene.Invalidate();
                return;
            }

            if (this.DataContext != null) {
                if (this.DataContext is DrawingViewModel context_i) {
                    this.Scene.Clear();
                    this.LoadDrawing(context_i);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        if (this.fitOnRefresh) {
                            this.Scene.ZoomFit();
                        } else {
                            this.fitOnRefresh = true;
                        }
                        this.Scene.Invalidate();
                    }), DispatcherPriority.ContextIdle);
                    // FinalizeUpdate runs right away, before the queued fit and redraw callback.
                    this.Scene.FinalizeUpdate();
                }
            }
        }

        internal void OnChangeNotified(object e, ItemsChangedArgs p) {
        }


        /// <summary>
        /// Sets up the scene once: XY working plane, no wait cursor, and a gold first layer.
        /// Rotation is a trackball on the right button around the origin, pan uses the middle
        /// button, and zoom uses Ctrl plus the middle button.
        /// </summary>
        protected void OnSceneInitialized(object e, EventArgs p) {
            this.Scene.SetWorkingPlane(devDept.Geometry.Plane.XY);
            this.Scene.WaitCursorMode = devDept.Eyeshot.waitCursorType.Off;
            this.Scene.Layers[0].Color = System.Drawing.Color.Gold;

            // The grid sits 200 units below the XY plane where the drawing lies, with its normal
            // pointing up along Z.
            this.Scene.GetGrid().Plane = new devDept.Geometry.Plane(new devDept.Geometry.Point3D(0, 0, -200), new devDept.Geometry.Vector3D(0, 0, 1));
            this.Scene.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;
            this.Scene.Viewports[0].Rotate = new devDept.Eyeshot.RotateSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Right, devDept.Eyeshot.modifierKeys.None), 1.0, false, 1.0, devDept.Eyeshot.rotationType.Trackball, devDept.Eyeshot.rotationCenterType.Point, new devDept.Geometry.Point3D(0, 0, 0));
            this.Scene.Viewports[0].Pan = new devDept.Eyeshot.PanSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.None), 1, true);
            this.Scene.Viewports[0].Zoom = new devDept.Eyeshot.ZoomSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.Control), 1, true, devDept.Eyeshot.zoomStyleType.Linear, false, 1.0, System.Drawing.Color.Orange, devDept.Eyeshot.Camera.perspectiveFitType.Width, true, 5);
            this.Scene.Shaded.ShadowMode = devDept.Graphics.shadowType.None;
            this.Scene.Shaded.ShowInternalWires = false;
            this.Scene.Shaded.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.SingleColor;
            this.Scene.Shaded.EdgeColor = System.Drawing.Color.Black;
            this.Scene.Shaded.ShowEdges = true;
        }

        private void OnSceneLoaded(object e, RoutedEventArgs p) {
            try {
                this.RebuildScene();
            } catch { }
        }

        /// <summary>
        /// Clears the scene, loads the current view model, queues the deferred fit and redraw, and
        /// finalizes. Any exception is swallowed, leaving the scene cleared or only partly loaded.
        /// </summary>
        internal void RebuildScene() {
            if (this.Scene == null) return;
            this.Scene.Clear();
            this.Scene.SnapIndex = new SnapIndex(false);
            try {
                if (this.DataContext != null) {
                    if (this.DataContext is DrawingViewModel context_i) {
                        this.LoadDrawing(context_i);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            if (this.fitOnRefresh) {
                                this.Scene.ZoomFit();
                            } else {
                                this.fitOnRefresh = true;
                            }
                            this.Scene.Invalidate();
                        }), DispatcherPriority.ContextIdle);
                        this.Scene.FinalizeUpdate();
                    }
                }
            } catch { }
        }


        /// <summary>
        /// If the view model already has a block, it is inserted as it is. Otherwise the drawing is
        /// produced by XPF.exe and passed back through a shared memory map.
        /// </summary>
        private void LoadDrawing(DrawingViewModel e) {
            if (e.GetBlock() != null) {
                e.Insert(this.Scene, true, false, true, false);
            } else {
                // Every scene collection is emptied before it is filled from the deserialized
                // data, so nothing from an earlier load remains.
                this.Scene.Entities.Clear();
                this.Scene.Labels.Clear();
                this.Scene.Blocks.Clear();
                this.Scene.LineTypes.Clear();
                this.Scene.TextStyles.Clear();
                this.Scene.Layers.Clear();
                // The named map holds up to 50,000,000 bytes and is reused if it already exists.
                // WaitForExit blocks this thread until the process, given the view model's
                // caption, has finished writing to the map.
                MemoryMappedFile memoryMappedFile = MemoryMappedFile.CreateOrOpen("StringData", 50000000, MemoryMappedFileAccess.ReadWrite);
                Process process = new Process {
                    StartInfo = {FileName = "XPF.exe", Arguments = e.GetCaption(), UseShellExecute = false, CreateNoWindow = true}
                }; process.Start(); process.PriorityClass = ProcessPriorityClass.High; process.WaitForExit();
                devDept.Eyeshot.Entities.Entity[] exploded = null;
                try {
                    // Any failure from here on, whether reading, deserializing or filling
                    // collections, jumps to the fallback below.
                    MemoryMappedViewStream memoryMappedViewStream = memoryMappedFile.CreateViewStream();
                    BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
                    XPF.XPFData data = (XPF.XPFData)binaryFormatter.Deserialize(memoryMappedViewStream);
                    memoryMappedViewStream.Dispose(); memoryMappedFile.Dispose();

                    foreach (devDept.Eyeshot.LinePattern linePattern in data.LinePatterns) this.Scene.LineTypes.Add(linePattern);
                    foreach (devDept.Eyeshot.TextStyle textStyle in data.TextStyles) this.Scene.TextStyles.Add(textStyle);
                    foreach (devDept.Eyeshot.Layer layer in data.Layers) this.Scene.Layers.Add(layer);
                    foreach (devDept.Eyeshot.Block block in data.Blocks) this.Scene.Blocks.Add(block);
                    // Null entities are skipped, and each Add has its own try, so one entity that
                    // cannot be added does not drop the rest.
                    foreach (devDept.Eyeshot.Entities.Entity entity in data.Entities.Where(ind => ind != null).ToArray()) {
                        try {
                            this.Scene.Entities.Add(entity);
                        } catch { }
                    }
                    // The exploded entities are kept and the scene list is cleared. They are
                    // inserted later through the view model, after being shifted.
                    exploded = this.Scene.Entities.Explode(false);
                    this.Scene.Entities.Clear();
                } catch {
                    // Fallback path: draws only the building, then returns without storing
                    // anything on the view model.
                    this.Scene.Entities.Clear();
                    this.Scene.DrawBuilding(new ViewDisplayState(), PrilaFens.WinMain.MBuilding, 1, false);
                    this.Scene.FinalizeUpdate();
                    this.Scene.Invalidate();
                    return;
                }

                // Bounds are taken only from curve start and end points, so entities that are not
                // curves do not affect the offset.
                double minX = 9e20, maxX = -9e20;
                double minY = 9e20, maxY = -9e20;
                double[] xCoords = exploded.Where(entity => entity is devDept.Eyeshot.Entities.ICurve).Cast<devDept.Eyeshot.Entities.ICurve>().Select(curve => new double[] { curve.StartPoint.X, curve.EndPoint.X }).SelectMany(values => values).ToArray();
                double[] yCoords = exploded.Where(entity => entity is devDept.Eyeshot.Entities.ICurve).Cast<devDept.Eyeshot.Entities.ICurve>().Select(curve => new double[] { curve.StartPoint.Y, curve.EndPoint.Y }).SelectMany(values => values).ToArray();
                if (xCoords.Any()) {
                    minX = Math.Min(minX, xCoords.Min());
                    maxX = Math.Max(maxX, xCoords.Max());
                } else {
                    // With no curves, the range defaults to -1000 to 1000, and its midpoint of 0
                    // means no shift.
                    minX = -1000;
                    maxX = 1000;
                }
                if (yCoords.Any()) {
                    minY = Math.Min(minY, yCoords.Min());
                    maxY = Math.Max(maxY, yCoords.Max());
                } else {
                    minY = -1000;
                    maxY = 1000;
                }
                if (minX == 9e20 || maxX == -9e20) {
                    minX = 0; maxX = 0;
                }
                if (minY == 9e20 || maxY == -9e20) {
                    minY = 0; maxY = 0;
                }
                double offsetX = Math.Round((minX + maxX) / 2.0, 0);
                double offsetY = Math.Round((minY + maxY) / 2.0, 0);
                // When curves exist, the midpoint is replaced by the minimum. For example, curve X
                // endpoints of 250, 900 and 400 give offsetX 250, and the drawing then spans 0 to
                // 650.
                if (xCoords != null && xCoords.Any()) offsetX = xCoords.Min();
                if (yCoords != null && yCoords.Any()) offsetY = yCoords.Min();
                // Every exploded entity, curve or not, gets the same shift, so their relative
                // positions stay the same. Z is not changed.
                foreach (var po in exploded) po.Translate(-offsetX, -offsetY, 0);
                // Styles, patterns, layers and the shifted entities are handed to the view model,
                // which then inserts them with the same Insert call as the block path. Blocks are
                // not passed on.
                e.SetTextStyles(this.Scene.TextStyles.ToArray());
                e.SetLinePatterns(this.Scene.LineTypes.ToArray());
                e.SetLayers(this.Scene.Layers.ToArray());
                e.SetEntities(exploded);
                e.Insert(this.Scene, true, false, true, false);
            }

            // Both paths end by drawing the building over the drawing, then finalizing and
            // redrawing.
            this.Scene.DrawBuilding(new ViewDisplayState(), PrilaFens.WinMain.MBuilding, 1, false);
            this.Scene.FinalizeUpdate();
            this.Scene.Invalidate();
        }
    }
}
