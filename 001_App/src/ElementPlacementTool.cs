/*
 * Places pedestals by dragging a rectangle over the plan. A press stores the first corner, and the
 * release uses the other corner to choose where pedestals go. Pedestals go at crossings of grid
 * contour lines that fall inside the rectangle, at snap points found by matching repeated shapes
 * in the plan block, and at bound inputs of binding sources inside the rectangle. The start
 * command takes a history snapshot, which Cancel restores. Ok and right-click keep every pedestal
 * added. ResetState must run before a drag, because it sets the section selection and clears the
 * corner, cached property items and snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Views;
using BuildingDB.Commands.Scenarios;
using Dialogs;
using DaDB.UI.Commands;
using BuildingDB.Commands;
using BuildingDB;
using DaDB;
using DaDB.UI.PropertyItemValue;
using DaDB.UI;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;



/// <summary>
/// Tool driven by the host through GetCommands, UpdateCommandState and ExecuteCommand. Its fields
/// carry the drag state and the user's settings between those calls.
/// </summary>
internal sealed class ElementPlacementTool : ToolBase
{
  /// <summary>
  /// Snap distance, in plan units. It is used to match a point to a segment, centroid or vertex,
  /// and to merge candidate points that fall within this distance of each other.
  /// </summary>
  private double snapTolerance = 1.0;
  /// <summary>
  /// Slack on a segment parameter, so a projection between -0.01 and 1.01 still counts as lying on
  /// the segment.
  /// </summary>
  private double projectionTolerance = 0.01;
  /// <summary>
  /// Decimal places kept when vertex offsets are written into the shape keys in BuildEntityIndex.
  /// </summary>
  private int roundingDigits = 2;
  /// <summary>
  /// Holds the chosen section item. Placement is skipped while its sectionData is null, and
  /// ResetState replaces it each time the tool starts.
  /// </summary>
  internal BeamSectionState SectionSelection;
  /// <summary>
  /// Starts from the compact-UI state. ResetState resets it the same way, and the hybrid toggle
  /// only appears in the property grid when the UI is not compact.
  /// </summary>
  private ObservableFlag hybridMode = new ObservableFlag(App.Views.UIChanger.IsCompact());
  /// <summary>
  /// Passed unchanged to every AddPedestal call.
  /// </summary>
  private ObservableFlag restrictCreation = new ObservableFlag(false);
  /// <summary>
  /// Added to the X of every placement point; offsetY does the same for Y.
  /// </summary>
  private DoubleValueItem offsetX = new DoubleValueItem(0.0, AnnotationToolCommand.CoordinateUnit);
  private DoubleValueItem offsetY = new DoubleValueItem(0.0, AnnotationToolCommand.CoordinateUnit);
  /// <summary>
  /// Passed to AddPedestal as the pedestal height value.
  /// </summary>
  private DoubleValueItem heightAboveFoundation = new DoubleValueItem(0.0, AnnotationToolCommand.ElevationUnit);
  /// <summary>
  /// Set by a valid mouse press and read on release as the opposite corner of the selection
  /// rectangle. It is cleared only by ResetState, so later releases reuse the same first corner
  /// until another press replaces it.
  /// </summary>
  private ProfileSpec? firstCorner;
  /// <summary>
  /// Shape-keyed groups of block entities filled by BuildEntityIndex. Two entities share a key when
  /// they have the same relative vertex offsets and color.
  /// </summary>
  internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Line>> LinesByKey;
  internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<LinearPath>> LinearPathsByKey;
  internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Entity>> EntitiesByKey;
  /// <summary>
  /// Lazily built by GetItems. It is cleared by ResetState and after each placement, so the next
  /// GetItems call builds it again.
  /// </summary>
  private System.Collections.Generic.List<IPropertyItem> propertyItems;
  /// <summary>
  /// History state taken when the tool starts; Cancel rolls back to it.
  /// </summary>
  private Snapshot Snapshot;

  /// <summary>
  /// Starts with an empty section selection until ResetState looks up a real one.
  /// </summary>
  internal ElementPlacementTool(ToolContext context)
    : base(context, context.GetHistory())
  {
    this.SectionSelection = new BeamSectionState((NamedItem3) null);
  }

  public override string ToString() => "پی";

  /// <summary>
  /// Returns the tool to its starting values and picks the default section. The lookup matches the
  /// item named by ComEleBeam.BeamNameText in ResultColumnsByCode and falls back to the first
  /// ConnectionRules entry. That fallback throws if ConnectionRules is empty.
  /// </summary>
  internal override void ResetState()
  {
    this.offsetX.ValueDouble = 0.0;
    this.offsetY.ValueDouble = 0.0;
    this.hybridMode.Val = App.Views.UIChanger.IsCompact();
    this.heightAboveFoundation.ValueDouble = 0.0;
    this.firstCorner = new ProfileSpec?();
    this.propertyItems = (System.Collections.Generic.List<IPropertyItem>) null;
    this.Snapshot = null;
    string cid = ComEleBeam.BeamNameText;
    NamedItem3 lt = ((StopLayout) this.GetHost()).GetDrawing().ResultColumnsByCode().Where<NamedItem3>(item => item.GetName() == cid).FirstOrDefault<NamedItem3>();
    if (lt == null)
      lt = ((StopLayout) this.GetHost()).GetDrawing().ConnectionRules.First<NamedItem3>();
    if (((StopLayout) this.GetHost()).GetDrawing().DeflectionRules.Where<BuildingLevel>(level => level.GetName() == ComEleBeam.BeamBraceNameText).FirstOrDefault<BuildingLevel>() == null)
      ((StopLayout) this.GetHost()).GetDrawing().DeflectionRules.First<BuildingLevel>();
    // A new selection object is made rather than the old one being changed, so GetItems must
    // rebuild after this; the cache was cleared above for that reason.
    this.SectionSelection = new BeamSectionState(lt);
    this.Refresh();
  }

  /// <summary>
  /// Commands the host routes to this tool while it is active.
  /// </summary>
  internal override IEnumerable<ICommand> GetCommands()
  {
    return new ICommand[5]
    {
      ComEleColumn.AddNewColumnMagic,
      BuildingCommands.PointTwoD,
      CommonCommandsDa.Ok,
      CommonCommandsDa.Cancel,
      CommonCommandsDa.RightClick
    };
  }

  /// <summary>
  /// Builds the property grid once and caches it. The hybrid toggle is added only in the
  /// non-compact UI, so the list holds eight items there and seven in compact mode.
  /// </summary>
  internal override IEnumerable<IPropertyItem> GetItems()
  {
    if (this.propertyItems == null)
    {
      this.propertyItems = new System.Collections.Generic.List<IPropertyItem>();
      this.propertyItems.Add((IPropertyItem) new PropertyItem2((object) DrawMode.SelectMagic));
      if (!App.Views.UIChanger.IsCompact())
        this.propertyItems.Add((IPropertyItem) new PropertyItem((object) "حالت هیبرید", new CalcerDescriptor(new ResourceKey((byte) 1, "حالت هیبرید نازک کاری یک شاخه برای اضافه شدن امنیت و استحکام فولادی"), "حالت هیبرید", "حالت هیبرید", "پارامتر طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), (object) this.hybridMode, "IsTrueFalse", typeof (bool)));
      this.propertyItems.Add((IPropertyItem) new PropertyItem((object) "محدودیت در ایجاد پی", new CalcerDescriptor(new ResourceKey((byte) 1, "برای جلوگیری از ایجاد پی های ناخواسته در بخش های تداخلی ملحوظ شده است"), "محدودیت در ایجاد پی", "محدودیت در ایجاد پی", "پارامتر طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), (object) this.restrictCreation, "IsTrueFalse", typeof (bool)));
      // The section combo lists CalcerSource followed by ConnectionRules, sorted by name, and
      // writes the choice into SectionSelection.
      this.propertyItems.Add(new KeyedPropertyItem("جنس و مقطع", new CalcerDescriptor(new ResourceKey(1, "جنس و مقطع تیر یک شاخه به صورت پیشفرض ثبت می شوند و از طریق کمبو باکس قابل تغییر می باشند."), "جنس و مقطع", "جنس و مقطع", "پارامتر طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), this.SectionSelection, "جنس و مقطع", typeof (NamedItem3), false, true, ((StopLayout) this.GetHost()).GetDrawing().CalcerSource.Concat<NamedItem3>(((StopLayout) this.GetHost()).GetDrawing().ConnectionRules).OrderBy<NamedItem3, string>(x => x.GetName()), false, "Section Name", false));
      this.propertyItems.Add((IPropertyItem) new PropertyItem((object) "ارتفاع پی تا بالای فندانسیون", new CalcerDescriptor(new ResourceKey((byte) 1, "فاصله از سطح بالایی فونداسیون تا بالای پی در حالت پی برجسته این مقدار به شروع ظاهر شدن فونداسیون از کف پی اضافه می شود در حالت پی فرورفته این مقدار به عمق پی اضافه می شود که در نهایت کل ارتفاع پی به دست می آید"), "ارتفاع پی تا بالای فندانسیون", "ارتفاع پی تا بالای فندانسیون", "خط طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), (object) this.heightAboveFoundation, valueUnit: typeof (IDoubleForUI)));
      this.propertyItems.Add((IPropertyItem) new PropertyItem((object) "مختصات X", new CalcerDescriptor(new ResourceKey((byte) 1, "مختصات x بر مبنای مختصات مطلق"), "مختصات X", "مختصات X", "خط طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), (object) this.offsetX, valueUnit: typeof (IDoubleForUI)));
      this.propertyItems.Add((IPropertyItem) new PropertyItem((object) "مختصات Y", new CalcerDescriptor(new ResourceKey((byte) 1, "مختصات y بر مبنای مختصات مطلق"), "مختصات Y", "مختصات Y", "خط طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), (object) this.offsetY, valueUnit: typeof (IDoubleForUI)));
      // The two action buttons route to the Ok and Cancel commands, which ExecuteCommand handles.
      this.propertyItems.Add(new ActionItem2("تایید و ایجاد", new CalcerDescriptor(new ResourceKey(1, "اطلاعات وارده را تایید کرده و سپس پی را در محل مورد نظر ایجاد خواهد کرد"), "تایید و ایجاد", "اطلاعات وارده را تایید کرده و سپس پی را در محل مورد نظر ایجاد خواهد کرد", "خط طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), false, CommonCommandsDa.Ok, HeaderCommandParameter: null, IconKind: ButtonStyle.Standard, Category: "تایید و ایجاد"));
      this.propertyItems.Add(new ActionItem2("لغو و خروج", new CalcerDescriptor(new ResourceKey(1, "عملیات درج پی را لغو و خروج می کند"), "لغو و خروج", "عملیات درج پی را لغو و خروج می کند", "خط طراحی", new System.ValueTuple<bool, byte, byte, byte, byte>?()), false, CommonCommandsDa.Cancel, HeaderCommandParameter: null, IconKind: ButtonStyle.Standard, Category: "لغو و خروج"));
    }
    return this.propertyItems;
  }

  /// <summary>
  /// The tool can start only from the add command when its parameter is a StoryInfo.
  /// </summary>
  internal override bool CanExecuteCommand(CommandState state)
  {
    return state.GetCommand() == ComEleColumn.AddNewColumnMagic && state.GetCommandParameter() is StoryInfo;
  }

  /// <summary>
  /// Enables mouse press and release, Ok, Cancel and right-click, and keeps the tool open for them;
  /// the state of any other command is left as it is.
  /// </summary>
  internal override void UpdateCommandState(CommandState state)
  {
    if (state.GetCommand() != BuildingCommands.MouseLeftButtonDown && state.GetCommand() != BuildingCommands.MouseLeftButtonUp && state.GetCommand() != CommonCommandsDa.Ok && state.GetCommand() != CommonCommandsDa.Cancel && state.GetCommand() != CommonCommandsDa.RightClick)
      return;
    state.SetEnabled(true);
    state.SetKeepOpen(true);
  }

  /// <summary>
  /// Dispatches in order: start, press, release, Ok, right-click and Cancel. A press or release
  /// whose parameter fails its checks falls through to the end and returns Finish without restoring
  /// the snapshot, as does any other command.
  /// </summary>
  internal override CommandResult ExecuteCommand(CommandState state)
  {
    if (state.GetCommand() == ComEleColumn.AddNewColumnMagic && state.GetCommandParameter() is StoryInfo)
    {
      this.ResetState();
      // The snapshot is taken after ResetState, so Cancel rolls back every pedestal added during
      // this run.
      this.Snapshot = this.GetHistory().TakeSnapshot();
      state.SetEnabled(true);
      return CommandResult.Continue;
    }
    if (state.GetCommand() == BuildingCommands.MouseLeftButtonDown)
    {
      object obj = state.GetCommandParameter();
      // Only a press that carries a ProfileSpec with a first kind starts a rectangle. Its width
      // and height are read later as the X and Y of the corner.
      if (obj is ProfileSpec spec && spec.GetFirstKind() != null)
      {
        this.firstCorner = state.GetCommandParameter() as ProfileSpec?;
        state.SetEnabled(true);
        return CommandResult.Continue;
      }
    }
    if (this.firstCorner.HasValue && state.GetCommand() == BuildingCommands.MouseLeftButtonUp)
    {
      object obj = state.GetCommandParameter();
      if (obj is ProfileSpec click)
      {
        // A release places pedestals only after a press and with a section chosen; otherwise it
        // falls through and finishes the tool.
        if (click.GetFirstKind() != null && this.SectionSelection.sectionData != null)
        {
          // Snap points come only from the release point, not from the first corner.
          Point2D[] snapPoints = this.FindSnapPoints(click.GetWidth(), click.GetHeight());
          // Multi-story branch, taken when the release carries a list of stories that includes its
          // first kind. Each distinct owner node gets its own pass.
          if (click.GetItems() != null && System.Linq.Enumerable.Contains<StoryInfo>((System.Collections.Generic.IEnumerable<StoryInfo>) click.GetItems(), click.GetFirstKind()))
          {
            foreach (BuildingElement element in click.GetItems().Select<StoryInfo, BuildingElement>(item => item.GetOwnerNode()).Distinct<BuildingElement>())
            {
              BuildingElement layer = element;
              // For a node that owns several stories in the list, the first one found is used for
              // the foundation check and the contour build.
              StoryInfo story = click.GetItems().First<StoryInfo>(item => item.GetOwnerNode() == layer);
              // Without a foundation and outside hybrid mode, a message is shown and the loop
              // stops, so owner nodes later in the list get no pedestals in this branch.
              if (story.FoundationCount() == 0 && !this.hybridMode.Val)
              {
                MessageBox.Show("فاندانسیون درمحل موردنظر وجود ندارد", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                break;
              }
              // The rectangle is normalised so the drag can go in any direction. For example, a
              // press at (5,8) and a release at (2,10) give X 2..5 and Y 8..10.
              double minX = Math.Min(this.firstCorner.Value.GetWidth(), click.GetWidth());
              double maxX = Math.Max(this.firstCorner.Value.GetWidth(), click.GetWidth());
              double minY = Math.Min(this.firstCorner.Value.GetHeight(), click.GetHeight());
              double maxY = Math.Max(this.firstCorner.Value.GetHeight(), click.GetHeight());
              System.Collections.Generic.List<LinearPath> list = new System.Collections.Generic.List<LinearPath>();
              // Gathers contour paths from every coordinate system, evaluated against this story's
              // frame analysis.
              foreach (GridSystem grid in PrilaFens.WinMain.Building.UIListCoordinateSystems)
              {
                FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetFrameAnalysis(story);
                System.Collections.Generic.IEnumerable<ContourPath> contours;
                System.Collections.Generic.IEnumerable<Segment2D> segments;
                grid.GetSegments(analysis, out contours, out segments);
                list.AddRange(contours.Select<ContourPath, LinearPath>((Func<ContourPath, LinearPath>) (contour => contour.BuildLinearPath(story, 0.0))));
              }
              System.Collections.Generic.List<Point3D> point3DList = new System.Collections.Generic.List<Point3D>();
              System.Collections.Generic.List<LinearPath> source3 = new System.Collections.Generic.List<LinearPath>();
              // Intersects each unordered pair once. source3 holds the paths already visited, so
              // Except leaves only the later ones. With paths A, B and C this tests A×B, A×C and
              // B×C.
              foreach (LinearPath first in list)
              {
                source3.Add(first);
                foreach (LinearPath linearPath in list.Except<LinearPath>((System.Collections.Generic.IEnumerable<LinearPath>) source3).ToArray<LinearPath>())
                  point3DList.AddRange((System.Collections.Generic.IEnumerable<Point3D>) first.IntersectWith((ICurve) linearPath));
              }
              // Crossings are kept within 2.0 units outside the rectangle on every side, so a
              // crossing on the rectangle edge still counts.
              foreach (Point3D p in point3DList.Where<Point3D>((Func<Point3D, bool>) (pt => pt.X >= minX - 2.0 && pt.X <= maxX + 2.0 && pt.Y >= minY - 2.0 && pt.Y <= maxY + 2.0)))
                layer.AddPedestal((ISection) null, p.X + this.offsetX.ValueDouble, p.Y + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
              // Snap points are added without the rectangle test.
              foreach (Point2D point2D in snapPoints)
                layer.AddPedestal((ISection) null, point2D.X + this.offsetX.ValueDouble, point2D.Y + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
            }
          }
          else if (click.GetFirstKind().FoundationCount() > 0 || this.hybridMode.Val)
          {
            // Single-story branch. It places pedestals like the loop above, but on the owner of
            // the first kind only, and only if that story has a foundation or hybrid mode is on.
            StoryInfo story = click.GetFirstKind();
            double minX = Math.Min(this.firstCorner.Value.GetWidth(), click.GetWidth());
            double maxX = Math.Max(this.firstCorner.Value.GetWidth(), click.GetWidth());
            double minY = Math.Min(this.firstCorner.Value.GetHeight(), click.GetHeight());
            double maxY = Math.Max(this.firstCorner.Value.GetHeight(), click.GetHeight());
            System.Collections.Generic.List<LinearPath> list = new System.Collections.Generic.List<LinearPath>();
            foreach (GridSystem grid in PrilaFens.WinMain.Building.UIListCoordinateSystems)
            {
              FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetFrameAnalysis(story);
              System.Collections.Generic.IEnumerable<ContourPath> contours;
              System.Collections.Generic.IEnumerable<Segment2D> segments;
              grid.GetSegments(analysis, out contours, out segments);
              list.AddRange(contours.Select<ContourPath, LinearPath>((Func<ContourPath, LinearPath>) (contour => contour.BuildLinearPath(story, 0.0))));
            }
            System.Collections.Generic.List<Point3D> point3DList = new System.Collections.Generic.List<Point3D>();
            System.Collections.Generic.List<LinearPath> source3 = new System.Collections.Generic.List<LinearPath>();
            foreach (LinearPath first in list)
            {
              source3.Add(first);
              foreach (LinearPath linearPath in list.Except<LinearPath>((System.Collections.Generic.IEnumerable<LinearPath>) source3).ToArray<LinearPath>())
                point3DList.AddRange((System.Collections.Generic.IEnumerable<Point3D>) first.IntersectWith((ICurve) linearPath));
            }
            foreach (Point3D p in point3DList.Where<Point3D>((Func<Point3D, bool>) (pt => pt.X >= minX - 2.0 && pt.X <= maxX + 2.0 && pt.Y >= minY - 2.0 && pt.Y <= maxY + 2.0)))
              click.GetFirstKind().GetOwnerNode().AddPedestal(null, p.X + this.offsetX.ValueDouble, p.Y + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
            foreach (Point2D point2D in snapPoints)
              click.GetFirstKind().GetOwnerNode().AddPedestal(null, point2D.X + this.offsetX.ValueDouble, point2D.Y + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
          }
          else
          {
            // The message is shown and nothing is placed, but the binding-source pass below still
            // runs.
            MessageBox.Show("فاندانسیون درمحل موردنظر وجود ندارد", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
          }
          // Binding sources tied to the first kind are also checked against the same rectangle.
          foreach (ArgumentInfo argument in ((StopLayout) this.GetHost()).GetDrawing().BindingSources.Where<ArgumentInfo>(item => item.GetSelectedStory() == click.GetFirstKind()))
          {
            double num1 = Math.Min(this.firstCorner.Value.GetWidth(), click.GetWidth());
            double num2 = Math.Max(this.firstCorner.Value.GetWidth(), click.GetWidth());
            double num3 = Math.Min(this.firstCorner.Value.GetHeight(), click.GetHeight());
            double num4 = Math.Max(this.firstCorner.Value.GetHeight(), click.GetHeight());
            // Inputs with no Bounds are skipped.
            foreach (ValuationInputs input in argument.Sources.Where<ValuationInputs>(z => z.Bounds != null))
            {
              bool isFoundation = PrilaFens.WinMain.MBuilding.HasCalcer(argument, CalcerBase.Foundation);
              // An input's absolute position is its Bounds plus the row position of the argument's
              // selected story.
              double key = argument.GetContentRow().GetX(argument.GetSelectedStory(), true);
              double num5 = argument.GetContentRow().GetY(argument.GetSelectedStory(), true);
              // Same rectangle test as above, with 2.0 units of slack on every side.
              if (input.Bounds.X + key >= num1 - 2.0 && input.Bounds.X + key <= num2 + 2.0 && input.Bounds.Y + num5 >= num3 - 2.0 && input.Bounds.Y + num5 <= num4 + 2.0)
              {
                if (click.GetItems() != null && System.Linq.Enumerable.Contains<StoryInfo>((System.Collections.Generic.IEnumerable<StoryInfo>) click.GetItems(), click.GetFirstKind()))
                {
                  // In the multi-story case, only stories that pass CanPlaceOn supply owner nodes,
                  // and each distinct node gets one pedestal per input.
                  foreach (BuildingElement element in click.GetItems().Where<StoryInfo>(this.CanPlaceOn).Select<StoryInfo, BuildingElement>(item => item.GetOwnerNode()).Distinct<BuildingElement>())
                    element.AddPedestal((ISection) null, input.Bounds.X + key + this.offsetX.ValueDouble, input.Bounds.Y + num5 + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
                }
                else if (click.GetFirstKind().FoundationCount() > 0 || this.hybridMode.Val)
                  click.GetFirstKind().GetOwnerNode().AddPedestal(null, input.Bounds.X + key + this.offsetX.ValueDouble, input.Bounds.Y + num5 + this.offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, this.SectionSelection.Section, this.heightAboveFoundation.ValueDouble, this.hybridMode.Val, this.restrictCreation.Val);
                else
                {
                  MessageBox.Show("فاندانسیون درمحل موردنظر وجود ندارد", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
              }
            }
          }
          // The cached property items are dropped so the next GetItems call builds them again; the
          // tool then stays open for another drag.
          state.SetEnabled(true);
          this.propertyItems = (System.Collections.Generic.List<IPropertyItem>) null;
          return CommandResult.Continue;
        }
      }
    }
    // Ok and right-click both finish and keep every pedestal added since the snapshot.
    if (state.GetCommand() == CommonCommandsDa.Ok)
    {
      state.SetEnabled(true);
      return CommandResult.Finish;
    }
    if (state.GetCommand() == CommonCommandsDa.RightClick)
    {
      state.SetEnabled(true);
      return CommandResult.Finish;
    }
    // Only Cancel reaches the restore step below.
    if (state.GetCommand() != CommonCommandsDa.Cancel)
      return CommandResult.Finish;
    // Rolls the history back to the state taken when the tool started.
    this.GetHistory().RestoreSnapshot(this.Snapshot);
    state.SetEnabled(true);
    return CommandResult.Finish;
  }

  /// <summary>
  /// Rebuilds the three shape dictionaries from the first BlockInstanceBuilder among the model's
  /// entities. If there is none, the dictionaries are left empty and no snap points result.
  /// </summary>
  private void BuildEntityIndex()
  {
    this.LinesByKey = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Line>>();
    this.LinearPathsByKey = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<LinearPath>>();
    this.EntitiesByKey = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Entity>>();
    BlockInstanceBuilder alt1 = (BlockInstanceBuilder) PrilaFens.WinMain.winMainThis.daModel_PlanD2.model1.GetEntities(1).Where<EntityBase2>((Func<EntityBase2, bool>) (item => item is BlockInstanceBuilder)).FirstOrDefault<EntityBase2>();
    if (alt1 == null)
      return;
    this.LinesByKey = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Line>>();
    foreach (Entity entity1 in alt1.source.ContentBlock.Entities)
    {
      // The clone, not the block's own entity, is moved into place by the instance transform, so
      // the keys and positions are in plan coordinates.
      Entity entity = (Entity) entity1.Clone();
      entity.TransformBy(alt1.source.BuildTransform());
      string key = string.Empty;
      // Entities with no vertices are left out of every dictionary.
      if (entity.Vertices != null && entity.Vertices.Length != 0)
      {
        Point3D vertex = ((IEnumerable<Point3D>) entity.Vertices).First<Point3D>();
        // The key lists each vertex's offset from the first vertex, so equal shapes at different
        // places share a key. For example, a line from (10,5) to (13.456,5) gives ",3.46,0", and
        // the entity's color is appended after it.
        foreach (Point3D point3D in entity.Vertices)
        {
          if (!(point3D == vertex))
            key = key + "," + Math.Round(point3D.X - vertex.X, this.roundingDigits).ToString() + "," + Math.Round(point3D.Y - vertex.Y, this.roundingDigits).ToString();
        }
        string key1 = key + entity.Color.ToString();
        Line line = entity as Line;
        if (line != null)
        {
          string key2 = "Line" + key1;
          List<Line> lineList;
          if (this.LinesByKey.TryGetValue(key2, out lineList))
            lineList.Add(line);
          else
            this.LinesByKey[key2] = new System.Collections.Generic.List<Line>()
            {
              line
            };
        }
        else
        {
          LinearPath linearPath1 = entity as LinearPath;
          // Only two-vertex linear paths are treated as segments; other paths fall through to the
          // general group below.
          if (linearPath1 != null && linearPath1.Vertices.Length == 2)
          {
            string key2 = "LinearPath" + key1;
            List<LinearPath> linearPathList;
            if (this.LinearPathsByKey.TryGetValue(key2, out linearPathList))
              linearPathList.Add(linearPath1);
            else
              this.LinearPathsByKey[key2] = new System.Collections.Generic.List<LinearPath>()
              {
                linearPath1
              };
          }
          else
          {
            // Block references are grouped by block name as well as shape, so different blocks
            // with the same outline stay apart.
            BlockReference blockReference = entity as BlockReference;
            if (blockReference != null)
            {
              string key2 = "Instance" + blockReference.BlockName + "," + key1;
              List<Entity> entityList;
              if (this.EntitiesByKey.TryGetValue(key2, out entityList))
                entityList.Add((Entity) blockReference);
              else
                this.EntitiesByKey[key2] = new System.Collections.Generic.List<Entity>()
                {
                  (Entity) blockReference
                };
            }
            else
            {
              // Everything else is grouped by its runtime type name plus the shape key.
              string key2 = entity.GetType().ToString() + "," + key1;
              List<Entity> entityList;
              if (this.EntitiesByKey.TryGetValue(key2, out entityList))
                entityList.Add(entity);
              else
                this.EntitiesByKey[key2] = new System.Collections.Generic.List<Entity>()
                {
                  entity
                };
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Finds points near (x, y) that are confirmed by repeated shapes. For each group, the first
  /// member close to the click sets a relative position, and that position is then applied to every
  /// member of the group. Candidates within snapTolerance of each other are merged, and only points
  /// with a total count above 1 are returned.
  /// </summary>
  private Point2D[] FindSnapPoints(double x, double y)
  {
    // The index is rebuilt on every call, so it follows the current block contents.
    this.BuildEntityIndex();
    Point2D p = new Point2D(x, y);
    // Counts hits per candidate point. Merged points keep the first key found rather than an
    // average.
    System.Collections.Generic.Dictionary<Point2D, int> dictionary = new System.Collections.Generic.Dictionary<Point2D, int>();
    foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Line>> keyValuePair in this.LinesByKey)
    {
      System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Line>> keyValuePair1 = new System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Line>>();
      double num1 = 0.0;
      foreach (Line line in keyValuePair.Value)
      {
        Segment2D segment2D = new Segment2D((Point2D) line.StartPoint, (Point2D) line.EndPoint);
        // A line matches when the click lies within snapTolerance of it and its projection falls
        // within the segment's 0..1 range plus the slack.
        if (p.DistanceTo(segment2D) < this.snapTolerance)
        {
          // For example, with a segment from (0,0) to (10,0) and a click at (4,0.5), the distance
          // 0.5 is under 1 and the parameter is 0.4. A same-key line from (0,20) to (10,20) then
          // yields (4,20).
          double num2 = segment2D.Project(p);
          if (num2 > -this.projectionTolerance && num2 < 1.0 + this.projectionTolerance)
          {
            keyValuePair1 = keyValuePair;
            num1 = num2;
            break;
          }
        }
      }
      if (keyValuePair1.Key != null && keyValuePair1.Key != string.Empty)
      {
        // Every line in the matched group gives a point at the same parameter, including the line
        // that matched. A lone line therefore counts only 1 and is returned only if another hit
        // lands on the same spot.
        foreach (Line line in keyValuePair1.Value)
        {
          Segment2D segment2D = new Segment2D((Point2D) line.StartPoint, (Point2D) line.EndPoint);
          Point2D key = segment2D.PointAt(num1);
          Point2D pt2 = dictionary.Keys.Where<Point2D>(k => AnnotationToolCommand.AreEqual2D(key, k, this.snapTolerance)).FirstOrDefault<Point2D>();
          if (pt2 != (Point2D) null)
            dictionary[pt2] = dictionary[pt2] + 1;
          else
            dictionary[key] = 1;
        }
      }
    }
    // Two-vertex linear paths are handled exactly like lines.
    foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<LinearPath>> keyValuePair in this.LinearPathsByKey)
    {
      System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<LinearPath>> keyValuePair2 = new System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<LinearPath>>();
      double num1 = 0.0;
      foreach (LinearPath linearPath in keyValuePair.Value)
      {
        Segment2D segment2D = new Segment2D((Point2D) linearPath.StartPoint, (Point2D) linearPath.EndPoint);
        if (p.DistanceTo(segment2D) < this.snapTolerance)
        {
          double num2 = segment2D.Project(p);
          if (num2 > -this.projectionTolerance && num2 < 1.0 + this.projectionTolerance)
          {
            keyValuePair2 = keyValuePair;
            num1 = num2;
            break;
          }
        }
      }
      if (keyValuePair2.Key != null && keyValuePair2.Key != string.Empty)
      {
        foreach (LinearPath linearPath in keyValuePair2.Value)
        {
          Segment2D segment2D = new Segment2D((Point2D) linearPath.StartPoint, (Point2D) linearPath.EndPoint);
          Point2D key = segment2D.PointAt(num1);
          Point2D pt2 = dictionary.Keys.Where<Point2D>(k => AnnotationToolCommand.AreEqual2D(key, k, this.snapTolerance)).FirstOrDefault<Point2D>();
          if (pt2 != (Point2D) null)
            dictionary[pt2] = dictionary[pt2] + 1;
          else
            dictionary[key] = 1;
        }
      }
    }
    // Other entities are matched by vertex centroid or by a vertex, and the match fixes an offset
    // from the centroid that is reused across the group.
    foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Entity>> keyValuePair in this.EntitiesByKey)
    {
      System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Entity>> keyValuePair3 = new System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Entity>>();
      double num1 = 0.0;
      double num2 = 0.0;
      // Weight for each hit from this group. It is 2 for block references, meshes or closed vertex
      // lists, so a single such entity already passes the "above 1" filter.
      int num3 = 1;
      foreach (Entity entity in keyValuePair.Value)
      {
        if (entity is BlockReference || entity is Mesh)
          num3 = 2;
        System.Collections.Generic.List<Point2D> point2DList = new System.Collections.Generic.List<Point2D>((IEnumerable<Point2D>) entity.Vertices);
        // A closed list repeats its first vertex at the end; the duplicate is dropped so the
        // centroid is not pulled toward that corner.
        if (point2DList.Count<Point2D>() > 1 && AnnotationToolCommand.AreEqual2D(point2DList.First<Point2D>(), point2DList.Last<Point2D>(), 0.1))
        {
          point2DList.RemoveAt(0);
          num3 = 2;
        }
        Point2D p1 = new Point2D(point2DList.Select<Point2D, double>((Func<Point2D, double>) (pt => pt.X)).Average(), point2DList.Select<Point2D, double>((Func<Point2D, double>) (pt => pt.Y)).Average());
        // A click on the centroid matches the group with a zero offset, and the scan of this group
        // stops.
        if (AnnotationToolCommand.AreEqual2D(p1, p, this.snapTolerance))
        {
          keyValuePair3 = keyValuePair;
          break;
        }
        // Vertices are checked only while the group is still unmatched. The first vertex near the
        // click fixes the offset from that entity's centroid.
        if (keyValuePair3.Key == null || keyValuePair3.Key == string.Empty)
        {
          foreach (Point2D vertex in point2DList)
          {
            if (AnnotationToolCommand.AreEqual2D(vertex, p, this.snapTolerance))
            {
              keyValuePair3 = keyValuePair;
              num1 = vertex.X - p1.X;
              num2 = vertex.Y - p1.Y;
              break;
            }
          }
        }
      }
      if (keyValuePair3.Key != null && keyValuePair3.Key != string.Empty)
      {
        foreach (Entity entity in keyValuePair3.Value)
        {
          List<Point2D> point2DList = new System.Collections.Generic.List<Point2D>((IEnumerable<Point2D>) entity.Vertices);
          if (point2DList.Count<Point2D>() > 1 && AnnotationToolCommand.AreEqual2D(point2DList.First<Point2D>(), point2DList.Last<Point2D>(), this.snapTolerance))
            point2DList.RemoveAt(0);
          Point2D p1 = new Point2D(point2DList.Select<Point2D, double>((Func<Point2D, double>) (pt => pt.X)).Average(), point2DList.Select<Point2D, double>((Func<Point2D, double>) (pt => pt.Y)).Average());
          // Each member's candidate is its own centroid moved by the offset found at the match, so
          // the same corner or centre is picked on every copy.
          Point2D key = new Point2D(p1.X + num1, p1.Y + num2);
          Point2D pt2 = dictionary.Keys.Where<Point2D>(k => AnnotationToolCommand.AreEqual2D(key, k, this.snapTolerance)).FirstOrDefault<Point2D>();
          if (pt2 != (Point2D) null)
            dictionary[pt2] = dictionary[pt2] + num3;
          else
            dictionary[key] = num3;
        }
      }
    }
    // Keeps points whose total weight is at least 2. These are either two merged hits or one
    // weighted hit.
    return dictionary.Where<System.Collections.Generic.KeyValuePair<Point2D, int>>((Func<System.Collections.Generic.KeyValuePair<Point2D, int>, bool>) (pair => pair.Value > 1)).Select<System.Collections.Generic.KeyValuePair<Point2D, int>, Point2D>((Func<System.Collections.Generic.KeyValuePair<Point2D, int>, Point2D>) (pair => pair.Key)).ToArray<Point2D>();
  }

  /// <summary>
  /// A story accepts pedestals when it has at least one foundation, or in hybrid mode regardless of
  /// foundations.
  /// </summary>
  private bool CanPlaceOn(StoryInfo story)
  {
    return story.FoundationCount() > 0 || this.hybridMode.Val;
  }
}
