/*
 * Draws a flat 2D cross-section in the embedded Eyeshot model. The scene holds the selected
 * component's owned regions, an optional overlay of section bodies, bar circles and lines built
 * from the component's point list, and red cross markers at child origins. An optional insertion
 * block, built from the insertion settings, is repositioned on every regen: at a fixed point, at
 * the cursor, or pinned and rotated toward the cursor. Changing the section source, the insertion
 * settings, the data context or a subscribed component event calls Draw, which clears and rebuilds
 * the whole model from the fields each time. A left click either runs the grip-point command for a
 * child whose bar position matches the mouse, or clears the section overlay.
 */
using PrilaFens.TD;
using Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

namespace App.Views
{
  /// <summary>
  /// Implements IPropertyEntryList by passing GetProperties through to the data context, while
  /// raising its own changeProperties event.
  /// </summary>
  internal sealed class SectionPaperView : UC_DaModel_Paper, IPropertyEntryList
  {
    /// <summary>
    /// Needed for grip clicks: its GetHost result is compared by reference with each child's bar
    /// position, and its GetOrder value goes into the command argument.
    /// </summary>
    internal IGroupItem placement;

    /// <summary>
    /// Reference to insertBlock; Draw adds it to the model and UpdateInsertPosition moves it. It is
    /// null whenever insertionSettings is null.
    /// </summary>
    private BlockReference insertReference;

    /// <summary>
    /// Block definition holding clones of the settings' regions. Its base point is taken from two
    /// settings values.
    /// </summary>
    private Block insertBlock;

    /// <summary>
    /// Transformation captured when the reference is created. Each update first restores it, so a
    /// mode-2 rotation replaces the previous one instead of piling up on it.
    /// </summary>
    private Transformation baseTransformation;

    private BCPPISSP insertionSettings;

    /// <summary>
    /// Overlay drawn semi-transparently above the component. It is cleared by clicks that hit no
    /// grip, by property changes and by data-context changes.
    /// </summary>
    private ISectionOverlay sectionSource;

    /// <summary>
    /// Serializes add and remove on the explicit interface event.
    /// </summary>
    private object eventLock = new object();

    /// <summary>
    /// Set only when the new data context is a NamedItem3; any other data context leaves the
    /// previous component in place.
    /// </summary>
    internal NamedItem3 selectedComponent;

    private StopLayout scenarioContext;

