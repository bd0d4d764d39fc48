/*
 * Lets the user drag a box on a plan and creates beams inside it, for the picked story or for
 * every story given with the pointer. A beam comes from one of three sources: grid paths split
 * where they cross, column points joined by ConnectPoints along a chosen angle, and lines on a
 * chosen layer of an imported drawing block. ExecuteCommand handles the flow: AddNewBeamMagic
 * resets state, loads drawing lines and stores a restore point; mouse-down records dragStart;
 * mouse-up builds the beams. Ok ends the command, and Cancel rolls back to the stored restore
 * point. createdSegments carries column-mode beams from one drag to the next so that later links
 * avoid them. GetItems reads layerNames, which only LoadDrawingLines fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Holds drag and option state across the commands of one session. ResetState clears the
/// per-session data but keeps startAngle, angleTolerance and useColumns.
/// </summary>
internal sealed class BeamFromLinesTool : ToolBase {
    /// <summary>
    /// Lines of the drawing block, moved into model coordinates. A polyline is stored as one
    /// two-point line per edge.
    /// </summary>
    private List<Line> drawingLines;
    private HashSet<string> layerNames;
    /// <summary>
    /// Pointer spec taken at mouse-down. Mouse-up does nothing while it is null, and after a
    /// mouse-up it stays set until ResetState clears it.
    /// </summary>
    private ProfileSpec? dragStart;
    /// <summary>
    /// Cached property list, built lazily by GetItems. Setting it to null makes the next call
    /// rebuild it.
    /// </summary>
    private List<IPropertyItem> propertyItems;
    /// <summary>
    /// Holds the chosen section and drawing layer. The property items edit it, and beam creation
    /// reads it.
    /// </summary>
    internal BeamSectionState BeamOptions;
    /// <summary>
    /// Entered in degrees and turned into radians before ConnectPoints uses it.
    /// </summary>
    private DoubleValueItem startAngle = new DoubleValueItem(0.0, AnnotationToolCommand.DegreeUnit);
    private DoubleValueItem angleTolerance = new DoubleValueItem(0.0, AnnotationToolCommand.DegreeUnit);
    /// <summary>
    /// False selects grid mode and true selects column mode when mouse-up builds beams.
    /// </summary>
    private ObservableFlag useColumns = new ObservableFlag(false);
    /// <summary>
    /// Segments made in column mode, kept per story. Later drags on the same story treat them as
    /// obstacles.
    /// </summary>
    private Dictionary<StoryInfo, List<Segment2D>> createdSegments = new Dictionary<StoryInfo, List<Segment2D>>();
    private DoubleValueItem offset = new DoubleValueItem(0.0, AnnotationToolCommand.Standard);
    internal BeamFromLinesTool(ToolContext cad_InstanceCommand)
      : base(cad_InstanceCommand, cad_InstanceCommand.nrt()) {
      BeamOptions = new BeamSectionState(null);
      useColumns.Val = false;
      startAngle.ValueDouble = 0.0;
      // With the default 10 degrees, ConnectPoints accepts candidates whose direction lies within
      // ±10° of startAngle.
      angleTolerance.ValueDouble = 10.0;
      drawingLines = new List<Line>();
    }
    public override string ToString() {
      return StringDecoder.GetString(994778960);
    }
    /// <summary>
    /// Looks for the section whose name equals ComEleBeam.BeamNameText and falls back to the first
    /// ConnectionRules entry. First() throws when that collection is empty.
    /// </summary>
    internal override void ResetState() {
      createdSegments = new Dictionary<StoryInfo, List<Segment2D>>();
      drawingLines = new List<Line>();
      propertyItems = null;
      offset.ValueDouble = 0.0;
      dragStart = null;
      NamedItem3 section = ((StopLayout)nry()).GetDrawing().ResultColumnsByCode().Where((NamedItem3 aez) => aez.ReadName() == ComEleBeam.BeamNameText).FirstOrDefault();
      if (section == null) {
        section = ((StopLayout)nry()).GetDrawing().ConnectionRules.First();
      }
      BuildingLevel beamLevel = ((StopLayout)nry()).GetDrawing().DeflectionRules.Where((BuildingLevel aei) => aei.ReadName() == ComEleBeam.BeamBraceNameText).FirstOrDefault();
      if (beamLevel == null) {
        beamLevel = ((StopLayout)nry()).GetDrawing().DeflectionRules.First();
      }
      BeamOptions = new BeamSectionState(section);
      Refresh();
    }
    /// <summary>
    /// The list is built once and then reused until propertyItems is set to null. The layer choices
    /// are a sorted copy of layerNames, so that set must be loaded before the first call.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems() {
      if (propertyItems == null) {
        propertyItems = new List<IPropertyItem> {
        new PropertyItem2(DrawMode.SelectMagic),
        new KeyedPropertyItem(StringDecoder.GetString(994795934), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994779006)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994778475)), BeamOptions, StringDecoder.GetString(994795934), typeof(NamedItem3), false, true, from se in ((StopLayout)nry()).GetDrawing().CalcerSource.Concat(((StopLayout)nry()).GetDrawing().ConnectionRules)
               orderby se.ReadName()
               select se, false, StringDecoder.GetString(994812518)),
        new PropertyItem(StringDecoder.GetString(994778899), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778939)), StringDecoder.GetString(994778899), StringDecoder.GetString(994779116), StringDecoder.GetString(994779017)), useColumns, StringDecoder.GetString(994777145), typeof(bool), false, true),
        new KeyedPropertyItem(StringDecoder.GetString(994778702), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778718)), StringDecoder.GetString(994778702), StringDecoder.GetString(994778702), StringDecoder.GetString(994778739)), BeamOptions, StringDecoder.GetString(994776193), typeof(string), false, true, layerNames.OrderBy((string str) => str).ToArray(), true, StringDecoder.GetString(994820992)),
        new PropertyItem(StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778658)), StringDecoder.GetString(994778839), StringDecoder.GetString(994778778), StringDecoder.GetString(994779017)), startAngle, string.Empty, typeof(IDoubleForUI), false, true),
        new PropertyItem(StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994778791)), StringDecoder.GetString(994763096), StringDecoder.GetString(994763123), StringDecoder.GetString(994779017)), angleTolerance, string.Empty, typeof(IDoubleForUI), false, true),
        new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977)), false, CommonCommandsDa.Ok, null, ButtonStyle.Primary, StringDecoder.GetString(994777250)),
        new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977)), false, CommonCommandsDa.Cancel, null, ButtonStyle.Primary, StringDecoder.GetString(994777867))
      };
      }
      return propertyItems;
    }
    /// <summary>
    /// Lists every command this tool takes part in. AddNewBeamMagicOnAngle and PointTwoD have no
    /// branch of their own in ExecuteCommand.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands() {
      return new ICommand[6]
      {
        ComEleBeam.AddNewBeamMagic,
        ComEleBeam.AddNewBeamMagicOnAngle,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,
        CommonCommandsDa.RightClick
      };
    }
    /// <summary>
    /// Only AddNewBeamMagic with a StoryInfo parameter may start the tool.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state) {
      if ((object)state.GetCommand() == ComEleBeam.AddNewBeamMagic && state.GetCommandParameter() is StoryInfo) {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Keeps the mouse, Ok, Cancel and right-click commands enabled and the tool open while it
    /// runs.
    /// </summary>
    internal override void UpdateCommandState(CommandState state) {
      if ((object)state.GetCommand() == ComEleBeam.AddNewBeamMagicOnAngle || (object)state.GetCommand() == BuildingCommands.MouseLeftButtonDown || (object)state.GetCommand() == BuildingCommands.MouseLeftButtonUp || (object)state.GetCommand() == CommonCommandsDa.Ok || (object)state.GetCommand() == CommonCommandsDa.Cancel || (object)state.GetCommand() == CommonCommandsDa.RightClick) {
        state.SetEnabled(true);
        state.SetKeepOpen(true);
      }
    }
    /// <summary>
    /// Each command is matched in turn. Any case that does not return early drops to the final
    /// JustEndofCommand.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state) {
      if ((object)state.GetCommand() == ComEleBeam.AddNewBeamMagic && state.GetCommandParameter() is StoryInfo) {
        ResetState();
        // Runs after ResetState so that drawingLines and layerNames match the drawing before
        // GetItems reads them.
        LoadDrawingLines();
        // The value kept here is handed back to RestoreSnapshot when Cancel is chosen.
        StartRestorePoint = nrt().TakeRestorePoint();
        state.SetEnabled(true);
        return CommandResult.JustUpdatWS;
      }
      if ((object)state.GetCommand() == BuildingCommands.MouseLeftButtonDown && state.GetCommandParameter() is ProfileSpec) {
        // A press whose GetFirstKind is null is not recorded. It falls through and ends the
        // command.
        if (((ProfileSpec)state.GetCommandParameter()).GetFirstKind() != null) {
          dragStart = state.GetCommandParameter() as ProfileSpec?;
          state.SetEnabled(true);
          return CommandResult.JustUpdatWS;
        }
      }
      if (dragStart.HasValue && (object)state.GetCommand() == BuildingCommands.MouseLeftButtonUp && state.GetCommandParameter() is ProfileSpec) {
        ProfileSpec endSpec = (ProfileSpec)state.GetCommandParameter();
        if (endSpec.GetFirstKind() != null && BeamOptions.sectionData != null) {
          ProfileSpec startSpec = dragStart.Value;
          // The target story is read from the release spec, not from the press.
          StoryInfo story = endSpec.GetFirstKind().GetAncestor(endSpec.GetCount());
          // Dragging toward a smaller X value selects lines in crossing mode. Dragging the other
          // way selects in window mode.
          bool isCrossing = endSpec.GetWidth() < startSpec.GetWidth();
          // The box is normalised from the two corners. For example, a press at (100, 50) and a
          // release at (20, 80) give X from 20 to 100 and Y from 50 to 80, with isCrossing true.
          double minX = System.Math.Min(startSpec.GetWidth(), endSpec.GetWidth());
          double maxX = System.Math.Max(startSpec.GetWidth(), endSpec.GetWidth());
          double minY = System.Math.Min(startSpec.GetHeight(), endSpec.GetHeight());
          double maxY = System.Math.Max(startSpec.GetHeight(), endSpec.GetHeight());
          // Drops zero-length pieces and keeps a piece only if both ends lie in the box grown by 2
          // units per side. For example, with X from 20 to 100, an end at 101.5 passes.
          Func<(Point3D P0, Point3D P1), bool> isInsideBounds = ((Point3D P0, Point3D P1) ss) => (ss.P0.X != ss.P1.X || ss.P0.Y != ss.P1.Y) && ss.P0.X >= minX - 2.0 && ss.P0.X <= maxX + 2.0 && ss.P0.Y >= minY - 2.0 && ss.P0.Y <= maxY + 2.0 && ss.P1.X >= minX - 2.0 && ss.P1.X <= maxX + 2.0 && ss.P1.Y >= minY - 2.0 && ss.P1.Y <= maxY + 2.0;
          IEnumerator<StoryInfo> enumerator;
          // Grid mode works on the path intersections of the coordinate systems, while column mode
          // joins column points.
          if (!useColumns.Val) {
            // When the pointer carries a list of stories that includes the picked one, each
            // distinct story gets beams. Otherwise only the picked story does.
            if (endSpec.GetItems() != null && endSpec.GetItems().Contains(story)) {
              enumerator = endSpec.GetItems().Distinct().GetEnumerator();
              try {
                while (enumerator.MoveNext()) {
                  StoryInfo current = enumerator.Current;
                  List<LinearPath> list = new List<LinearPath>();
                  // Gathers the line paths of every coordinate system for this story into one
                  // list.
                  foreach (ColumnDrawingBase item in PrilaFens.WinMain.Building.UIListCoordinateSystems) {
                    item.GetSegments(PrilaFens.WinMain.MBuilding.FindEntity(current), out var lstLine, out var _);
                    list.AddRange(lstLine.Select((ContourPath path) => path.BuildLinearPath(current, 0.0)));
                  }
                  List<(Point3D P0, Point3D P1)> list2 = new List<(Point3D P0, Point3D P1)>();
                  // Splits each path at its crossings with every other path. Points whose
                  // parameter on the path lies outside 0 to its length are dropped, and the rest
                  // are sorted by that parameter.
                  foreach (LinearPath item2 in list) {
                    List<(double, Point3D)> list3 = new List<(double, Point3D)>();
                    foreach (LinearPath item3 in list) {
                      if (item2 != item3) {
                        Point3D[] array = item2.IntersectWith(item3);
                        foreach (Point3D point3D in array) {
                          item2.ClosestPointTo(point3D, out var paramOnCurve);
                          if (paramOnCurve >= 0.0 && paramOnCurve <= item2.Length()) {
                            list3.Add((paramOnCurve, point3D));
                          }
                        }
                      }
                    }
                    (double, Point3D)[] array2 = list3.OrderBy(((double, Point3D) ui) => ui.Item1).ToArray();
                    // Consecutive crossings form the pieces. For example, crossings at parameters
                    // 0, 4 and 9 give the pieces 0–4 and 4–9. A path with fewer than two crossings
                    // gives none.
                    for (int k = 0; k < array2.Length - 1; k++) {
                      list2.Add((array2[k].Item2, array2[k + 1].Item2));
                    }
                  }
                  List<(Point3D P0, Point3D P1)> list4 = list2.Where(isInsideBounds).ToList();
                  foreach (var item4 in list4) {
                    // Both ends take GetSecondKind when it is set, and CurrentLevel otherwise.
                    // Each piece is built on the owner node of its own story.
                    current.GetOwnerNode().BuildBeam(item4.P0.X, item4.P0.Y, item4.P1.X, item4.P1.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
                  }
                }
              } finally {
                // Releases the enumerator on every exit path, as a foreach would.
                if (enumerator != null) {
                  enumerator.Dispose();
                }
              }
            }
            else if (story != null) {
              List<LinearPath> list5 = new List<LinearPath>();
              foreach (ColumnDrawingBase item5 in PrilaFens.WinMain.Building.UIListCoordinateSystems) {
                item5.GetSegments(PrilaFens.WinMain.MBuilding.FindEntity(story), out var lstLine2, out var _);
                list5.AddRange(lstLine2.Select((ContourPath path) => path.BuildLinearPath(story, 0.0)));
              }
              List<(Point3D P0, Point3D P1)> list6 = new List<(Point3D P0, Point3D P1)>();
              foreach (LinearPath item6 in list5) {
                List<(double, Point3D)> list7 = new List<(double, Point3D)>();
                foreach (LinearPath item7 in list5) {
                  if (item6 != item7) {
                    Point3D[] array3 = item6.IntersectWith(item7);
                    foreach (Point3D point3D2 in array3) {
                      item6.ClosestPointTo(point3D2, out var paramOnCurve2);
                      if (paramOnCurve2 >= 0.0 && paramOnCurve2 <= item6.Length()) {
                        list7.Add((paramOnCurve2, point3D2));
                      }
                    }
                  }
                }
                (double, Point3D)[] array4 = list7.OrderBy(((double, Point3D) ui) => ui.Item1).ToArray();
                for (int k = 0; k < array4.Length - 1; k++) {
                  list6.Add((array4[k].Item2, array4[k + 1].Item2));
                }
              }
              List<(Point3D P0, Point3D P1)> list8 = list6.Where(isInsideBounds).ToList();
              foreach (var item8 in list8) {
                story.GetOwnerNode().BuildBeam(item8.P0.X, item8.P0.Y, item8.P1.X, item8.P1.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
              }
            }
          }
          else if (endSpec.GetItems() != null && endSpec.GetItems().Contains(story)) {
            enumerator = endSpec.GetItems().Distinct().GetEnumerator();
            try {
              while (enumerator.MoveNext()) {
                StoryInfo current2 = enumerator.Current;
                HashSet<Point2D> hashSet = new HashSet<Point2D>();
                List<Segment2D> list9 = new List<Segment2D>();
                // Column points are members of this story whose start and end share X and Y, with
                // both ends inside the unexpanded box. A point within 5 units of one already kept
                // is skipped, so near-duplicates collapse to the first found.
                foreach (FramePlanItem item9 in PrilaFens.WinMain.MBuilding.GetAllItems().Where((StructuralMember ls) => ls as FramePlanItem != null && (object)((FramePlanItem)ls).GetOwnerModel().GetSpec() == current2 && ((FramePlanItem)ls).GetStartPoint().X == ((FramePlanItem)ls).GetEndPoint().X && ((FramePlanItem)ls).GetStartPoint().Y == ((FramePlanItem)ls).GetEndPoint().Y)) {
                  if (!hashSet.Any((Point2D pp2d) => AnnotationToolCommand.AreNear2D(item9.GetStartPoint().X, item9.GetStartPoint().Y, pp2d.X, pp2d.Y, 5.0)) && item9.GetStartPoint().X >= minX && item9.GetStartPoint().X <= maxX && item9.GetEndPoint().X >= minX && item9.GetEndPoint().X <= maxX && item9.GetStartPoint().Y >= minY && item9.GetStartPoint().Y <= maxY && item9.GetEndPoint().Y >= minY && item9.GetEndPoint().Y <= maxY) {
                    hashSet.Add(new Point2D(item9.GetStartPoint().X, item9.GetStartPoint().Y));
                  }
                }
                // Members whose ends share Z become obstacles, as 2D segments.
                foreach (FramePlanItem item10 in PrilaFens.WinMain.MBuilding.GetAllItems().Where((StructuralMember ls) => ls as FramePlanItem != null && (object)((FramePlanItem)ls).GetOwnerModel().GetSpec() == current2 && ((FramePlanItem)ls).GetStartPoint().Z == ((FramePlanItem)ls).GetEndPoint().Z)) {
                  list9.Add(new Segment2D(item10.GetStartPoint().X, item10.GetStartPoint().Y, item10.GetEndPoint().X, item10.GetEndPoint().Y));
                }
                // Adds beams that earlier drags made on this story, so new links do not cross
                // them.
                if (createdSegments.TryGetValue(current2, out var value)) {
                  list9.AddRange(value);
                }
                // Degrees become radians here. For example, 90 becomes π/2.
                List<(Point3D, Point3D)> list10 = ConnectPoints(hashSet, list9, startAngle.ValueDouble * System.Math.PI / 180.0, angleTolerance.ValueDouble * System.Math.PI / 180.0);
                List<Segment2D> list11 = new List<Segment2D>(list10.Select(((Point3D, Point3D) ss) => new Segment2D(ss.Item1, ss.Item2)));
                // Records the new links so the next drag on this story also avoids them.
                if (createdSegments.TryGetValue(current2, out var value2)) {
                  value2.AddRange(list11);
                }
                else {
                  createdSegments[current2] = list11;
                }
                foreach (var item11 in list10) {
                  current2.GetOwnerNode().BuildBeam(item11.Item1.X, item11.Item1.Y, item11.Item2.X, item11.Item2.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
                }
              }
            } finally {
              if (enumerator != null) {
                enumerator.Dispose();
              }
            }
          }
          else if (story != null) {
            // Same column-mode steps as above, for the picked story alone.
            HashSet<Point2D> hashSet2 = new HashSet<Point2D>();
            List<Segment2D> list12 = new List<Segment2D>();
            foreach (FramePlanItem item12 in PrilaFens.WinMain.MBuilding.GetAllItems().Where((StructuralMember ls) => ls as FramePlanItem != null && (object)((FramePlanItem)ls).GetOwnerModel().GetSpec() == story && ((FramePlanItem)ls).GetStartPoint().X == ((FramePlanItem)ls).GetEndPoint().X && ((FramePlanItem)ls).GetStartPoint().Y == ((FramePlanItem)ls).GetEndPoint().Y)) {
              if (!hashSet2.Any((Point2D pp2d) => AnnotationToolCommand.AreNear2D(item12.GetStartPoint().X, item12.GetStartPoint().Y, pp2d.X, pp2d.Y, 5.0)) && item12.GetStartPoint().X >= minX && item12.GetStartPoint().X <= maxX && item12.GetEndPoint().X >= minX && item12.GetEndPoint().X <= maxX && item12.GetStartPoint().Y >= minY && item12.GetStartPoint().Y <= maxY && item12.GetEndPoint().Y >= minY && item12.GetEndPoint().Y <= maxY) {
                hashSet2.Add(new Point2D(item12.GetStartPoint().X, item12.GetStartPoint().Y));
              }
            }
            foreach (FramePlanItem item13 in PrilaFens.WinMain.MBuilding.GetAllItems().Where((StructuralMember ls) => ls as FramePlanItem != null && (object)((FramePlanItem)ls).GetOwnerModel().GetSpec() == story && ((FramePlanItem)ls).GetStartPoint().Z == ((FramePlanItem)ls).GetEndPoint().Z)) {
              list12.Add(new Segment2D(item13.GetStartPoint().X, item13.GetStartPoint().Y, item13.GetEndPoint().X, item13.GetEndPoint().Y));
            }
            if (createdSegments.TryGetValue(story, out var value3)) {
              list12.AddRange(value3);
            }
            List<(Point3D, Point3D)> list13 = ConnectPoints(hashSet2, list12, startAngle.ValueDouble * System.Math.PI / 180.0, angleTolerance.ValueDouble * System.Math.PI / 180.0);
            List<Segment2D> list14 = new List<Segment2D>(list13.Select(((Point3D, Point3D) ss) => new Segment2D(ss.Item1, ss.Item2)));
            if (createdSegments.TryGetValue(story, out var value4)) {
              value4.AddRange(list14);
            }
            else {
              createdSegments[story] = list14;
            }
            foreach (var item14 in list13) {
              story.GetOwnerNode().BuildBeam(item14.Item1.X, item14.Item1.Y, item14.Item2.X, item14.Item2.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
            }
          }
          // Layer mode runs in addition to grid or column mode whenever a layer is chosen. The
          // lines are reloaded first so they match the current block.
          if (BeamOptions.DwgLayerName != null) {
            LoadDrawingLines();
            List<Segment2D> list15 = GetLayerSegments(minX, maxX, minY, maxY, BeamOptions.DwgLayerName, isCrossing);
            // The same layer segments are built on every listed story, or only on the picked one.
            if (endSpec.GetItems() != null && endSpec.GetItems().Contains(story)) {
              foreach (StoryInfo item15 in endSpec.GetItems().Distinct()) {
                foreach (Segment2D item16 in list15) {
                  item15.GetOwnerNode().BuildBeam(item16.P0.X, item16.P0.Y, item16.P1.X, item16.P1.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
                }
              }
            }
            else if (story != null) {
              foreach (Segment2D current3 in list15) {
                story.GetOwnerNode().BuildBeam(current3.P0.X, current3.P0.Y, current3.P1.X, current3.P1.Y, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, endSpec.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, 0, 0, BeamOptions.Section, false, false, true);
              }
            }
          }
          // Clearing the cache makes GetItems rebuild the list with the layer names just reloaded.
          state.SetEnabled(true);
          propertyItems = null;
          return CommandResult.JustUpdatWS;
        }
      }
      if ((object)state.GetCommand() == CommonCommandsDa.Ok) {
        state.SetEnabled(true);
        return CommandResult.JustEndofCommand;
      }
      // Rolls back to the restore point taken when the tool started, discarding every beam made in
      // the session.
      if ((object)state.GetCommand() == CommonCommandsDa.Cancel) {
        nrt().RestoreSnapshot(StartRestorePoint);
        state.SetEnabled(true);
        return CommandResult.JustEndofCommand;
      }
      // Ends the command without restoring, so the beams made stay in place.
      if ((object)state.GetCommand() == CommonCommandsDa.RightClick) {
        propertyItems = null;
        state.SetEnabled(true);
        return CommandResult.JustEndofCommand;
      }
      // Reached by every other command, including AddNewBeamMagicOnAngle, a mouse-down with a null
      // first kind and a mouse-up that could not build.
      return CommandResult.JustEndofCommand;
    }
    /// <summary>
    /// Returns the chosen layer's lines selected by the box. Window mode needs both ends inside the
    /// box, and crossing mode also accepts lines that cross any box edge.
    /// </summary>
    private List<Segment2D> GetLayerSegments(double minX, double maxX, double minY, double maxY, string layer, bool isCrossing) {
      double left = minX;
      double right = maxX;
      double topDown = minY;
      double bottomDown = maxY;
      string layerName = layer;
      List<Segment2D> list = new List<Segment2D>();
      // A click with no drag gives a box of zero size. Crossing mode is then forced and each bound
      // is shifted by 2 units.
      if (left == right && topDown == bottomDown) {
        isCrossing = true;
        right -= 2.0;
        left += 2.0;
        bottomDown += 2.0;
        topDown -= 2.0;
      }
      // A null or empty layer name yields an empty list.
      if (layerName != null && layerName != string.Empty) {
        if (isCrossing) {
          (Point2D P0, Point2D P1)[] boxEdges = new (Point2D, Point2D)[4]
          {
            (new Point2D(left, topDown), new Point2D(right, topDown)),
            (new Point2D(left, bottomDown), new Point2D(right, bottomDown)),
            (new Point2D(left, topDown), new Point2D(left, bottomDown)),
            (new Point2D(right, topDown), new Point2D(right, bottomDown))
          };
          {
            // In crossing mode a line is taken if IntersectLines finds a hit with any of the four
            // box edges.
            foreach (Line item in drawingLines.Where((Line line) => ((Entity)line).LayerName == layerName)) {
              if (boxEdges.Any(((Point2D P0, Point2D P1) edge) => AnnotationToolCommand.IntersectLines(edge.P0, edge.P1, item.StartPoint, item.EndPoint, true, true, 0.0, 0.0).HasValue)) {
                list.Add(new Segment2D(item.StartPoint, item.EndPoint));
              }
              else if (item.StartPoint.X >= left && item.StartPoint.X <= right && item.StartPoint.Y >= topDown && item.StartPoint.Y <= bottomDown && item.EndPoint.X >= left && item.EndPoint.X <= right && item.EndPoint.Y >= topDown && item.EndPoint.Y <= bottomDown) {
                list.Add(new Segment2D(item.StartPoint, item.EndPoint));
              }
            }
            return list;
          }
        }
        // Window mode keeps only lines on the layer whose two ends are both inside the box.
        foreach (Line item2 in drawingLines.Where((Line line) => ((Entity)line).LayerName == layerName && line.StartPoint.X >= left && line.StartPoint.X <= right && line.StartPoint.Y >= topDown && line.StartPoint.Y <= bottomDown && line.EndPoint.X >= left && line.EndPoint.X <= right && line.EndPoint.Y >= topDown && line.EndPoint.Y <= bottomDown)) {
          list.Add(new Segment2D(item2.StartPoint.X, item2.StartPoint.Y, item2.EndPoint.X, item2.EndPoint.Y));
        }
      }
      return list;
    }
    /// <summary>
    /// Rebuilds drawingLines and layerNames from scratch, so with no block both end up empty.
    /// </summary>
    private void LoadDrawingLines() {
      drawingLines = new List<Line>();
      layerNames = new HashSet<string>();
      // Only the first block instance among the entities from GetEntities(1) is read.
      BlockInstanceBuilder block = PrilaFens.WinMain.winMainThis.daModel_PlanD2.model1.GetEntities(1).FirstOrDefault((EntityBase2 dp3) => dp3 is BlockInstanceBuilder) as BlockInstanceBuilder;
      if (block != null) {
        foreach (Entity entity in block.source.ContentBlock.Entities) {
          // Works on a clone, so the block's own entities keep their coordinates when the
          // transform is applied.
          Entity entity2 = (Entity)entity.Clone();
          entity2.TransformBy(block.source.BuildTransform());
          if (entity2 is Line line) {
            drawingLines.Add(line);
            layerNames.Add(((Entity)line).LayerName);
          }
          else if (entity2 is LinearPath { Vertices: var array } && array.Length >= 2) {
            // Splits a polyline into one line per edge, each tagged with the polyline's layer. For
            // example, 4 vertices give 3 lines. Entity kinds other than lines and polylines are
            // ignored.
            for (int j = 0; j < array.Length - 1; j++) {
              Line line2 = new Line(array[j].X, array[j].Y, array[j].Z, array[j + 1].X, array[j + 1].Y, array[j + 1].Z) {
                LayerName = ((Entity)entity2).LayerName
              };
              drawingLines.Add(line2);
              layerNames.Add(((Entity)line2).LayerName);
            }
          }
        }
      }
    }
    /// <summary>
    /// Greedily links points along the wanted direction. Each pass takes the rearmost remaining
    /// point as the source and removes it. It then picks the best reachable target and adds the
    /// link as a new obstacle. Passes repeat while CollectionHelpers.dnb holds for the remaining
    /// points.
    /// </summary>
    private List<(Point3D, Point3D)> ConnectPoints(HashSet<Point2D> points, List<Segment2D> obstacles, double angle, double tolerance) {
      // Copies the list so the links added as obstacles do not change the caller's list.
      obstacles = new List<Segment2D>(obstacles.ToArray());
      List<(Point3D, Point3D)> list = new List<(Point3D, Point3D)>();
      List<Point2D> list2 = new List<Point2D>(points);
      List<Point2D> list3 = new List<Point2D>();
      // An empty set returns no links. This also keeps FindNearestPoint from indexing an empty
      // array.
      if (list2.Count == 0) {
        return list;
      }
      do {
        // Taking the smallest projection starts from the back of the direction, so the chain is
        // walked forward.
        Point2D point2D = FindNearestPoint(angle, list2.ToArray());
        list2.Remove(point2D);
        double num = 2000.0;
        Point2D point2D2 = null;
        // Points already used as a target are excluded, so each point receives at most one link.
        // Removed sources are excluded too.
        Point2D[] array = list2.Except(list3).ToArray();
        foreach (Point2D point2D3 in array) {
          // Straight-line distance from the source to the candidate.
          double num2 = System.Math.Sqrt((point2D3.X - point2D.X) * (point2D3.X - point2D.X) + (point2D3.Y - point2D.Y) * (point2D3.Y - point2D.Y));
          // This is the gap between the direction to the candidate and the wanted angle. It is
          // wrapped into the range from 0 to π, so the angle may be given in any range.
          double num3 = System.Math.Abs(System.Math.IEEERemainder(System.Math.Atan2(point2D3.Y - point2D.Y, point2D3.X - point2D.X) - angle, 2.0 * System.Math.PI));
          // Candidates outside the angular tolerance are skipped.
          if (!(num3 > System.Math.Abs(tolerance))) {
            bool flag = false;
            // A candidate is blocked when the link meets an obstacle with Item1 and Item3 both
            // between 1E-05 and 0.99999. A hit outside that range does not block it.
            foreach (Segment2D item in obstacles) {
              if (AnnotationToolCommand.IntersectLines(point2D, point2D3, item.P0, item.P1, true, true, 0.0, 0.0) is {
                Item1: var item5,
                Item3: var item6
              } && item5 >= 1E-05 && item5 <= 0.99999 && item6 >= 1E-05 && item6 <= 0.99999) {
                flag = true;
                break;
              }
            }
            if (flag) {
              continue;
            }
            // Splits the distance into a part along the direction and a part across it.
            double num4 = num2 * System.Math.Cos(num3);
            double num5 = num2 * System.Math.Sin(num3);
            // The sideways part counts double. For example, a candidate 100 units away at 0.1 rad
            // scores about 99.5 + 2 × 9.98 ≈ 119.5.
            double num6 = num4 + 2.0 * num5;
            // The score must beat the best so far, starting from 2000, so candidates scoring 2000
            // or more are never chosen.
            if (num6 < num) {
              num = num6;
              point2D2 = point2D3;
            }
          }
        }
        // When no candidate qualifies, this source gets no link, but it has still been removed.
        if (point2D2 != null) {
          list3.Add(point2D2);
          list.Add((new Point3D(point2D.X, point2D.Y, 0.0), new Point3D(point2D2.X, point2D2.Y, 0.0)));
          // The new link becomes an obstacle, so later links cannot cross it.
          obstacles.Add(new Segment2D(new Point2D(point2D.X, point2D.Y), new Point2D(point2D2.X, point2D2.Y)));
        }
      } while (CollectionHelpers.dnb(list2));
      return list;
    }

    /// <summary>
    /// 沿指定角度方向投影值最小的點
    /// </summary>
    /// <param name="angle">角度（弧度）</param>
    /// <param name="points">點</param>
    internal Point2D FindNearestPoint(double angle, Point2D[] points) {
      // A unit segment from the origin along the angle. Project gives each point's position along
      // that direction.
      Segment2D lineSegment2D = new Segment2D(0.0, 0.0, System.Math.Cos(angle), System.Math.Sin(angle));
      Point2D result = points[0];
      Point2D point2D = points[0];
      double num = lineSegment2D.Project(result);
      double num2 = lineSegment2D.Project(point2D);
      Point2D[] array = points;
      foreach (Point2D point2D2 in array) {
        double num3 = lineSegment2D.Project(point2D2);
        // Strict comparison keeps the earlier point on a tie. With angle 0 the point with the
        // smallest X wins.
        if (num3 < num) {
          num = num3;
          result = point2D2;
        }
        if (num3 > num2) {
          num2 = num3;
          point2D = point2D2;
        }
      }
      return result;
    }
}
