/*
 * Draws a 3D section figure in a scene control: a set of curves keyed by a number, joined into a
 * wire mesh, with red axes, marker or edge annotations, and building drawings on top. When
 * DataContext changes, its tuple is copied into SectionData, and RebuildScene then clears the
 * scene and redraws it from SectionData and the annotation fields, which callers set before a
 * rebuild. OnInitializeScene configures the viewport when the scene raises its initialize event.
 * Rebuilds also run on scene load, on building events and through RefreshThenZoom.
 * HighlightSelectedCurve runs at the end of each rebuild and records its lines in CurveEntities so
 * it can remove them later.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Views
{
	public sealed partial class SectionView : UserControl
	{
		/// <summary>
		/// Loads the cursor from an application resource stream, hooks the scene and DataContext
		/// events, and subscribes to two building events. The building subscriptions go through
		/// WeakEventManager, so the event source holds only weak references and does not keep this
		/// view alive.
		/// </summary>
		public SectionView()
		{
			this.InitializeComponent();
			Cursor cursor = new Cursor(global::System.Windows.Application.GetResourceStream(new global::System.Uri(ResourceStrings.dgn(-684922770), UriKind.Relative)).Stream);
			base.Cursor = cursor;
			this.Scene.InitializeScene += delegate (object b, global::System.EventArgs e)
			{
				this.OnInitializeScene(b, e);
			};
			// A failure while rebuilding on load is swallowed, so the control still loads with an
			// empty or partly drawn scene.
			this.Scene.Loaded += delegate (object b, global::System.Windows.RoutedEventArgs e)
			{
				try
				{
					this.RebuildScene();
				}
				catch
				{
				}
			};
			base.DataContextChanged += delegate (object b, global::System.Windows.DependencyPropertyChangedEventArgs e)
			{
				// The cast expects exactly this tuple type; any other non-null DataContext throws
				// an InvalidCastException here, outside any catch. A null context leaves the
				// previous SectionData in place, but RebuildScene then draws nothing because it
				// checks DataContext.
				if (base.DataContext != null)
				{
					this.SectionData = (global::System.ValueTuple<double, double, double, global::System.Collections.Generic.Dictionary<double, global::System.Collections.Generic.List<global::System.ValueTuple<double, double, double>>>>)base.DataContext;
				}
				this.RebuildScene();
			};
			this.Scene.SnapIndex = new SnapIndex(false);
			WeakEventManager<CalcerNode, global::System.EventArgs>.AddHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922735), new global::System.EventHandler<global::System.EventArgs>(this.OnBuildingChanged));
			WeakEventManager<CalcerNode, global::System.EventArgs>.AddHandler(PrilaFens.WinMain.Building, ResourceStrings.dgn(-684922692), new global::System.EventHandler<global::System.EventArgs>(this.OnBuildingChanged));
		}

		/// <summary>
		/// Redraws now and queues a second fit at ContextIdle priority. That priority runs after
		/// the dispatcher's layout, render and loaded work, so this fit uses the viewport's settled
		/// size.
		/// </summary>
		internal void RefreshThenZoom()
		{
			try
			{
				this.RebuildScene();
				global::System.Windows.Application.Current.Dispatcher.BeginInvoke(new global::System.Action(this.ZoomToFit), global::System.Windows.Threading.DispatcherPriority.ContextIdle, null);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns early when no scene exists. Otherwise it replaces the snap index before
		/// rebuilding and then invalidates so the scene repaints.
		/// </summary>
		internal void OnBuildingChanged(object b, global::System.EventArgs e)
		{
			if (this.Scene == null)
			{
				return;
			}
			this.Scene.SnapIndex = new SnapIndex(false);
			this.RebuildScene();
			this.Scene.Invalidate();
		}

		internal void OnStateChanged(object b, StateArgs e)
		{
		}

		/// <summary>
		/// Sets up an XY working plane and mouse navigation on the middle button: turntable
		/// rotation about the viewport center, Shift to pan, and Ctrl to zoom at the cursor. It
		/// also sets a perspective camera in shaded mode. Entities smaller than 4 pixels are
		/// hidden.
		/// </summary>
		protected void OnInitializeScene(object b, global::System.EventArgs e)
		{
			this.Scene.SetWorkingPlane(global::devDept.Geometry.Plane.XY);
			this.Scene.WaitCursorMode = global::devDept.Eyeshot.waitCursorType.Disabled;
			this.Scene.CreateControl();
			this.Scene.GetGrid().Visible = false;
			this.Scene.Viewports[0].Rotate = new global::devDept.Eyeshot.RotateSettings(new global::devDept.Eyeshot.MouseButton(global::devDept.Eyeshot.mouseButtonsZPR.Middle, global::devDept.Eyeshot.modifierKeys.None), 1.0, true, 1.0, global::devDept.Eyeshot.rotationType.Turntable, global::devDept.Eyeshot.rotationCenterType.ViewportCenter, new global::devDept.Geometry.Point3D(0.0, 0.0, 0.0));
			this.Scene.Viewports[0].Pan = new global::devDept.Eyeshot.PanSettings(new global::devDept.Eyeshot.MouseButton(global::devDept.Eyeshot.mouseButtonsZPR.Middle, global::devDept.Eyeshot.modifierKeys.Shift), 1, true);
			this.Scene.Viewports[0].Zoom = new global::devDept.Eyeshot.ZoomSettings(new global::devDept.Eyeshot.MouseButton(global::devDept.Eyeshot.mouseButtonsZPR.Middle, global::devDept.Eyeshot.modifierKeys.Ctrl), 1, true, global::devDept.Eyeshot.zoomStyleType.AtCursorLocation, false, 1.0, global::System.Drawing.Color.Orange, global::devDept.Eyeshot.Camera.perspectiveFitType.Accurate, true, 5);
			this.Scene.Viewports[0].Camera.ProjectionMode = global::devDept.Graphics.projectionType.Perspective;
			this.Scene.DisplayMode = global::devDept.Eyeshot.displayType.Shaded;
			this.Scene.HideSmall = true;
			this.Scene.SmallSize = 4;
			// Every display mode below gets the same black 0.5 edges with silhouettes turned off.
			// Only the rendered mode casts shadows, so switching display modes changes the shading
			// but not the edges.
			this.Scene.Entities.FrontFacingOnly = true;
			this.Scene.Rendered.ShadowMode = global::devDept.Graphics.shadowType.Realistic;
			this.Scene.Rendered.EdgeThickness = 0.5f;
			this.Scene.Rendered.ShowInternalWires = false;
			this.Scene.Rendered.EdgeColorMethod = global::devDept.Eyeshot.edgeColorMethodType.SingleColor;
			this.Scene.Rendered.EdgeColor = global::System.Drawing.Color.Black;
			this.Scene.Rendered.ShowEdges = true;
			this.Scene.Rendered.SilhouettesDrawingMode = global::devDept.Eyeshot.silhouettesDrawingType.Never;
			this.Scene.Rendered.SilhouetteThickness = 1f;
			this.Scene.Shaded.ShadowMode = global::devDept.Graphics.shadowType.None;
			this.Scene.Shaded.EdgeThickness = 0.5f;
			this.Scene.Shaded.ShowInternalWires = false;
			this.Scene.Shaded.EdgeColorMethod = global::devDept.Eyeshot.edgeColorMethodType.SingleColor;
			this.Scene.Shaded.EdgeColor = global::System.Drawing.Color.Black;
			this.Scene.Shaded.ShowEdges = true;
			this.Scene.Shaded.SilhouettesDrawingMode = global::devDept.Eyeshot.silhouettesDrawingType.Never;
			this.Scene.Shaded.SilhouetteThickness = 1f;
			this.Scene.Flat.EdgeThickness = 0.5f;
			this.Scene.Flat.ShowInternalWires = false;
			this.Scene.Flat.EdgeColorMethod = global::devDept.Eyeshot.edgeColorMethodType.SingleColor;
			this.Scene.Flat.EdgeColor = global::System.Drawing.Color.Black;
			this.Scene.Flat.ShowEdges = true;
			this.Scene.Flat.SilhouettesDrawingMode = global::devDept.Eyeshot.silhouettesDrawingType.Never;
			this.Scene.Flat.SilhouetteThickness = 1f;
			this.Scene.HiddenLines.EdgeThickness = 0.5f;
			this.Scene.HiddenLines.ShowInternalWires = false;
			this.Scene.HiddenLines.EdgeColorMethod = global::devDept.Eyeshot.edgeColorMethodType.SingleColor;
			this.Scene.HiddenLines.EdgeColor = global::System.Drawing.Color.Black;
			this.Scene.HiddenLines.ShowEdges = true;
			this.Scene.HiddenLines.SilhouettesDrawingMode = global::devDept.Eyeshot.silhouettesDrawingType.Never;
			this.Scene.HiddenLines.SilhouetteThickness = 1f;
			this.Scene.HiddenLines.Lighting = false;
			this.Scene.Wireframe.EdgeThickness = 0.5f;
			this.Scene.Wireframe.ShowInternalWires = false;
			this.Scene.Wireframe.EdgeColorMethod = global::devDept.Eyeshot.edgeColorMethodType.SingleColor;
			this.Scene.Wireframe.EdgeColor = global::System.Drawing.Color.Black;
			this.Scene.Wireframe.ShowEdges = true;
			this.Scene.Wireframe.SilhouettesDrawingMode = global::devDept.Eyeshot.silhouettesDrawingType.Never;
			this.Scene.Wireframe.SilhouetteThickness = 1f;
			this.Scene.GetViewCubeIcon().Size = 120;
		}

		/// <summary>
		/// Clears all entities and labels first, so each call redraws from scratch. The standard
		/// symbols are added back before anything else. Everything after the DataContext check sits
		/// inside a catch-all. An exception therefore stops drawing partway and leaves whatever was
		/// already added.
		/// </summary>
		internal void RebuildScene()
		{
			this.Scene.Entities.Clear();
			this.Scene.Labels.Clear();
			AnalysisDrawing.EnsureStandardSymbols(this.Scene);
			this.Scene.SnapIndex = new SnapIndex(false);
			try
			{
				if (base.DataContext != null)
				{
					// Picks the key with the smallest absolute value. For keys {-5, 0, 85, 180}
					// that is 0. OrderBy is stable, so in a tie such as -10 and 10 the key that
					// comes first in the dictionary wins. An empty dictionary throws here and
					// nothing else is drawn.
					double zeroKey = (from b in this.SectionData.Item4.Keys
								 select new ValueTuple<double, double>(b, global::System.Math.Abs(b))).OrderBy(new global::System.Func<ValueTuple<double, double>, double>((ValueTuple<double, double> b) => b.Item2)).First<ValueTuple<double, double>>().Item1;
					// maxX is the largest third item, the horizontal X coordinate, on the curve
					// nearest key 0. It sets the half-length of the X axis.
					double maxX = (from b in this.SectionData.Item4[zeroKey]
								 select b.Item3).Max();
					// Picks the key closest to 90; with keys {-5, 0, 85, 180} this gives 85. The
					// largest second item on that curve, the Y coordinate, sets the half-length of
					// the Y axis.
					double rightKey = (from b in this.SectionData.Item4.Keys
								  select new ValueTuple<double, double>(b, global::System.Math.Abs(b - 90.0))).OrderBy(new global::System.Func<ValueTuple<double, double>, double>((ValueTuple<double, double> b) => b.Item2)).First<ValueTuple<double, double>>().Item1;
					double maxY = (from b in this.SectionData.Item4[rightKey]
								 select b.Item2).Max();
					// The axes extend past the data by these factors: the X axis and the vertical
					// axis by 1.2, and the Y axis by 1.4.
					double xAxisScale = 1.2;
					double yAxisScale = 1.4;
					float size = 12f;
					float labelFontSize = 10f;
					// Uses the same curve as the 0° lookup above. The offset is the
					// curve's Item1 span divided by 60; for Item1 from -5000 to 25000 it is 30000
					// / 60 = 500.
					double labelOffset = global::System.Math.Abs((from b in this.SectionData.Item4[zeroKey]
														  select b.Item1).Max() - (from b in this.SectionData.Item4[zeroKey]
																				   select b.Item1).Min()) / 60.0;
					// Region mode places the start and end markers and the polar outline on one
					// horizontal plane. The other mode draws a single edge segment from the
					// origin.
					if (this.UseRegionLabels)
					{
						// Both markers are placed at the elevation from EndMarker, or from
						// StartMarker when only StartMarker is set.
						double elevation = (this.EndMarker.Item2 ?? this.StartMarker.Item2).X * this.SectionData.Item1;
						char marker = '●';
						if (this.StartMarker.Item2 != null)
						{
							// Marker points are scaled into curve space: point Y times
							// SectionData.Item3 gives X, point Z times Item2 gives Y, and the
							// elevation gives Z.
							TextOnly textOnly = new TextOnly(new Point3D(this.StartMarker.Item2.Y * this.SectionData.Item3, this.StartMarker.Item2.Z * this.SectionData.Item2, elevation), marker.ToString(), new System.Drawing.Font(ResourceStrings.dgn(-684928516), labelFontSize), System.Drawing.Color.Black, System.Drawing.ContentAlignment.MiddleCenter);
							this.Scene.Labels.Add(textOnly);
							// The value is divided by 100000 and rounded to two decimals, so
							// 1234567 shows as 12.35. The label hangs labelOffset below the
							// marker.
							TextOnly drawedLabel = new TextOnly(new Point3D(this.StartMarker.Item2.Y * this.SectionData.Item3, this.StartMarker.Item2.Z * this.SectionData.Item2, elevation - labelOffset), ResourceStrings.dgn(-684922513) + global::System.Math.Round(this.StartMarker.Item1 / 100000.0, 2).ToString() + ResourceStrings.dgn(-684922470), new System.Drawing.Font(ResourceStrings.dgn(-684928516), labelFontSize), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
							this.Scene.Labels.Add(drawedLabel);
							// A thick black radius runs from the vertical axis at the marker's
							// elevation out to the marker.
							Line line = new Line(0.0, 0.0, elevation, this.StartMarker.Item2.Y * this.SectionData.Item3, this.StartMarker.Item2.Z * this.SectionData.Item2, elevation);
							line.ColorMethod = colorMethodType.byEntity;
							line.Color = global::System.Drawing.Color.Black;
							line.LineWeightMethod = colorMethodType.byEntity;
							line.LineWeight = 3f;
							this.Scene.Entities.Add(line);
						}
						if (this.EndMarker.Item2 != null)
						{
							TextOnly textOnly2 = new TextOnly(new Point3D(this.EndMarker.Item2.Y * this.SectionData.Item3, this.EndMarker.Item2.Z * this.SectionData.Item2, elevation), marker.ToString(), new System.Drawing.Font(ResourceStrings.dgn(-684928516), labelFontSize), System.Drawing.Color.Black, System.Drawing.ContentAlignment.MiddleCenter);
							this.Scene.Labels.Add(textOnly2);
							TextOnly drawedLabel = new TextOnly(new Point3D(this.EndMarker.Item2.Y * this.SectionData.Item3, this.EndMarker.Item2.Z * this.SectionData.Item2, elevation - labelOffset), ResourceStrings.dgn(-684922481) + global::System.Math.Round(this.EndMarker.Item1 / 100000.0, 2).ToString() + ResourceStrings.dgn(-684922470), new System.Drawing.Font(ResourceStrings.dgn(-684928516), labelFontSize), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
							this.Scene.Labels.Add(drawedLabel);
							Line line2 = new Line(0.0, 0.0, elevation, this.EndMarker.Item2.Y * this.SectionData.Item3, this.EndMarker.Item2.Z * this.SectionData.Item2, elevation);
							line2.ColorMethod = colorMethodType.byEntity;
							line2.Color = global::System.Drawing.Color.Black;
							line2.LineWeightMethod = colorMethodType.byEntity;
							line2.LineWeight = 3f;
							this.Scene.Entities.Add(line2);
						}
						if (this.PolarPoints != null)
						{
							// Each entry is read as (ignored int, angle in degrees, radius) and
							// converted to X = r·cos, Y = r·sin. For example, (0, 90, 2) becomes
							// (0, 2, 0). An empty array throws at points[0], and the outer catch
							// stops the rebuild there.
							List<Point3D> points = this.PolarPoints.Select((ValueTuple<int, double, double> b) => new Point3D(b.Item3 * global::System.Math.Cos(b.Item2 * 3.141592653589793 / 180.0), b.Item3 * global::System.Math.Sin(b.Item2 * 3.141592653589793 / 180.0), 0.0)).ToList<Point3D>();
							// The first point is repeated at the end so the LinearPath is closed
							// before it becomes a Region.
							points.Add(points[0]);
							Region region = new Region(new LinearPath(points));
							// The outline is built in the Z = 0 plane and then lifted to the
							// markers' elevation.
							region.Translate(0.0, 0.0, elevation);
							region.ColorMethod = colorMethodType.byEntity;
							region.Color = System.Drawing.Color.FromArgb(255, 0, 255, 255);
							region.LineWeightMethod = colorMethodType.byEntity;
							region.LineWeight = 3f;
							this.Scene.Entities.Add(region);
						}
					}
					else
					{
						// The edge segment maps its points differently from the markers. Z times
						// Item3 gives X, Y times Item2 gives Y, and the negated X times Item1
						// gives Z, so positive X values are drawn below the origin.
						Line line3 = new Line(0.0, 0.0, 0.0, this.EdgeSegment.Item2.Z * this.SectionData.Item3, this.EdgeSegment.Item2.Y * this.SectionData.Item2, -this.EdgeSegment.Item2.X * this.SectionData.Item1);
						line3.ColorMethod = colorMethodType.byEntity;
						line3.Color = System.Drawing.Color.Green;
						line3.LineWeightMethod = colorMethodType.byEntity;
						line3.LineWeight = 3f;
						this.Scene.Entities.Add(line3);
						// The edge value is shown rounded to four decimals and placed labelOffset
						// below the segment's first point.
						TextOnly drawedLabel = new TextOnly(new Point3D(this.EdgeSegment.Item2.Z * this.SectionData.Item3, this.EdgeSegment.Item2.Y * this.SectionData.Item2, -this.EdgeSegment.Item2.X * this.SectionData.Item1 - labelOffset), ResourceStrings.dgn(-684922438) + global::System.Math.Round(this.EdgeSegment.Item1, 4).ToString(), new System.Drawing.Font(ResourceStrings.dgn(-684928516), labelFontSize), System.Drawing.Color.Black, System.Drawing.ContentAlignment.TopCenter);
						this.Scene.Labels.Add(drawedLabel);
						Line line4 = new Line(this.EdgeSegment.Item2.Z * this.SectionData.Item3, this.EdgeSegment.Item2.Y * this.SectionData.Item2, -this.EdgeSegment.Item2.X * this.SectionData.Item1, this.EdgeSegment.Item3.Z * this.SectionData.Item3, this.EdgeSegment.Item3.Y * this.SectionData.Item2, -this.EdgeSegment.Item3.X * this.SectionData.Item1);
						line4.ColorMethod = colorMethodType.byEntity;
						// Values strictly above 1.0 draw the segment red. A value of exactly 1.0
						// or less draws it orange.
						if (this.EdgeSegment.Item1 > 1.0)
						{
							line4.Color = System.Drawing.Color.Red;
						}
						else
						{
							line4.Color = System.Drawing.Color.Orange;
						}
						line4.LineWeightMethod = colorMethodType.byEntity;
						line4.LineWeight = 5f;
						this.Scene.Entities.Add(line4);
					}
					// Orders the curves by key, then appends the first curve again. This makes the
					// last key connect back to the first and closes the mesh around the vertical
					// axis.
					List<ValueTuple<double, List<ValueTuple<double, double, double>>>> curves = (from b in this.SectionData.Item4
																								select new ValueTuple<double, List<ValueTuple<double, double, double>>>(b.Key, b.Value) into b
																								orderby b.Item1
																								select b).ToList<ValueTuple<double, List<ValueTuple<double, double, double>>>>();
					curves.Add(curves.First<ValueTuple<double, List<ValueTuple<double, double, double>>>>());
					// The vertical axis runs between the first and last heights (Item1) of the
					// lowest-keyed curve, each scaled by 1.2. Its end labels sit a further 1.2
					// times beyond that.
					double zEnd = curves[0].Item2.Last<ValueTuple<double, double, double>>().Item1;
					double zStart = curves[0].Item2.First<ValueTuple<double, double, double>>().Item1;
					Line line5 = new Line(-maxX * xAxisScale, 0.0, 0.0, maxX * xAxisScale, 0.0, 0.0);
					line5.ColorMethod = colorMethodType.byEntity;
					line5.Color = System.Drawing.Color.Red;
					this.Scene.Entities.Add(line5);
					Line line6 = new Line(0.0, -maxY * yAxisScale, 0.0, 0.0, maxY * yAxisScale, 0.0);
					line6.ColorMethod = colorMethodType.byEntity;
					line6.Color = System.Drawing.Color.Red;
					this.Scene.Entities.Add(line6);
					Line line7 = new Line(0.0, 0.0, zEnd * xAxisScale, 0.0, 0.0, zStart * xAxisScale);
					line7.ColorMethod = colorMethodType.byEntity;
					line7.Color = System.Drawing.Color.Red;
					this.Scene.Entities.Add(line7);
					TextOnly drawedLabel1 = new TextOnly(new Point3D(0.0, 0.0, zEnd * xAxisScale * 1.2), ResourceStrings.dgn(-684922451), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(drawedLabel1);
					TextOnly textOnly3 = new TextOnly(new Point3D(0.0, 0.0, zStart * xAxisScale * 1.2), ResourceStrings.dgn(-684930589), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(textOnly3);
					TextOnly drawedLabel2 = new TextOnly(new Point3D(-maxX * xAxisScale * 1.2, 0.0, 0.0), ResourceStrings.dgn(-684922462), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(drawedLabel2);
					TextOnly drawedLabel3 = new TextOnly(new Point3D(maxX * xAxisScale * 1.2, 0.0, 0.0), ResourceStrings.dgn(-684922408), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(drawedLabel3);
					TextOnly drawedLabel4 = new TextOnly(new Point3D(0.0, -maxY * yAxisScale * 1.2, 0.0), ResourceStrings.dgn(-684922415), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(drawedLabel4);
					TextOnly drawedLabel5 = new TextOnly(new Point3D(0.0, maxY * yAxisScale * 1.2, 0.0), ResourceStrings.dgn(-684922425), new System.Drawing.Font(ResourceStrings.dgn(-684928516), size), System.Drawing.Color.Red, System.Drawing.ContentAlignment.MiddleCenter);
					this.Scene.Labels.Add(drawedLabel5);
					// Curve points are drawn unscaled as (Item3, Item2, Item1), so X, Y and
					// height. The inner lines join neighbouring points along one curve. The cross
					// lines join point j on one curve to point j on the next. This requires every
					// curve to have at least as many points as the one before it; otherwise an
					// index error ends the rebuild.
					for (int i = 0; i < curves.Count; i++)
					{
						for (int j = 0; j < curves[i].Item2.Count; j++)
						{
							if (j < curves[i].Item2.Count - 1)
							{
								Line line8 = new Line(curves[i].Item2[j].Item3, curves[i].Item2[j].Item2, curves[i].Item2[j].Item1, curves[i].Item2[j + 1].Item3, curves[i].Item2[j + 1].Item2, curves[i].Item2[j + 1].Item1);
								line8.ColorMethod = colorMethodType.byEntity;
								line8.Color = this.GetCurveColor(curves[i].Item2[j].Item1);
								line8.LineWeightMethod = colorMethodType.byEntity;
								line8.LineWeight = 1f;
								this.Scene.Entities.Add(line8);
							}
							if (i < curves.Count - 1)
							{
								Line line9 = new Line(curves[i].Item2[j].Item3, curves[i].Item2[j].Item2, curves[i].Item2[j].Item1, curves[i + 1].Item2[j].Item3, curves[i + 1].Item2[j].Item2, curves[i + 1].Item2[j].Item1);
								line9.ColorMethod = colorMethodType.byEntity;
								line9.Color = this.GetCurveColor(curves[i].Item2[j].Item1);
								this.Scene.Entities.Add(line9);
							}
						}
					}
					// The highlight is added after the mesh, so its lines are drawn on top of the
					// mesh lines they overlap.
					this.HighlightSelectedCurve();
					ViewDisplayState initialLayout = new ViewDisplayState();
					// The building is drawn twice from one shared display state, once with 1 and
					// once with 2 as the third argument. Then the view zooms to fit before
					// repainting.
					this.Scene.DrawBuilding(initialLayout, PrilaFens.WinMain.MBuilding, 1, false);
					this.Scene.DrawBuilding(initialLayout, PrilaFens.WinMain.MBuilding, 2, false);
					this.Scene.ZoomFit(15);
					this.Scene.Invalidate();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Every mesh line is BlueViolet whatever value is passed, so the mesh has a single colour.
		/// </summary>
		private global::System.Drawing.Color GetCurveColor(double value)
		{
			return System.Drawing.Color.BlueViolet;
		}

		/// <summary>
		/// Maps a value to a hue that falls linearly: 0 gives 170, 0.5 gives 85 and 1 gives 0.
		/// Saturation is 1.0 and the third HSL argument is 0.9.
		/// </summary>
		private global::System.Drawing.Color GetGradientColor(double value)
		{
			global::System.Drawing.Color result = HueScaleItem.HslToColor(-170.0 * value + 170.0, 1.0, 0.9);
			return result;
		}

		/// <summary>
		/// Removes the lines recorded by earlier calls, then draws thick cyan lines along every
		/// curve whose key exactly equals SelectedKey. The match uses == on doubles, so the key
		/// must be identical, not just close. If the lowest key is selected, the wrap-around copy
		/// matches too, and its lines are drawn twice.
		/// </summary>
		internal void HighlightSelectedCurve()
		{
			foreach (Entity item in this.CurveEntities)
			{
				this.Scene.Entities.Remove(item);
			}
			List<ValueTuple<double, List<ValueTuple<double, double, double>>>> curves = (from b in this.SectionData.Item4
																					   select new ValueTuple<double, List<ValueTuple<double, double, double>>>(b.Key, b.Value) into b
																					   orderby b.Item1
																					   select b).ToList<ValueTuple<double, List<ValueTuple<double, double, double>>>>();
			curves.Add(curves.First<ValueTuple<double, List<ValueTuple<double, double, double>>>>());
			for (int i = 0; i < curves.Count; i++)
			{
				if (curves[i].Item1 == this.SelectedKey)
				{
					for (int j = 0; j < curves[i].Item2.Count; j++)
					{
						if (j < curves[i].Item2.Count - 1)
						{
							Line line = new Line(curves[i].Item2[j].Item3, curves[i].Item2[j].Item2, curves[i].Item2[j].Item1, curves[i].Item2[j + 1].Item3, curves[i].Item2[j + 1].Item2, curves[i].Item2[j + 1].Item1);
							line.ColorMethod = colorMethodType.byEntity;
							line.Color = System.Drawing.Color.Cyan;
							line.LineWeightMethod = colorMethodType.byEntity;
							line.LineWeight = 4f;
							this.Scene.Entities.Add(line);
							this.CurveEntities.Add(line);
						}
					}
				}
			}
		}

		private void ZoomToFit()
		{
			this.Scene.ZoomFit();
			this.Scene.Invalidate();
		}

		/// <summary>
		/// Holds the highlight lines added to the scene so the next highlight pass can remove them.
		/// </summary>
		internal List<Entity> CurveEntities = new List<Entity>();

		/// <summary>
		/// Items 1 to 3 are scale factors applied to marker and edge coordinates. Item4 maps each
		/// key to a curve of (height, Y, X) points.
		/// </summary>
		internal ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>> SectionData;

		/// <summary>
		/// A value and two points. The value sets the label text and the red or orange colour of
		/// the segment between the points.
		/// </summary>
		internal ValueTuple<double, Point3D, Point3D> EdgeSegment;

		/// <summary>
		/// Polar outline points for region mode. Only the angle in degrees and the radius are read.
		/// </summary>
		internal ValueTuple<int, double, double>[] PolarPoints;

		/// <summary>
		/// A value shown divided by 100000, paired with a point. A null point means no start marker
		/// is drawn.
		/// </summary>
		internal ValueTuple<double, Point3D> StartMarker;

		internal ValueTuple<double, Point3D> EndMarker;

		/// <summary>
		/// Compared exactly against the curve keys when choosing which curve to highlight.
		/// </summary>
		internal double SelectedKey;

		/// <summary>
		/// When true, markers and the polar region are drawn; when false, the edge segment is
		/// drawn.
		/// </summary>
		internal bool UseRegionLabels;

		private static readonly global::System.Drawing.Color _firstChoiceColor = global::System.Drawing.Color.FromArgb(250, 180, 70);
	}
}