    public SectionPaperView()
    {
      // Keeps mouse world points on the z = 0 plane, which UpdateInsertPosition uses for modes 1
      // and 2.
      this.model1.SetWorkingPlane(Plane.XY);
      // Runs on every regen of the model, so the insertion block follows the cursor as the view
      // refreshes.
      this.model1.ActionRegen = (view, isMouseIn, isInToolbar) => this.UpdateInsertPosition();
      this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.HandleDataContextChanged);
      // The window is looked up on Loaded because GetWindow needs the control to be in a visual
      // tree.
      this.Loaded += new RoutedEventHandler(this.HandleLoaded);
      this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.HandleMouseLeftButtonDown);
    }

    internal ISectionOverlay GetSectionSource()
    {
      return this.sectionSource;
    }

    /// <summary>
    /// Redraws at once; passing null removes the overlay from the next scene.
    /// </summary>
    internal void SetSectionSource(ISectionOverlay value)
    {
      this.sectionSource = value;
      this.Draw();
    }

    internal BCPPISSP GetInsertionSettings()
    {
      return this.insertionSettings;
    }

    /// <summary>
    /// Rebuilds the insertion block and its reference from new settings, or drops both when given
    /// null, and then redraws.
    /// </summary>
    internal void SetInsertionSettings(BCPPISSP value)
    {
      this.insertionSettings = value;
      if (this.insertionSettings != null)
      {
        this.insertBlock = new Block(StringDecoder.GetString(994818799), new devDept.Geometry.Point3D(this.insertionSettings.__n1cd34302c89d0024dfef5baa(), this.insertionSettings.__nad5320345e3e2dec1e441d91(), 0));
        this.insertBlock.Entities.AddRange(this.CloneRegions(this.insertionSettings.__n1a2a05249e450fc213d6c9fa()));
        // The reference is bound by name to the block created just above, so the two must keep the
        // same name.
        this.insertReference = new BlockReference(StringDecoder.GetString(994818799));
        // Starting point only; on the next regen UpdateInsertPosition moves the reference for
        // modes 0 to 2.
        this.insertReference.InsertionPoint = new devDept.Geometry.Point3D(-1000, -1000, 0);
        // Saved before any rotation so every later update starts from this state.
        this.baseTransformation = this.insertReference.Transformation;
      }
      else
      {
        this.insertBlock = null;
        this.insertReference = null;
      }
      this.Draw();
    }

    /// <summary>
    /// Positions the insertion reference according to the settings mode. Mode 0 places it at a
    /// fixed settings point, mode 1 at the mouse, and mode 2 at the fixed point rotated toward the
    /// mouse. Any other mode leaves it where it is but still regenerates.
    /// </summary>
    private void UpdateInsertPosition()
    {
      if (this.insertReference != null)
      {
        if (this.insertionSettings != null && this.insertionSettings.__nd1d312c8fbe07b36565ecba0() == 0)
        {
          // Restoring the base transformation first drops any rotation left over from an earlier
          // mode 2 update.
          this.insertReference.Transformation = this.baseTransformation;
          this.insertReference.InsertionPoint = new devDept.Geometry.Point3D(this.insertionSettings.__nb485ad8c7def5cdd052154c7(), this.insertionSettings.__nf78e4b53afedcafc44c58e5f());
        }
        else if (this.insertionSettings != null && this.insertionSettings.__nd1d312c8fbe07b36565ecba0() == 1)
        {
          this.insertReference.Transformation = this.baseTransformation;
          this.insertReference.InsertionPoint = this.model1.GetMouseWorldPoint();
        }
        else if (this.insertionSettings != null && this.insertionSettings.__nd1d312c8fbe07b36565ecba0() == 2)
        {
          // Example: pin at (0,0) and cursor at (0,5) give cursorAngle π/2. With a block base
          // point at (0,0) and a second settings point at (10,0), baseAngle is 0, so the block
          // turns 90° and its base segment points at the cursor.
          double cursorAngle = Math.Atan2(this.model1.GetMouseWorldPoint().Y - this.insertionSettings.__nf78e4b53afedcafc44c58e5f(), this.model1.GetMouseWorldPoint().X - this.insertionSettings.__nb485ad8c7def5cdd052154c7());
          double baseAngle = Math.Atan2(this.insertionSettings.__n832b27c77d846df95990b2ec() - this.insertionSettings.__nad5320345e3e2dec1e441d91(), this.insertionSettings.__nab44319c57285c8505a18a76() - this.insertionSettings.__n1cd34302c89d0024dfef5baa());
          this.insertReference.Transformation = this.baseTransformation;
          this.insertReference.InsertionPoint = new devDept.Geometry.Point3D(this.insertionSettings.__nb485ad8c7def5cdd052154c7(), this.insertionSettings.__nf78e4b53afedcafc44c58e5f());
          // Rotation is about the Z axis through the pin point, so the insertion point itself
          // stays fixed.
          this.insertReference.Rotate(cursorAngle - baseAngle, Vector3D.AxisZ, new devDept.Geometry.Point3D(this.insertionSettings.__nb485ad8c7def5cdd052154c7(), this.insertionSettings.__nf78e4b53afedcafc44c58e5f()));
        }
        // Regen is required because the entity's transformation changed; Invalidate then repaints.
        this.model1.Entities.Regen(null);
        this.model1.Invalidate();
      }
    }

    /// <summary>
    /// The field attribute keeps the event's delegate list out of serialization.
    /// </summary>
    [field: NonSerialized]
    internal event EventHandler<ItemsChangedArgs> changeProperties;

    /// <summary>
    /// Explicit implementation that routes subscriptions to the internal event under eventLock.
    /// </summary>
    event EventHandler<ItemsChangedArgs> IPropertyEntryList.changeProperties
    {
      add
      {
        lock (this.eventLock)
        {
          this.changeProperties += value;
        }
      }
      remove
      {
        lock (this.eventLock)
        {
          this.changeProperties -= value;
        }
      }
    }

    /// <summary>
    /// Returns the data context's properties, or null when the data context does not implement
    /// IPropertyEntryList.
    /// </summary>
    IEnumerable<IPropertyItem> IPropertyEntryList.GetProperties()
    {
      IPropertyEntryList dataContext = base.DataContext as IPropertyEntryList;
      object obj;
      if (dataContext != null)
      {
        obj = dataContext.GetProperties();
      }
      else
      {
        obj = null;
      }
      return (IEnumerable<IPropertyItem>)obj;
    }

    /// <summary>
    /// Any property change clears the overlay, which also redraws. The model flag is then true only
    /// if at least one changed item is a group item whose named item is the selected component
    /// itself.
    /// </summary>
    internal void HandleChangeProperties(object sender, ItemsChangedArgs e)
    {
      this.SetSectionSource(null);
      if (e.Items.Where<IPropertyItem>(new Func<IPropertyItem, bool>(this.IsSelectedComponentItem)).Any<IPropertyItem>())
      {
        this.model1.SelectedComponentChanged = true;
        return;
      }
      this.model1.SelectedComponentChanged = false;
    }

    internal StopLayout GetScenarioContext()
    {
      return this.scenarioContext;
    }

    internal void SetScenarioContext(StopLayout value)
    {
      this.scenarioContext = value;
    }

    /// <summary>
    /// Looks for a child whose bar position equals the mouse world point. Coordinates are compared
    /// exactly, with no tolerance. The first match runs the grip-point command and ends the
    /// handler, so one click runs at most one command.
    /// </summary>
    private void HandleMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (this.selectedComponent != null && !this.selectedComponent.DefaultFlag && this.placement != null && this.selectedComponent.EnumerateChildren() != null)
      {
        foreach (ICalcerHost host in this.selectedComponent.EnumerateChildren())
        {
          // The bar position is looked up through a source built from the child host together with
          // the selected component.
          devDept.Geometry.Point2D point2D = new EmptyDataSource(new ICalcerHost[] { host, this.selectedComponent }).GetValue(NamedItem3.BarPosition) as devDept.Geometry.Point2D;
          if (!ReferenceEquals(point2D, this.placement.GetHost()) && point2D.X == this.model1.GetMouseWorldPoint().X && point2D.Y == this.model1.GetMouseWorldPoint().Y)
          {
            BuildingDB.Commands.Scenarios.ComSection.GripPoint.Execute(new TaggedItem(this.selectedComponent, host, this.placement.GetOrder()), this);
            return;
          }
        }
      }
      // Without a grip hit, the overlay is cleared, and only when one exists, so an empty click
      // does not redraw needlessly.
      if (this.GetSectionSource() != null)
      {
        this.SetSectionSource(null);
      }
    }

    /// <summary>
    /// Moves subscriptions from the old component to the new one, then draws and fits. The whole
    /// body ignores any exception.
    /// </summary>
    private void HandleDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        // Sets the field directly rather than through SetSectionSource, so only the single Draw
        // below runs.
        this.sectionSource = null;
        NamedItem3 oldValue = e.OldValue as NamedItem3;
        if (oldValue != null)
        {
          // Removal matches by target and method, so a new delegate instance detaches the one
          // added earlier.
          WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(oldValue, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(this.HandleComponentChanged));
          WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(oldValue, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(this.HandleComponentChanged));
        }
        NamedItem3 newValue = e.NewValue as NamedItem3;
        if (newValue != null)
        {
          // A weak subscription keeps the component from holding this view alive; both events lead
          // to a redraw.
          WeakEventManager<CalcerNode, EventArgs>.AddHandler(newValue, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(this.HandleComponentChanged));
          WeakEventManager<CalcerNode, EventArgs>.AddHandler(newValue, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(this.HandleComponentChanged));
          this.selectedComponent = newValue;
        }
        this.Draw();
        // Zooming is skipped for a default component, and a failing ZoomFit is ignored.
        if (this.selectedComponent != null && !this.selectedComponent.DefaultFlag)
        {
          try
          {
            this.model1.ZoomFit();
          }
          catch
          {
          }
        }
        this.model1.Invalidate();
      }
      catch
      {
      }
    }

    private void HandleComponentChanged(object sender, EventArgs e)
    {
      this.Draw();
    }

    private void HandleLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      try
      {
        // GetWindow may return null before the control is in a window; the resulting exception is
        // ignored.
        System.Windows.Window.GetWindow(this).Closing += new CancelEventHandler(this.HandleWindowClosing);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Detaches both component event handlers when the host window starts closing.
    /// </summary>
    private void HandleWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (this.selectedComponent != null)
      {
        WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(this.selectedComponent, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(this.HandleComponentChanged));
        WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(this.selectedComponent, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(this.HandleComponentChanged));
      }
    }

    /// <summary>
    /// Rebuilds the scene from scratch in a fixed order: insert block, component regions, overlay,
    /// point-list shapes, then origin markers. An exception at any step abandons the rest of the
    /// drawing silently.
    /// </summary>
    internal override void Draw()
    {
      try
      {
        // A fresh snap index is needed because the origin markers below register their points in
        // it.
        this.model1.SnapIndex = new SnapIndex(true);
        this.model1.Clear();
        this.model1.DisplayMode = displayType.Flat;
        this.model1.Layers[0].Color = System.Drawing.Color.Gold;
        if (this.insertBlock != null && this.insertReference != null)
        {
          // The block must be registered before a reference to it is added.
          this.model1.Blocks.Add(this.insertBlock);
          this.model1.Entities.Add(this.insertReference);
        }
        if (this.selectedComponent != null && !this.selectedComponent.DefaultFlag)
        {
          List<Region> regions = new List<Region>();
          object bodySets;
          // Only regions from body sets that have an owner are drawn. Clones are added so the
          // model gets its own entities, separate from the component's.
          if (((ICalcerHost)this.selectedComponent).TryGetValue2(NamedItem3.RegionList, out bodySets))
          {
            foreach (BodySet bodySet in bodySets as IEnumerable<BodySet>)
            {
              foreach (Region source in bodySet.GetRegions())
              {
                Region region = source.Clone() as Region;
                if (bodySet.GetOwner() != null)
                {
                  regions.Add(region);
                }
              }
            }
          }
          this.model1.Entities.AddRange(regions);
        }
        if (this.sectionSource != null)
        {
          foreach (BodySet bodySet in this.sectionSource.agfd())
          {
            foreach (Region source in bodySet.GetRegions())
            {
              Region region = source.Clone() as Region;
              if (bodySet.GetOwner() == null)
              {
                // Alpha 100 makes the overlay semi-transparent: white for body sets without an
                // owner, red for owned ones.
                region.Color = System.Drawing.Color.FromArgb(100, 255, 255, 255);
              }
              else
              {
                region.Color = System.Drawing.Color.FromArgb(100, 255, 0, 0);
              }
              region.ColorMethod = colorMethodType.byEntity;
              // Lifted to z = 1 so the overlay lies above the component regions at z = 0.
              region.Translate(0, 0, 1);
              this.model1.Entities.Add(region);
            }
          }
        }
        if (this.selectedComponent != null && !this.selectedComponent.DefaultFlag && this.selectedComponent.GetValue(NamedItem3.PointList) != null)
        {
          foreach (dynamic shape in this.selectedComponent.GetValue(NamedItem3.PointList))
          {
            // Each point-list entry is cast to BDSRRIS and turned into circles or lines.
            List<Entity> shapeEntities = SectionPaperView.BuildShapeEntities((BDSRRIS)shape);
            this.model1.Entities.AddRange(shapeEntities);
          }
        }
        if (this.selectedComponent != null && !this.selectedComponent.DefaultFlag && this.selectedComponent.EnumerateChildren() != null)
        {
          foreach (ICalcerHost host in this.selectedComponent.EnumerateChildren())
          {
            devDept.Geometry.Point2D point2D;
            if (this.selectedComponent.TryGetOrigin(host, out point2D))
            {
              // Draws a red X with half-size 1 at each child origin. For example, origin (10,20)
              // gives lines (9,19)-(11,21) and (9,21)-(11,19). The origin is also added to the
              // snap index.
              int halfSize = 1;
              Line line = new Line(point2D.X - halfSize, point2D.Y - halfSize, point2D.X + halfSize, point2D.Y + halfSize);
              Line line1 = new Line(point2D.X - halfSize, point2D.Y + halfSize, point2D.X + halfSize, point2D.Y - halfSize);
              line.Color = System.Drawing.Color.Red;
              line.LineWeight = 3;
              line.ColorMethod = colorMethodType.byEntity;
              line1.Color = System.Drawing.Color.Red;
              line1.LineWeight = 3;
              line1.ColorMethod = colorMethodType.byEntity;
              this.model1.Entities.Add(line);
              this.model1.Entities.Add(line1);
              this.model1.SnapIndex.AddPoint(new devDept.Geometry.Point3D(point2D.X, point2D.Y), null, DrawMode2.abf, new object[0]);
            }
          }
        }
        this.model1.Invalidate();
        this.model1.ZoomFit();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Builds display entities for one shape based on its source Kind: 0 is a single bar, 5 and 7 a
    /// rectangular grid, 6 a ring, 4 a row and 1 a polyline. A null shape or any other kind gives
    /// an empty list.
    /// </summary>
    internal static List<Entity> BuildShapeEntities(BDSRRIS shape)
    {
      List<Entity> entities = new List<Entity>();
      if (shape != null && shape.GetSource().Kind == (EntityKind)0)
      {
        // The radius is half the rebar diameter, or half the section diameter when there is no
        // rebar.
        Circle circle = new Circle(Plane.XY, (devDept.Geometry.Point2D)shape.Elements[0], (shape.GetRebar() != null ? shape.GetRebar().GetDiameter() / 2 : shape.GetSection().GetDiameter() / 2));
        circle.Color = System.Drawing.Color.Blue;
        circle.LineWeight = 2;
        circle.LineWeightMethod = colorMethodType.byEntity;
        circle.ColorMethod = colorMethodType.byEntity;
        entities.Add(circle);
      }
      else if (shape != null && (shape.GetSource().Kind == (EntityKind)5 || shape.GetSource().Kind == (EntityKind)7))
      {
        // Kind 5 draws only perimeter bars, while kind 7 also fills the interior with edge bars.
        bool skipInterior = shape.GetSource().Kind != (EntityKind)7;
        devDept.Geometry.Point2D origin = shape.Elements[0];
        devDept.Geometry.Point2D xEnd = shape.Elements[1];
        devDept.Geometry.Point2D yEnd = shape.Elements[2];
        double countX = shape.Elements[3];
        double countY = shape.Elements[4];
        Rebar cornerBar = shape.Elements[5];
        Rebar edgeBar = shape.Elements[6];
        Rebar tieBar = shape.Elements[7];
        // Example of the cover: tie diameter 10 with edge and corner bars of 20 and 40 gives 10 +
        // 40/2 = 30.
        double cover = tieBar.GetDiameter() + Math.Max(edgeBar.GetDiameter(), cornerBar.GetDiameter()) / 2;
        Segment2D xSegment = new Segment2D(origin, xEnd);
        // Pulls xEnd back toward the origin by the cover. With origin (0,0), xEnd (200,0) and
        // cover 30, the parameter is 170/200 = 0.85, giving (170,0).
        xEnd = xSegment.PointAt((xSegment.Length - cover) / xSegment.Length);
        Segment2D ySegment = new Segment2D(origin, yEnd);
        yEnd = ySegment.PointAt((ySegment.Length - cover) / ySegment.Length);
        // The origin is the grid centre. Subtracting both half-extents gives the opposite corner,
        // for example (-170,-120) when xEnd is (170,0) and yEnd is (0,120).
        devDept.Geometry.Point2D start = new devDept.Geometry.Point2D(origin.X - (xEnd.X - origin.X) - (yEnd.X - origin.X), origin.Y - (xEnd.Y - origin.Y) - (yEnd.Y - origin.Y));
        // Steps span twice the half-extent over count − 1 gaps. With countX 3 and countY 2,
        // centres fall at x = -170, 0, 170 and y = -120, 120.
        double stepXx = 2 * (xEnd.X - origin.X) / (countX - 1);
        double stepXy = 2 * (xEnd.Y - origin.Y) / (countX - 1);
        double stepYx = 2 * (yEnd.X - origin.X) / (countY - 1);
        double stepYy = 2 * (yEnd.Y - origin.Y) / (countY - 1);
        for (int i = 0; i < countX; i++)
        {
          for (int j = 0; j < countY; j++)
          {
            devDept.Geometry.Point2D center = new devDept.Geometry.Point2D(start.X + i * stepXx + j * stepYx, start.Y + i * stepXy + j * stepYy);
            bool onXEdge = i == 0 || i == countX - 1;
            bool onYEdge = j == 0 || j == countY - 1;
            Rebar bar;
            // Bars on both outer rows are corners, on exactly one outer row are edges, and all
            // others are interior. In the 3 by 2 example every bar is on a y edge, so the middle
            // column uses edge bars.
            if (onXEdge && onYEdge)
            {
              bar = cornerBar;
            }
            else if (onXEdge || onYEdge)
            {
              bar = edgeBar;
            }
            else
            {
              if (skipInterior)
              {
                continue;
              }
              bar = edgeBar;
            }
            Circle circle1 = new Circle(Plane.XY, center, bar.GetDiameter() / 2);
            // Grid bars are lifted to z = 400.
            circle1.Translate(0, 0, 400);
            circle1.Color = System.Drawing.Color.Blue;
            circle1.LineWeight = 2;
            circle1.LineWeightMethod = colorMethodType.byEntity;
            circle1.ColorMethod = colorMethodType.byEntity;
            entities.Add(circle1);
          }
        }
      }
      else if (shape != null && shape.GetSource().Kind == (EntityKind)6)
      {
        devDept.Geometry.Point2D center = shape.Elements[0];
        devDept.Geometry.Point2D rimPoint = shape.Elements[1];
        double count = shape.Elements[2];
        Rebar bar = shape.Elements[3];
        Rebar tieBar = shape.Elements[4];
        // The ring radius is the distance from the centre to the rim point less the tie diameter
        // and half a bar diameter.
        double cover = tieBar.GetDiameter() + bar.GetDiameter() / 2;
        double radius = rimPoint.DistanceTo(center) - cover;
        for (int k = 0; k < count; k++)
        {
          // Bars are spaced evenly from angle 0. For example, count 4 places them at 0°, 90°, 180°
          // and 270° around the centre.
          devDept.Geometry.Point2D barCenter = new devDept.Geometry.Point2D(center.X + radius * Math.Cos(k * 3.1415926535897931 * 2 / count), center.Y + radius * Math.Sin(k * 3.1415926535897931 * 2 / count));
          Circle circle2 = new Circle(Plane.XY, barCenter, bar.GetDiameter() / 2);
          circle2.Color = System.Drawing.Color.Blue;
          circle2.LineWeight = 2;
          circle2.LineWeightMethod = colorMethodType.byEntity;
          circle2.ColorMethod = colorMethodType.byEntity;
          entities.Add(circle2);
        }
      }
      else if (shape != null && shape.GetSource().Kind == (EntityKind)4)
      {
        devDept.Geometry.Point2D start = shape.Elements[0];
        devDept.Geometry.Point2D end = shape.Elements[1];
        double count = shape.Elements[2];
        bool includeEnds = shape.Elements[3];
        Rebar bar = shape.Elements[4];
        // Example: 5 bars from (0,0) to (100,0) step by 25, giving 0, 25, 50, 75 and 100.
        double stepX = (end.X - start.X) / (count - 1);
        double stepY = (end.Y - start.Y) / (count - 1);
        for (int l = 0; l < count; l++)
        {
          // When includeEnds is false the first and last bars are dropped, so the example above
          // keeps only 25, 50 and 75.
          if ((l != 0 && l != count - 1) || includeEnds)
          {
            devDept.Geometry.Point2D barCenter = new devDept.Geometry.Point2D(start.X + l * stepX, start.Y + l * stepY);
            Circle circle3 = new Circle(Plane.XY, barCenter, bar.GetDiameter() / 2);
            circle3.Color = System.Drawing.Color.Blue;
            circle3.LineWeight = 2;
            circle3.LineWeightMethod = colorMethodType.byEntity;
            circle3.ColorMethod = colorMethodType.byEntity;
            entities.Add(circle3);
          }
        }
      }
      else if (shape != null && shape.GetSource().Kind == (EntityKind)1)
      {
        // Each pair of consecutive elements gives one line, so n elements give n − 1 lines and
        // fewer than two give none.
        object[] points = shape.Elements;
        for (int m = 0; m < points.Length - 1; m++)
        {
          // Dynamic call sites are created on first use and kept in static fields, so every
          // instance shares them.
          if (SectionPaperView.ShapeBinderCache.LineConstructor == null)
          {
            SectionPaperView.ShapeBinderCache.LineConstructor = CallSite<Func<CallSite, Type, object, object, object, object, Line>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeConstructor(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(SectionPaperView), new CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType | Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.IsStaticType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
          }
          if (SectionPaperView.ShapeBinderCache.SegmentStartMember == null)
          {
            SectionPaperView.ShapeBinderCache.SegmentStartMember = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994826535), typeof(SectionPaperView), new CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
          }
          // The same two named members are read from element m for the line's start and from
          // element m + 1 for its end.
          object startA = SectionPaperView.ShapeBinderCache.SegmentStartMember.Target(SectionPaperView.ShapeBinderCache.SegmentStartMember, points[m]);
          if (SectionPaperView.ShapeBinderCache.SegmentEndMember == null)
          {
            SectionPaperView.ShapeBinderCache.SegmentEndMember = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994826559), typeof(SectionPaperView), new CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
          }
          object startB = SectionPaperView.ShapeBinderCache.SegmentEndMember.Target(SectionPaperView.ShapeBinderCache.SegmentEndMember, points[m]);
          if (SectionPaperView.ShapeBinderCache.NextStartMember == null)
          {
            SectionPaperView.ShapeBinderCache.NextStartMember = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994826535), typeof(SectionPaperView), new CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
          }
          object endA = SectionPaperView.ShapeBinderCache.NextStartMember.Target(SectionPaperView.ShapeBinderCache.NextStartMember, points[m + 1]);
          if (SectionPaperView.ShapeBinderCache.NextEndMember == null)
          {
            SectionPaperView.ShapeBinderCache.NextEndMember = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994826559), typeof(SectionPaperView), new CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
          }
          object endB = SectionPaperView.ShapeBinderCache.NextEndMember.Target(SectionPaperView.ShapeBinderCache.NextEndMember, points[m + 1]);
          // The four values go to a Line constructor that the runtime binder picks from their
          // runtime types.
          Line line2 = SectionPaperView.ShapeBinderCache.LineConstructor.Target(SectionPaperView.ShapeBinderCache.LineConstructor, typeof(Line), startA, startB, endA, endB);
          line2.Color = System.Drawing.Color.Blue;
          line2.LineWeight = 6;
          line2.LineWeightMethod = colorMethodType.byEntity;
          line2.ColorMethod = colorMethodType.byEntity;
          entities.Add(line2);
        }
      }
      return entities;
    }

    /// <summary>
    /// Clones every region of the component for the insertion block. Unlike Draw, it does not
    /// filter by owner.
    /// </summary>
    private IEnumerable<Entity> CloneRegions(NamedItem3 component)
    {
      List<Entity> entities = new List<Entity>();
      foreach (Region source in component.GetRegions())
      {
        Region region = source.Clone() as Region;
        entities.Add(region);
      }
      return entities;
    }

    /// <summary>
    /// True only for a group item whose named item is the selected component by reference; other
    /// items return false.
    /// </summary>
    private bool IsSelectedComponentItem(IPropertyItem item)
    {
      IGroupItem groupItem = item as IGroupItem;
      return (groupItem == null ? false : ReferenceEquals(groupItem.GetNamedItem(), this.selectedComponent));
    }

    /// <summary>
    /// Holds the lazily created call sites for kind 1 shapes. The start pair binds one member name
    /// and the end pair another, each cached in its own field.
    /// </summary>
    private static class ShapeBinderCache
    {
      public static CallSite<Func<CallSite, object, object>> SegmentStartMember;

      public static CallSite<Func<CallSite, object, object>> SegmentEndMember;

      public static CallSite<Func<CallSite, object, object>> NextStartMember;

      public static CallSite<Func<CallSite, object, object>> NextEndMember;

      public static CallSite<Func<CallSite, Type, object, object, object, object, Line>> LineConstructor;
    }
  }
}
