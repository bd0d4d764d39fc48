/*
 * A WPF user control that hosts an Eyeshot 3D scene and draws a closed wireframe surface from a
 * set of curves. The curves arrive in the DataContext as a tuple, and the same tuple gives the
 * scaling factors. RebuildScene clears the scene and redraws everything: the axes and labels, then
 * one of two overlays chosen by extraready, then the curve mesh, then a cyan highlight of the
 * curve whose key equals selectedAngle. A DataContext change, the Loaded event and two weakly
 * subscribed building events all lead into RebuildScene, and RefreshScene adds a delayed
 * zoom-to-fit. Failures inside the rebuild are swallowed, so a bad input leaves a partly drawn
 * scene and no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace App.Views
{
    public sealed partial class ScenePanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Chooses which overlay RebuildScene draws: when true, the two axial annotations and the
        /// polar outline; when false, the start-force lines and label.
        /// </summary>
        internal bool extraready;
        /// <summary>
        /// Entities added by HighlightSelectedLevel, kept so that the next call can take them out
        /// of the scene before it draws a new highlight.
        /// </summary>
        List<devDept.Eyeshot.Entities.Entity> extras = new List<devDept.Eyeshot.Entities.Entity>();
        // Scaling factors
        internal (double axialScalingFactor, double forceScalingFactor, double separationScalingFactor, Dictionary<double, List<(double, double, double)>> diagramData) diagramData;

        /// <summary>
        /// Start-force overlay data. Its points are mapped with Z to scene X, Y to scene Y and
        /// negated X to scene Z, each times its scaling factor.
        /// </summary>
        internal (double startforce, devDept.Geometry.Point3D startLocation, devDept.Geometry.Point3D endLocation) startforce;

        /// <summary>
        /// Outline points for the polar region. The angle is in degrees and the radius is used as
        /// given, with no scaling factor.
        /// </summary>
        internal (int gridLine, double angle, double radius)[] polarPoints;
        /// <summary>Whether the results shown are moments, whose polarPoints are read as a polar diagram; forces leave it off.</summary>
        internal bool polarMode;
        /// <summary>
        /// Compression annotation. Its point is mapped with Y to scene X and Z to scene Y; the
        /// shared drawing height comes from X.
        /// </summary>
        internal (double axial, devDept.Geometry.Point3D axialLocation) leftAnnotation;
        internal (double axial, devDept.Geometry.Point3D axialLocation) rightAnnotation;
        /// <summary>
        /// Compared with exact double equality against the dictionary keys in
        /// HighlightSelectedLevel, so it must equal a key exactly to highlight anything.
        /// </summary>
        internal double selectedAngle;

        // Handler for DataContextChanged event
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When DataContext becomes null, the old diagramData is kept, but RebuildScene then
            // skips all drawing, so the scene is left empty.
            if (DataContext != null)
            {
                // The explicit cast throws InvalidCastException for a DataContext of any other
                // type, and this happens outside RebuildScene's try block.
                diagramData = ((double axialScalingFactor, double forceScalingFactor, double separationScalingFactor, Dictionary<double, List<(double, double, double)>> diagramData))DataContext;
            }
            
            // Runs on every change, including a change to null, so the old entities are always
            // cleared.
            RebuildScene();
        }
        internal void RefreshScene()
        {
            // Any exception from the rebuild or from queuing the zoom is swallowed here.
            try
            {
                // Code to update the Eyeshot model
                RebuildScene();
                // Delayed zoom operation
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // Queued on the application dispatcher at Render priority, so it runs
                        // after this method returns. It also runs after the ZoomFit(15) inside
                        // RebuildScene, so this fit with no margin argument is the one left on
                        // screen.
                        scene.ZoomFit();
                        scene.Refresh();
                    }
                ),
                    System.Windows.Threading.DispatcherPriority.Render, null);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Wiring order matters: scene is used right after InitializeComponent, so every handler is
        /// attached after that call.
        /// </summary>
        public ScenePanel()
        {
            InitializeComponent();
            // The custom cursor is read from a relative resource URI when the control is built.
            var cursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("Resources/pointer.cur", UriKind.Relative)).Stream);
            Cursor = cursor;
            // The view settings are applied in OnInitializeScene, and the first drawing happens
            // once the scene raises Loaded.
            this.scene.InitializeScene += OnInitializeScene;
            this.scene.Loaded += UserControl1_Loaded;
            // Handle DataContextChanged event
            DataContextChanged += OnDataContextChanged;
            this.scene.SnapIndex = new SnapIndex(false);
            // WeakEventManager subscriptions let the building raise these events without holding a
            // strong reference to this panel. Both events lead to the same full rebuild.
            System.Windows.WeakEventManager<BuildingModel, EventArgs>.AddHandler(PrilaFens.WinMain.Building, "SelectionChanged", OnBuildingChanged);
            System.Windows.WeakEventManager<BuildingModel, EventArgs>.AddHandler(PrilaFens.WinMain.Building, "propsChanged", OnBuildingChanged);
        }

        /// <summary>
        /// Resets the snap index, rebuilds the whole scene and repaints right away, with no delayed
        /// zoom.
        /// </summary>
        internal void OnBuildingChanged(object sender, EventArgs e)
        {
            // Guards against the events arriving while scene is not set.
            if (scene == null)
            {
                return;
            }
            scene.SnapIndex = new SnapIndex(false);
            RebuildScene();
            scene.Refresh();
        }

        internal void OnSceneEvent(object sender, PropertyChangeArgs e)
        {
        }

        /// <summary>
        /// Sets the viewport behaviour once, when the scene initializes. The later rebuilds only
        /// replace entities and labels and do not touch these settings.
        /// </summary>
        protected void OnInitializeScene(object sender, EventArgs e)
        {
            // Viewport mouse mapping: the middle button rotates (turntable, about the screen
            // centre), Shift plus middle pans, and Ctrl plus middle zooms about a pivot point.
            scene.SetWorkingPlane(devDept.Geometry.Plane.XY);

            scene.WaitCursorMode = devDept.Eyeshot.waitCursorType.None;
            scene.CreateControl();

            scene.GetGrid().Visible = false;

            scene.Viewports[0].Rotate = new devDept.Eyeshot.RotateSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.None),
                                                                       1, true, 1, devDept.Eyeshot.rotationType.Turntable, devDept.Eyeshot.rotationCenterType.ScreenCenter, new devDept.Geometry.Point3D(0, 0, 0));

            scene.Viewports[0].Pan = new devDept.Eyeshot.PanSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.Shift),
                                                                         1, true);

            scene.Viewports[0].Zoom = new devDept.Eyeshot.ZoomSettings(new devDept.Eyeshot.MouseButton(devDept.Eyeshot.mouseButtonsZPR.Middle, devDept.Eyeshot.modifierKeys.Ctrl), 1, true,
                                                                  devDept.Eyeshot.zoomStyleType.PivotPoint, false, 1, System.Drawing.Color.Orange, devDept.Eyeshot.Camera.perspectiveFitType.Static, true, 5);

            // Perspective projection with shaded display. Entities below SmallSize are hidden
            // while the view is being manipulated.
            scene.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;
            scene.DisplayMode = devDept.Eyeshot.displayType.Shaded;
            scene.HideSmall = true;
            scene.SmallSize = 4;
            scene.Entities.FrontFacingOnly = true;

            // Every display mode gets the same black single-colour edges at 0.5 thickness and all
            // silhouettes. Only Rendered has realistic shadows; Shaded has none.
            scene.Rendered.ShadowMode = devDept.Graphics.shadowType.Realistic;
            scene.Rendered.EdgeThickness = 0.5f;
            scene.Rendered.ShowInternalWires = false;
            scene.Rendered.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.OneColor;
            scene.Rendered.EdgeColor = System.Drawing.Color.Black;
            scene.Rendered.ShowEdges = true;
            scene.Rendered.SilhouettesDrawingMode = devDept.Eyeshot.silhouettesDrawingType.AllSilhouettes;
            scene.Rendered.SilhouetteThickness = 1;

            scene.Shaded.ShadowMode = devDept.Graphics.shadowType.None;
            scene.Shaded.EdgeThickness = 0.5f;
            scene.Shaded.ShowInternalWires = false;
            scene.Shaded.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.OneColor;
            scene.Shaded.EdgeColor = System.Drawing.Color.Black;
            scene.Shaded.ShowEdges = true;
            scene.Shaded.SilhouettesDrawingMode = devDept.Eyeshot.silhouettesDrawingType.AllSilhouettes;
            scene.Shaded.SilhouetteThickness = 1;

            scene.Flat.EdgeThickness = 0.5f;
            scene.Flat.ShowInternalWires = false;
            scene.Flat.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.OneColor;
            scene.Flat.EdgeColor = System.Drawing.Color.Black;
            scene.Flat.ShowEdges = true;
            scene.Flat.SilhouettesDrawingMode = devDept.Eyeshot.silhouettesDrawingType.AllSilhouettes;
            scene.Flat.SilhouetteThickness = 1;

            scene.HiddenLines.EdgeThickness = 0.5f;
            scene.HiddenLines.ShowInternalWires = false;
            scene.HiddenLines.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.OneColor;
            scene.HiddenLines.EdgeColor = System.Drawing.Color.Black;
            scene.HiddenLines.ShowEdges = true;
            scene.HiddenLines.SilhouettesDrawingMode = devDept.Eyeshot.silhouettesDrawingType.AllSilhouettes;
            scene.HiddenLines.SilhouetteThickness = 1;
            // Hidden-line mode also turns lighting off.
            scene.HiddenLines.Lighting = false;
            scene.Wireframe.EdgeThickness = 0.5f;
            scene.Wireframe.ShowInternalWires = false;
            scene.Wireframe.EdgeColorMethod = devDept.Eyeshot.edgeColorMethodType.OneColor;
            scene.Wireframe.EdgeColor = System.Drawing.Color.Black;
            scene.Wireframe.ShowEdges = true;
            scene.Wireframe.SilhouettesDrawingMode = devDept.Eyeshot.silhouettesDrawingType.AllSilhouettes;
            scene.Wireframe.SilhouetteThickness = 1;

            scene.GetViewCubeIcon().Size = 120;
        }

        /// <summary>
        /// First drawing once the scene has loaded; any failure is swallowed.
        /// </summary>
        private void UserControl1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RebuildScene();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears all entities and labels first, so each call is a full redraw rather than an
        /// incremental one. Drawing happens only when DataContext is not null. Inside the try, an
        /// exception stops the redraw where it happens, so later parts such as the highlight, the
        /// ZoomFit and the Refresh are skipped.
        /// </summary>
        internal void RebuildScene()
        {
            scene.Entities.Clear();
            scene.Labels.Clear();
            // The standard symbols are re-added after the clear, before anything else is drawn.
            AnalysisDrawing.EnsureStandardSymbols(scene);
            scene.SnapIndex = new SnapIndex(false);
            try
            {
                if (DataContext != null)
                {
                    // Picks the key with the smallest absolute value. For keys {10, 80, 170}, the
                    // absolute values are 10, 80 and 170, so the key is 10. An empty dictionary
                    // makes First throw, and the catch ends the rebuild.
                    double nearestZero = diagramData.diagramData.Keys.Select(k => (k, Math.Abs(k))).OrderBy(t => t.Item2).First().Item1;
                    double xExtent = diagramData.diagramData[nearestZero].Max(b => b.Item3);
                    // Picks the key closest to 90; for the same keys this is 80, since |80-90| =
                    // 10. The curve's largest Item2 then sizes the scene Y axis.
                    double nearestNinety = diagramData.diagramData.Keys.Select(k => (k, Math.Abs(k - 90))).OrderBy(t => t.Item2).First().Item1;
                    double yExtent = diagramData.diagramData[nearestNinety].Max(b => b.Item2);
                    // Axis length multipliers: the X and axial lines use 1.2, and the Y line uses
                    // 1.4. Every axis label sits a further 1.2 times beyond the end of its line.
                    double extent = 1.2;
                    double forceScale = 1.4;
                    float fsize = 12;
                    float s2 = 10;
                    // This uses the curve whose key is closest to 0, as the X axis sizing does.
                    // The label drop is one sixtieth of
                    // the axial span of that curve, so a span of -600 to 600 gives 20.
                    double height = Math.Abs(diagramData.diagramData[nearestZero].Max(b => b.Item1) - diagramData.diagramData[nearestZero].Min(b => b.Item1)) / 60.0;
                    if (extraready)
                    {
                        // Both annotations and the polar outline are drawn at the height taken
                        // from the right annotation's X, or the left one's when the right is not
                        // set, scaled by the axial factor.
                        double level = (rightAnnotation.axialLocation ?? leftAnnotation.axialLocation).X * diagramData.axialScalingFactor;
                        var ttext1 = '●';
                        // Each present annotation adds a dot at its point, a value label one
                        // height lower, and a thick black line from the axis (0, 0, level) out to
                        // the point.
                        if (leftAnnotation.axialLocation != (devDept.Geometry.Point3D)null)
                        {
                            var r = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(leftAnnotation.axialLocation.Y * diagramData.separationScalingFactor, leftAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level), ttext1.ToString(), new System.Drawing.Font("Arial", s2), System.Drawing.Color.Black, System.Drawing.ContentAlignment.MiddleCenter);
                            scene.Labels.Add(r);
                            // The axial value is divided by 100000 and rounded to two decimals, so
                            // 1234567 is shown as 12.35.
                            var c3 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(leftAnnotation.axialLocation.Y * diagramData.separationScalingFactor, leftAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level - height), "Max Axial Compression: " + Math.Round(leftAnnotation.axial / 100000, 2).ToString() + "kk", new System.Drawing.Font("Arial", s2), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
                            scene.Labels.Add(c3);
                            var line1 = new devDept.Eyeshot.Entities.Line(0, 0, level, leftAnnotation.axialLocation.Y * diagramData.separationScalingFactor, leftAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level);
                            line1.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line1.Color = System.Drawing.Color.Black;
                            line1.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line1.LineWeight = 3;
                            scene.Entities.Add(line1);
                        }
                        // Same drawing as the left annotation, labelled as tension.
                        if (rightAnnotation.axialLocation != (devDept.Geometry.Point3D)null)
                        {
                            var s1 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(rightAnnotation.axialLocation.Y * diagramData.separationScalingFactor, rightAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level), ttext1.ToString(), new System.Drawing.Font("Arial", s2), System.Drawing.Color.Black, System.Drawing.ContentAlignment.MiddleCenter);
                            scene.Labels.Add(s1);
                            var c2 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(rightAnnotation.axialLocation.Y * diagramData.separationScalingFactor, rightAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level - height), "Max Axial Tension: " + Math.Round(rightAnnotation.axial / 100000, 2).ToString() + "kk", new System.Drawing.Font("Arial", s2), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
                            scene.Labels.Add(c2);
                            var line12 = new devDept.Eyeshot.Entities.Line(0, 0, level, rightAnnotation.axialLocation.Y * diagramData.separationScalingFactor, rightAnnotation.axialLocation.Z * diagramData.forceScalingFactor, level);
                            line12.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line12.Color = System.Drawing.Color.Black;
                            line12.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line12.LineWeight = 3;
                            scene.Entities.Add(line12);
                        }
                        // Only drawn when polarPoints is set. An empty array throws on list[0],
                        // and the catch ends the rebuild.
                        if (polarPoints != null)
                        {
                            // Polar to Cartesian conversion in the XY plane. For example, angle 90
                            // and radius 2 give about (0, 2, 0).
                            var list = polarPoints.Select(x => new devDept.Geometry.Point3D(x.radius * Math.Cos(x.angle * Math.PI / 180), x.radius * Math.Sin(x.angle * Math.PI / 180), 0)).ToList();
                            // Repeating the first point closes the path, so it can bound a Region.
                            list.Add(list[0]);
                            var region = new devDept.Eyeshot.Entities.Region(new devDept.Eyeshot.Entities.LinearPath(list));
                            // The region is built at Z = 0 and then lifted to the annotation
                            // level.
                            region.Translate(0, 0, level);
                            region.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            region.Color = System.Drawing.Color.FromArgb(255, 0, 255, 255);
                            region.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            region.LineWeight = 3;
                            scene.Entities.Add(region);

                        }

                    }
                    else
                    {
                        // Green line from the origin to the scaled start point. Scene Z is the
                        // negated X, times the axial factor.
                        var linea = new devDept.Eyeshot.Entities.Line(0, 0, 0, startforce.startLocation.Z * diagramData.separationScalingFactor, startforce.startLocation.Y * diagramData.forceScalingFactor, -startforce.startLocation.X * diagramData.axialScalingFactor);
                        linea.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                        linea.Color = System.Drawing.Color.Green;
                        linea.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                        linea.LineWeight = 3;
                        scene.Entities.Add(linea);
                        // The start-force value is rounded to four decimals and placed one height
                        // below the start point.
                        var mtext = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(startforce.startLocation.Z * diagramData.separationScalingFactor, startforce.startLocation.Y * diagramData.forceScalingFactor, -startforce.startLocation.X * diagramData.axialScalingFactor - height), $"Start Force: {Math.Round(this.startforce.startforce, 4)}", new System.Drawing.Font("Arial", s2), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
                        scene.Labels.Add(mtext);
                        // This line maps its end point's X with negation, like its start
                        // point.
                        var line1 = new devDept.Eyeshot.Entities.Line(startforce.startLocation.Z * diagramData.separationScalingFactor, startforce.startLocation.Y * diagramData.forceScalingFactor, -startforce.startLocation.X * diagramData.axialScalingFactor, startforce.endLocation.Z * diagramData.separationScalingFactor, startforce.endLocation.Y * diagramData.forceScalingFactor, -startforce.endLocation.X * diagramData.axialScalingFactor);
                        line1.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                        // A value above 1.00 turns the line red; exactly 1.00 or less leaves it
                        // orange.
                        if (startforce.startforce > 1.00)
                        {
                            line1.Color = System.Drawing.Color.Red;
                        }
                        else
                        {
                            line1.Color = System.Drawing.Color.Orange;
                        }
                        line1.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                        line1.LineWeight = 5;
                        scene.Entities.Add(line1);
                    }
                    // Curves are ordered by key. The lowest-key curve is appended again, so the
                    // connecting lines close the surface back on itself.
                    var diagramData1 = diagramData.diagramData.OrderBy(b => b.Key).Select(b => (b.Key, b.Value)).ToList();

                    diagramData1.Add(diagramData1.First());
                    // Axial values of the last and first points of the lowest-key curve. They set
                    // the scene Z axis line and the positions of the "Axial" and "I End" labels.
                    var right = diagramData1[0].Item2.Last().Item1;
                    var left = diagramData1[0].Item2.First().Item1;
                    // X axis spans ±xExtent·1.2, so an xExtent of 100 gives a line from -120 to
                    // 120 and labels at ±144.
                    var line01 = new devDept.Eyeshot.Entities.Line(-xExtent * extent, 0, 0, xExtent * extent, 0, 0);
                    line01.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    line01.Color = System.Drawing.Color.Red;
                    scene.Entities.Add(line01);
                    // Y axis spans ±yExtent·1.4, with labels at ±yExtent·1.68.
                    var line02 = new devDept.Eyeshot.Entities.Line(0, -yExtent * forceScale, 0, 0, yExtent * forceScale, 0);
                    line02.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    line02.Color = System.Drawing.Color.Red;
                    scene.Entities.Add(line02);
                    // Z axis line from right·1.2 to left·1.2. For right = 600, the line ends at
                    // 720 and the "Axial" label sits at 864.
                    var line2 = new devDept.Eyeshot.Entities.Line(0, 0, right * extent, 0, 0, left * extent);
                    line2.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    line2.Color = System.Drawing.Color.Red;
                    scene.Entities.Add(line2);
                    var text = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(0, 0, right * extent * 1.2), "Axial", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text);
                    var text1 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(0, 0, left * extent * 1.2), "I End", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text1);
                    var text2 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(-xExtent * extent * 1.2, 0, 0), "Gridline 1", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text2);
                    var text3 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(xExtent * extent * 1.2, 0, 0), "Gridline 2", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text3);
                    var text4 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(0, -yExtent * forceScale * 1.2, 0), "Gridline 3", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text4);
                    var text5 = new devDept.Eyeshot.Labels.TextOnly(new devDept.Geometry.Point3D(0, yExtent * forceScale * 1.2, 0), "Gridline 4", new System.Drawing.Font("Arial", fsize), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
                    scene.Labels.Add(text5);

                    // Add the diagram lines
                    for (int i = 0; i < diagramData1.Count; i++)
                    {
                        // Each point's three items become scene X = Item3, Y = Item2 and Z =
                        // Item1.
                        for (int j = 0; j < diagramData1[i].Item2.Count; j++)
                        {
                            // Segment along the curve to its next point; the last point has no
                            // successor.
                            if (j < diagramData1[i].Item2.Count - 1)
                            {
                                var line1 = new devDept.Eyeshot.Entities.Line(diagramData1[i].Item2[j].Item3, diagramData1[i].Item2[j].Item2, diagramData1[i].Item2[j].Item1, diagramData1[i].Item2[j + 1].Item3, diagramData1[i].Item2[j + 1].Item2, diagramData1[i].Item2[j + 1].Item1);
                                line1.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                                line1.Color = getColor(diagramData1[i].Item2[j].Item1);
                                line1.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                                line1.LineWeight = 1;
                                scene.Entities.Add(line1);
                            }
                            // Segment from point j to point j of the next curve in key order.
                            // Every curve must therefore have at least as many points as the one
                            // before it, or indexing throws and the catch ends the rebuild.
                            if (i < diagramData1.Count - 1)
                            {
                                var line3 = new devDept.Eyeshot.Entities.Line(diagramData1[i].Item2[j].Item3, diagramData1[i].Item2[j].Item2, diagramData1[i].Item2[j].Item1, diagramData1[i + 1].Item2[j].Item3, diagramData1[i + 1].Item2[j].Item2, diagramData1[i + 1].Item2[j].Item1);
                                line3.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                                line3.Color = getColor(diagramData1[i].Item2[j].Item1);
                                scene.Entities.Add(line3);
                            }
                        }
                    }

                    // Drawn after the mesh, so the cyan segments are added on top of the
                    // BlueViolet ones.
                    HighlightSelectedLevel();

                    // The building is drawn over the diagram in two passes, with arguments 1 and
                    // 2, sharing one display state.
                    var layer = new ViewDisplayState();
                    scene.DrawBuilding(layer, PrilaFens.WinMain.MBuilding, 1, false);
                    scene.DrawBuilding(layer, PrilaFens.WinMain.MBuilding, 2, false);
                    // Fits the view with a margin argument of 15 and repaints. RefreshScene later
                    // queues a second fit.
                    scene.ZoomFit(15);
                    scene.Refresh();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns BlueViolet whatever value is passed, so every mesh segment has the same colour.
        /// </summary>
        private System.Drawing.Color getColor(double i)
        {
            return System.Drawing.Color.BlueViolet;
        }

        /// <summary>
        /// Redraws the selected curve as thick cyan segments. Unlike RebuildScene, it has no try
        /// block of its own, so an empty dictionary makes First throw to the caller.
        /// </summary>
        internal void HighlightSelectedLevel()
        {
            // Takes the previous highlight out of the scene before the new one is drawn.
            foreach (var i in extras)
            {
                scene.Entities.Remove(i);
            }
            // Uses the same ordering as RebuildScene, with the first curve appended again. If
            // selectedAngle equals the lowest key, that curve matches twice and its segments are
            // added twice.
            var diagramData1 = diagramData.diagramData.OrderBy(b => b.Key).Select(b => (b.Key, b.Value)).ToList();
            diagramData1.Add(diagramData1.First());

            for (int i = 0; i < diagramData1.Count; i++)
            {
                // Exact equality: a selectedAngle of 45.0000001 does not match the key 45, and
                // then nothing is highlighted.
                if (diagramData1[i].Item1 == selectedAngle)
                {
                    for (int j = 0; j < diagramData1[i].Item2.Count; j++)
                    {
                        if (j < diagramData1[i].Item2.Count - 1)
                        {
                            var line1 = new devDept.Eyeshot.Entities.Line(diagramData1[i].Item2[j].Item3, diagramData1[i].Item2[j].Item2, diagramData1[i].Item2[j].Item1, diagramData1[i].Item2[j + 1].Item3, diagramData1[i].Item2[j + 1].Item2, diagramData1[i].Item2[j + 1].Item1);
                            line1.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line1.Color = System.Drawing.Color.Cyan;
                            line1.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                            line1.LineWeight = 4;
                            scene.Entities.Add(line1);
                            extras.Add(line1);
                        }
                    }
                }
            }
        }

    }

}
