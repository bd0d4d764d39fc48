/*
 * Serves as the editing context for a building drawing. The constructor hands this context to a
 * long list of modelling tools. Undo and Redo go first to the active command and otherwise step
 * between the context's stop points. Factory methods create levels, segments, solids, labels and
 * groups inside the shared Drawing. Most of the remaining code keeps the stories in
 * Drawing.ElementRules in order: the insert and reorder methods rewrite each story's Order,
 * Previous and Next so that orders run 0..n-1 without gaps. Several higher-level methods call the
 * insertion helpers and then copy items and coordinate points from an existing story into the new
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BuildingDB.Commands.Scenarios;

internal sealed partial class StopLayout : ToolContext
{
    internal SceneObject SelectedEntity;
    internal devDept.Eyeshot.Entities.Entity CurrentEntity;
    /// <summary>
    /// The drawing that every factory and story method reads from and adds to. It is set once by
    /// the constructor. OnDetaching also clears one of its collections.
    /// </summary>
    internal AnnotationToolCommand Drawing;

    /// <summary>
    /// Registers each tool and command handler with base.AddCommand, giving each one this context
    /// so it can reach Drawing and the stop-point helpers below.
    /// </summary>
    internal StopLayout(EditSession b, AnnotationToolCommand e) : base(b)
    {
        Drawing = e;
        AddCommand(new AddStoryLayerCommandBinding(this));
        AddCommand(new BeamPlacementTool(this));
        AddCommand(new BeamFromLinesTool(this));
        AddCommand(new FloorLayoutTool(this));
        AddCommand(new StairPolyScenario(this));
        AddCommand(new RampEditorCommand(this));
        AddCommand(new StripPolyDesignTool(this));
        AddCommand(new SlabEditTool(this));
        AddCommand(new FloorCoverTool(this));
        AddCommand(new WallPlacementPanel(this));
        AddCommand(new WallTool(this));
        AddCommand(new WallDrawingTool(this));
        AddCommand(new BeamSelectionViewModel(this));
        AddCommand(new ElementPlacementTool(this));
        AddCommand(new AddNodeTool(this));
        AddCommand(new SoilWallCommandHandler(this));
        AddCommand(new StartBuildSectionHandler(this));
        AddCommand(new SectionGripEditor(this));
        AddCommand(new SectionPropertyHandler(this));
        AddCommand(new BuildSteelMaterialHandler(this));
        AddCommand(new ConcreteCommands(this));
        AddCommand(new DeleteCommandHandler(this));
        AddCommand(new DuplicateCommandHandler(this));
        AddCommand(new ArgumentPairReader(this));
        AddCommand(new StoryCommandBinding(this));
        AddCommand(new SplitCommand(this));
        AddCommand(new DividePointsScenario(this));
        AddCommand(new JoinScenario(this));
        AddCommand(new ConnectCommandHandler(this));
        AddCommand(new BeamConnectionCommand(this));
        AddCommand(new OffsetEdgeTool(this));
        AddCommand(new ChamferCommand(this));
        AddCommand(new RegionUnionTool(this));
        AddCommand(new ElementCommandHandler(this));
        AddCommand(new BlockBuildingTool(this));
        AddCommand(new CopyPasteAssignHandler(this));
        AddCommand(new AssignLocalAngleCommand(this));
        AddCommand(new MoveSelectionTool(this));
        AddCommand(new CopyPlacementTool(this));
        AddCommand(new CopyElementsViewModel(this));
        AddCommand(new RotateCopyTool(this));
        AddCommand(new MirrorToolViewModel(this));
        AddCommand(new ArrayCopyTool(this));
        AddCommand(new GridMoveEditor(this));
        AddCommand(new GridMoveEditor(this));
        AddCommand(new GridLineCommand(this));
        AddCommand(new MeasureDistanceCommands(this));
        AddCommand(new TrimExtendHandler(this));
        AddCommand(new AddOpeningCommand(this));
        AddCommand(new MaterialPlacementTool(this));
        AddCommand(new FoundMatCommand(this));
        AddCommand(new LoadPlacementTool(this));
        AddCommand(new FoundStripScenario(this));
        AddCommand(new PileCommandHandler(this));
        AddCommand(new PlacementTool(this));
        AddCommand(new ShearReinfScenario(this));
        AddCommand(new StripCommand(this));
        AddCommand(new ReshapeCommandSet(this));
        AddCommand(new DimensionOffsetTool(this));
        AddCommand(new ScenarioCommandHandler(this));
        AddCommand(new LevelCommands(this));
        AddCommand(new AddLevelTool(this));
        AddCommand(new ScenarioIoCommands(this));
        AddCommand(new AxisDimensionTool(this));
        AddCommand(new GridLabelTool(this));
        AddCommand(new PrilaFensGridColumnCommands(this));
        AddCommand(new PropertyEditorModel(this));
        AddCommand(new SolidZoneCommand(this));
        AddCommand(new StoryHeightCommand(this));
        AddCommand(new RebarLayoutCommand(this));
        AddCommand(new RebarSizingCommand(this));
    }
    internal bool CanEdit() => true;

    internal bool CanSelect() => true;

    internal AnnotationToolCommand GetDrawing() => Drawing;

    protected override void OnAttaching()
    {
        base.OnAttaching();
    }
    protected override void OnDetaching()
    {
        // Empties Drawing.enemies before the base detach runs, so nothing gathered there while
        // this context was attached is left over once it is detached.
        Drawing.enemies.Clear();
        base.OnDetaching();
    }
    internal override void OnRefresh()
    {
        base.OnRefresh();
    }
    internal override void BindControl(Control b, bool e)
    {
        base.BindControl(b, e);

        // The Undo and Redo bindings are added only when the flag is true. The base binding runs
        // either way.
        if (e)
        {
            b.CommandBindings.Add(new System.Windows.Input.CommandBinding(MelteRen.UI.Commands.CommonCommandsDa.Undo, Object_Undo, Object_CanUndo));
            b.CommandBindings.Add(new System.Windows.Input.CommandBinding(MelteRen.UI.Commands.CommonCommandsDa.Redo, Object_Undo, Object_CanUndo));
        }
    }
    /// <summary>
    /// Decides whether Undo or Redo is enabled. The active command is asked first, and if it
    /// enables the command, its answer stands. Otherwise the stop points decide: Undo needs a stop
    /// point whose Id equals the current index and at least one with a smaller Id, and Redo needs a
    /// larger one. Any other command, or a case where neither source enables it, falls through to
    /// the base.
    /// </summary>
    internal override void OnCanExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Undo)
        {
            if (GetActiveCommand() != null)
            {
                GetActiveCommand().UpdateCommandState(b);
                if (b.GetEnabled())
                {
                    return;
                }
            }

            // Both conditions must hold. If no stop point matches the current index, Undo is not
            // enabled from the stop points, even if earlier ones exist.
            if (GetContext().StopPoints.Where(c => c.Id == GetContext().GetCurrentIndex()).Any() && GetContext().StopPoints.Where(c => c.Id < GetContext().GetCurrentIndex()).Any())
            {
                b.SetEnabled(true);
                b.SetKeepOpen(true);
                return;
            }
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Redo)
        {
            if (GetActiveCommand() != null)
            {
                GetActiveCommand().UpdateCommandState(b);
                if (b.GetEnabled())
                {
                    return;
                }
            }

            if (GetContext().StopPoints.Where(c => c.Id == GetContext().GetCurrentIndex()).Any() && GetContext().StopPoints.Where(c => c.Id > GetContext().GetCurrentIndex()).Any())
            {
                b.SetEnabled(true);
                b.SetKeepOpen(true);
                return;
            }
        }

        base.OnCanExecuteCommand(b);
    }
    /// <summary>
    /// Carries out Undo or Redo in the same order as OnCanExecuteCommand. The active command
    /// executes first and wins if it leaves the state enabled. Otherwise the context moves to a
    /// neighbouring stop point and returns Handled.
    /// </summary>
    internal override CommandResult OnExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Undo)
        {
            if (GetActiveCommand() != null)
            {
                GetActiveCommand().ExecuteCommand(b);
                if (b.GetEnabled())
                {
                    return CommandResult.Handled;
                }
            }
            if (GetContext().StopPoints.Where(c => c.Id == GetContext().GetCurrentIndex()).Any() && GetContext().StopPoints.Where(c => c.Id < GetContext().GetCurrentIndex()).Any())
            {
                // Picks the last stop point, in StopPoints enumeration order, whose Id is below
                // the current index. This is the nearest earlier one only if StopPoints is
                // enumerated in ascending Id. Example: Ids 1, 3, 5 with current index 5 moves to
                // 3.
                GetContext().MoveToStopPoint(GetContext().StopPoints.Where(c => c.Id < GetContext().GetCurrentIndex()).Last().Id);
                b.SetEnabled(true);
                return CommandResult.Handled;
            }
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Redo)
        {
            if (GetActiveCommand() != null)
            {
                GetActiveCommand().ExecuteCommand(b);
                if (b.GetEnabled())
                {
                    return CommandResult.Handled;
                }
            }
            if (GetContext().StopPoints.Where(c => c.Id == GetContext().GetCurrentIndex()).Any() && GetContext().StopPoints.Where(c => c.Id > GetContext().GetCurrentIndex()).Any())
            {
                // Mirror of Undo: takes the first stop point above the current index. With Ids 1,
                // 3, 5 and current index 1 it moves to 3, again assuming ascending enumeration.
                GetContext().MoveToStopPoint(GetContext().StopPoints.Where(c => c.Id > GetContext().GetCurrentIndex()).First().Id);
                b.SetEnabled(true);
                return CommandResult.Handled;
            }
        }

        return base.OnExecuteCommand(b);
    }
    internal BuildingLevel CreateMarker(string b, MarkerStyle e)
    {
        // Builds a Default-kind level in Drawing.Levels from fixed values only. The name and style
        // arguments are not read here.
        return new BuildingLevel(Drawing.Levels, Drawing, b, CalcCellKind.Default, 0d, -0.5, default(Color?), null);
    }
    internal ConvertedValue CreateSegment(string b, double e, double i, double m, double p, double r)
    {
        // Creates a line-type, metric item in Drawing.buildings, passing the first four numbers
        // through. The parameter r is not forwarded.
        return new ConvertedValue((EntityCollection)Drawing.buildings, Drawing, b, new CalcerTypeCode(CalcerTypeCodeValue.Line), new CalcerUnitSystem(CalcerUnitSystemValue.Metric), false, false, e, i, m, p);
    }
    internal ConvertedValue CreateCurve(string b, double e, double i, double m, double p, double r, double s)
    {
        return new ConcreteMaterial(Drawing.buildings, Drawing, b, e, i, m, p, s);
    }
    internal ConvertedValue CreateSolid(string b, double e, double i, double m, double p, double r, double s, double x, double y, double z)
    {
        return new Dimension((EntityCollection)Drawing.buildings, Drawing, b, e, i, m, p, s, x, y, z, false);
    }
    /// <summary>
    /// Identical to CreateSolid except for the trailing flag, which is true here and false there.
    /// </summary>
    internal ConvertedValue CreateSurface(string b, double e, double i, double m, double p, double r, double s, double x, double y, double z)
    {
        return new Dimension((EntityCollection)Drawing.buildings, Drawing, b, e, i, m, p, s, x, y, z, true);
    }
    internal bool ContainsElement(ConvertedValue b)
    {
        // The result comes from buildings.RemoveValue(b), the same call LinkStopsForward uses to
        // take items out, not from a read-only lookup.
        return Drawing.buildings.RemoveValue(b);
    }
    internal LayoutItem AddPoint(string b, int e, double i, int m, double p)
    {
        // The new layout is built over Drawing.OrderedSteps with zero for the remaining numeric
        // arguments and no hosts. It is also added to Drawing.tileIndex before being returned.
        DimensionLayout r = new DimensionLayout(Drawing.OrderedSteps, Drawing, b, e, i, m, p, 0d, 0d, 0d, Array.Empty<Dialogs.ICalcerHost>());
        Drawing.tileIndex.Add(r);
        return r;
    }
    internal BuildingElement CreateLabel(string b)
    {
        return new BuildingElement(Drawing.Containers, Drawing, b, GetContext(), null);
    }
    internal ElementCheck CreateDimension(string b)
    {
        return new ElementCheck((EntityCollection)Drawing.ElementChecks, Drawing, b);
    }
    internal CalcerKeys3 CreateGroup(string b, NamedItem3 e)
    {
        // The group takes its definition from e and is then attached to e with fixed offset and
        // scale values before it is returned.
        CalcerKeys3 i = new CalcerKeys3(Drawing.CalcerKeys, Drawing, b, e.GetDefinition());
        i.Attach(e, 0d, 1d, false, 0d, 0d, 0d, null);
        return i;
    }
    internal bool ContainsGroup(NamedItem3 b)
    {
        // Like ContainsElement, the answer comes from a Remove call on Drawing.CalcerKeys.
        return Drawing.CalcerKeys.Remove(b);
    }
    /// <summary>
    /// Builds a starter drawing: one primary level, a chain of two stories (three when the UI is
    /// not compact), and one layout point. It depends on the new drawing having no stories yet.
    /// With a null anchor, CreateStopBefore only creates a story when ElementRules is empty and
    /// returns null otherwise.
    /// </summary>
    internal static AnnotationToolCommand CreateDefaultDrawing()
    {
        AnnotationToolCommand m = new AnnotationToolCommand();
        // The stories are created through the drawing's own CommandSet, so they land in m's
        // collections and not in any other context.
        StopLayout b = m.CommandSet;

        new BuildingLevel(b.Drawing.Levels, b.Drawing, StringDecoder.GetString(994773731), CalcCellKind.Primary, 0d, -0.5, Color.FromRgb(0, 250, 0), null);

        var e = b.CreateStopBefore(StringDecoder.GetString(994773660), null, (true, (byte)255, (byte)0, (byte)230, (byte)0));
        // Each later story is anchored on the one just created, so CreateStopBefore places it
        // directly after that story in order.
        var i = b.CreateStopBefore(StringDecoder.GetString(994773649), e, (true, (byte)255, (byte)230, (byte)0, (byte)0));
        if (!App.Views.UIChanger.IsCompact())
        {
            b.CreateStopBefore(StringDecoder.GetString(994773668), i, (true, (byte)255, (byte)0, (byte)128, (byte)230));
        }

        m.CommandSet.AddPoint(StringDecoder.GetString(994773689), 0, 350d, 0, 500d);
        return m;
    }

    /// <summary>
    /// Removes the given stories that are not at the end, together with the labels that own them,
    /// and then renumbers and relinks the stories that remain. The current index is saved first, so
    /// any failed removal or any exception rolls the context back to that index, leaving the
    /// drawing as it was before the call.
    /// </summary>
    internal void LinkStopsForward(IEnumerable<StoryInfo> b)
    {
        int t = GetContext().GetCurrentIndex();
        try
        {
            bool appliedWrong = false;

            List<BuildingElement> labels = new List<BuildingElement>();

            // Previous and Next are cleared on every story before any removal, so no link can
            // point at a removed story. The relinking pass below rebuilds them only for the
            // stories that remain.
            foreach (var z in Drawing.ElementRules.ToArray())
            {
                z.SetCalcerLiteral(StoryInfo.Previous, false, null);
                z.SetCalcerLiteral(StoryInfo.Next, false, null);
            }

            foreach (var z in b.Where(i => !i.IsAtEnd()).ToArray())
            {
                // Each owner label is collected before its reference is cleared, because once
                // OwnerNode is cleared, the story no longer leads to the label.
                labels.Add((dynamic)z.GetValue(StoryInfo.OwnerNode));
                z.SetCalcerLiteral(StoryInfo.OwnerNode, false, null);
            }

            foreach (var z in labels)
            {
                // Because of the short-circuit, once one removal fails the later removals are not
                // attempted. The rollback further down undoes the ones already done.
                appliedWrong = appliedWrong || !Drawing.Containers.RemoveValue(z);
            }

            foreach (var z in b.Where(i => !i.IsAtEnd()).ToArray())
            {
                appliedWrong = appliedWrong || !Drawing.ElementRules.RemoveValue(z);
            }

            if (appliedWrong) { GetContext().RollbackTo(t); return; }
            else
            {
                int i = 0; StoryInfo p = null;
                // Renumbers the remaining stories from 0 in their current order and chains them.
                // Example: stories with orders 0, 2, 5 become 0, 1, 2, and 0 gets Previous null.
                foreach (var z in Drawing.ElementRules.OrderBy(s => s.GetOrder()).ToArray())
                {
                    z.SetCalcerLiteral(StoryInfo.Order, false, i++);
                    z.SetCalcerLiteral(StoryInfo.Previous, false, p);
                    if (p != null)
                    {
                        p.SetCalcerLiteral(StoryInfo.Next, false, z);
                    }
                    p = z;
                }
            }
        }
        catch { GetContext().RollbackTo(t); }
    }

    /// <summary>
    /// Moves the given stories one place toward the end of the order. The selected stories are
    /// shifted up by one, highest first, and each unselected story they now overlap is pushed down
    /// until it is clear. The list is then renumbered. Example: A0 B1 C2 D3 with B and C selected:
    /// C goes to 3, B to 2, and D drops 3 to 2 to 1, giving A D B C.
    /// </summary>
    internal void LinkStopsBothWays(IEnumerable<StoryInfo> b)
    {
        var l = b.OrderBy(t => -t.GetOrder()).ToList();
        var g = GetDrawing().ElementRules.Except(b).OrderBy(t => t.GetOrder()).ToList();
        // With nothing selected, or with every story selected, there is nothing to swap with, so
        // the orders are left unchanged.
        if (l.Count == 0 || g.Count == 0) { return; }

        foreach (var l_ in l.ToArray())
        {
            // A story already in the last position stays put. So does one whose next slot is held
            // by another selected story that did not move. Since l runs from the highest order
            // down, a contiguous block moves as a unit.
            if (l_.GetOrder() < GetDrawing().ElementRules.GetCount() - 1 && !l.Any(t => t.GetOrder() == l_.GetOrder() + 1))
                l_.SetCalcerLiteral(StoryInfo.Order, false, l_.GetOrder() + 1);
        }

        foreach (var g_ in g.ToArray())
        {
            // GetOrder is read fresh on each test, so the loop keeps decrementing until this story
            // no longer shares an order with any selected story.
            while (l.Any(t => t.GetOrder() == g_.GetOrder()))
                g_.SetCalcerLiteral(StoryInfo.Order, false, g_.GetOrder() - 1);
        }

        int i = 0; StoryInfo p = null;
        foreach (var z in Drawing.ElementRules.OrderBy(t => t.GetOrder()).ToArray())
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }
        // Clears the final story's Next, since the loop above only sets Next on stories that have
        // a successor.
        if (p != null)
        {
            p.SetCalcerLiteral(StoryInfo.Next, false, null);
        }
    }

    /// <summary>
    /// Mirror of LinkStopsBothWays: moves the given stories one place toward the start. Example: A0
    /// B1 C2 D3 with C selected: C goes to 1, B is pushed from 1 to 2, and the renumbered result is
    /// A C B D.
    /// </summary>
    internal void LinkStopsBackward(IEnumerable<StoryInfo> b)
    {
        var l = b.OrderBy(t => t.GetOrder()).ToList();
        var g = GetDrawing().ElementRules.Except(b).OrderBy(t => -t.GetOrder()).ToList();
        if (l.Count == 0 || g.Count == 0) { return; }

        foreach (var l_ in l.ToArray())
        {
            // The lowest-order selected story is processed first. A story already at 0, or one
            // whose previous slot is taken by another selected story, stays where it is.
            if (l_.GetOrder() > 0 && !l.Any(t => t.GetOrder() == l_.GetOrder() - 1))
                l_.SetCalcerLiteral(StoryInfo.Order, false, l_.GetOrder() - 1);
        }

        foreach (var g_ in g.ToArray())
        {
            // Unselected stories are visited from the highest order down and pushed up until they
            // no longer overlap any selected story.
            while (l.Any(t => t.GetOrder() == g_.GetOrder()))
                g_.SetCalcerLiteral(StoryInfo.Order, false, g_.GetOrder() + 1);
        }

        int i = 0; StoryInfo p = null;
        foreach (var z in Drawing.ElementRules.OrderBy(t => t.GetOrder()).ToArray())
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }
        if (p != null)
        {
            p.SetCalcerLiteral(StoryInfo.Next, false, null);
        }
    }
    /// <summary>
    /// Creates a new story directly before b, using InsertStopAfterLast, with a unique generated
    /// name. It then recalculates b's descendant items against the new story's owner node and
    /// copies the coordinate points of b's owner node into it.
    /// </summary>
    internal void AddStopLabels(StoryInfo b)
    {
        StoryInfo i;

        var l = AnnotationToolCommand.GetUniqueName(GetDrawing().ElementRules, StringDecoder.GetString(994818957), 1, false, true, string.Empty);

        i = InsertStopAfterLast(l, b);

        foreach (var z in b.GetDescendantItems().Where(t => t != null && !(t is Annotation)))
        {
            z.Calculate(0d, 0d, i.GetOwnerNode());
        }

        // Annotations get a separate second pass, after all the other items. Distinct ensures each
        // one is recalculated once.
        foreach (var z in b.GetDescendantItems().Where(t => t is Annotation).Distinct())
        {
            z.Calculate(0d, 0d, i.GetOwnerNode());
        }

        foreach (CoordinateItem z in b.GetOwnerNode().GetItems().Where(t => t is CoordinateItem).Distinct())
        {
            double x = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.XKey });
            double y = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.YKey });
            double h = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.ZKey });
            i.GetOwnerNode().AppendPoint(x, y, h);
        }
    }

    /// <summary>
    /// Same steps as AddStopLabels, except that the new story goes directly after b through
    /// InsertStopBetween.
    /// </summary>
    internal void AddStopsToDrawing(StoryInfo b)
    {
        StoryInfo i;

        var l = AnnotationToolCommand.GetUniqueName(GetDrawing().ElementRules, StringDecoder.GetString(994818957), 1, false, true, string.Empty);

        i = InsertStopBetween(l, b);

        foreach (var z in b.GetDescendantItems().Where(t => t != null && !(t is Annotation)))
        {
            z.Calculate(0d, 0d, i.GetOwnerNode());
        }

        foreach (var z in b.GetDescendantItems().Where(t => t is Annotation).Distinct())
        {
            z.Calculate(0d, 0d, i.GetOwnerNode());
        }

        foreach (CoordinateItem z in b.GetOwnerNode().GetItems().Where(t => t is CoordinateItem).Distinct())
        {
            double x = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.XKey });
            double y = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.YKey });
            double h = PrilaFens.WinMain.MBuilding.ReadValue(z, new CalcerKey[] { CoordinateItem.ZKey });
            i.GetOwnerNode().AppendPoint(x, y, h);
        }
    }
    /// <summary>
    /// Only creates the story, with no copying of items or points. InsertStopAfterLast places it
    /// immediately before b. Its unique-name call differs from AddStopLabels only in the fifth
    /// argument.
    /// </summary>
    internal void AddStopAtEnd(StoryInfo b)
    {
        var l = AnnotationToolCommand.GetUniqueName(GetDrawing().ElementRules, StringDecoder.GetString(994818957), 1, false, false, string.Empty);
        InsertStopAfterLast(l, b);
    }

    /// <summary>
    /// Only creates the story, placed immediately after b through InsertStopBetween, with no
    /// copying of items or points.
    /// </summary>
    internal void AddStopAtStart(StoryInfo b)
    {
        var l = AnnotationToolCommand.GetUniqueName(GetDrawing().ElementRules, StringDecoder.GetString(994818957), 1, false, false, string.Empty);
        InsertStopBetween(l, b);
    }
    /// <summary>
    /// Asks for a name and a count, then inserts that many stories in a chain after b. Each new
    /// story becomes the anchor for the next, so they appear in creation order directly after b.
    /// </summary>
    internal void AddRepeatedStops(StoryInfo b)
    {
        App.Views.InputDialog2 a = new App.Views.InputDialog2();
        a.Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog();
        a.ShowDialog();
        if (a.IsConfirmed)
        {
            try
            {
                // A count that is not a valid integer makes int.Parse throw. The empty catch below
                // swallows it, so nothing is created and no message is shown.
                int b_ = int.Parse(a.SecondInputBox.Text);
                string e = a.FirstInputBox.Text;
                // The name must be non-empty and the count must be from 1 to 29. Anything else
                // does nothing.
                if (e != null && e.Length > 0 && b_ > 0 && b_ < 30)
                {
                    for (int i = 0; i < b_; i++)
                    {
                        // The unique name is worked out again in each pass against the current
                        // ElementRules, which by then includes the stories added in earlier
                        // passes.
                        var l = AnnotationToolCommand.GetUniqueName(GetDrawing().ElementRules, e, 1, false, false, string.Empty);
                        b = InsertStopBetween(l, b);
                    }
                }
            }
            catch
            {

            }
        }
    }
    /// <summary>
    /// Gives a separate owner label to each given story whose owner node is also used by another
    /// story in ElementRules. A story that already has its own owner node is skipped.
    /// </summary>
    internal void CreateStopLabels(IEnumerable<StoryInfo> b)
    {
        foreach (var z in b.Where(t => Drawing.ElementRules.Any(o => (object)t != o && (object)t.GetOwnerNode() == o.GetOwnerNode())))
        {
            // The label name is derived from the shared owner node's name and made unique within
            // Drawing.Containers.
            BuildingElement i = CreateLabel(AnnotationToolCommand.GetUniqueName(Drawing.Containers, z.GetOwnerNode().GetName(), 1, false, true, string.Empty));
            CopyPlacementTool.MoveObjects(z.GetDescendantItems(), 0d, 0d);
            z.SetCalcerLiteral(StoryInfo.OwnerNode, false, i);
        }
    }

    /// <summary>
    /// Creates a story directly after e, then rewrites Order, Previous and Next for the whole
    /// sequence. Example: orders A0 B1 C2 with e = B give A0 B1 new2 C3. With a null e, a first
    /// story is created only when ElementRules is empty. Otherwise the method returns null.
    /// </summary>
    internal StoryInfo CreateStopBefore(string b, StoryInfo e, object c)
    {
        if (e == null)
        {
            if (Drawing.ElementRules.Count() == 0)
            {
                return new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, 300d, c, (EntityCollection)null);
            }
            return null;
        }

        // Both partitions are taken before s exists, so s enters the ordering only through the
        // Concat below and is counted once.
        var d = Drawing.ElementRules.Where(t => t.GetOrder() <= e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();
        var aa = Drawing.ElementRules.Where(t => t.GetOrder() > e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();

        StoryInfo s = new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, e, c);

        var x = d.Concat(new[] { s }).Concat(aa);

        int i = 0; StoryInfo p = null;
        foreach (var z in x)
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }

        return s;
    }

    /// <summary>
    /// Same renumbering as CreateStopBefore, but the split puts e in the later group, so the new
    /// story lands immediately before e. Example: A0 B1 C2 with e = B give A0 new1 B2 C3.
    /// </summary>
    internal StoryInfo CreateStopAfter(string b, StoryInfo e)
    {
        if (e == null)
        {
            if (Drawing.ElementRules.Count() == 0)
            {
                return new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, 300d, (true, (byte)255, (byte)0, (byte)166, (byte)0), (EntityCollection)null);
            }
            return null;
        }

        var d = Drawing.ElementRules.Where(t => t.GetOrder() < e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();
        var aa = Drawing.ElementRules.Where(t => t.GetOrder() >= e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();

        // Unlike CreateStopBefore, no colour argument is passed here.
        StoryInfo s = new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, e, (object)null);

        var x = d.Concat(new[] { s }).Concat(aa);

        int i = 0; StoryInfo p = null;
        foreach (var z in x)
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }

        return s;
    }

    /// <summary>
    /// Places the new story immediately after e, because e falls in the earlier partition, which
    /// uses &lt;=. The story is built from e.GetAmount(), not from e itself. The null-anchor case
    /// is handled as in the other insert methods.
    /// </summary>
    internal StoryInfo InsertStopBetween(string b, StoryInfo e)
    {
        if (e == null)
        {
            if (Drawing.ElementRules.Count() == 0)
            {
                return new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, 300d, (true, (byte)255, (byte)0, (byte)166, (byte)0), (EntityCollection)null);
            }
            return null;
        }

        var d = Drawing.ElementRules.Where(t => t.GetOrder() <= e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();
        var aa = Drawing.ElementRules.Where(t => t.GetOrder() > e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();

        // The new story takes e's amount, and the collection for the remaining arguments is passed
        // as null.
        StoryInfo s = new StoryInfo(Drawing.ElementRules, Drawing, b, e.GetAmount(), null, null);

        var x = d.Concat(new[] { s }).Concat(aa);

        int i = 0; StoryInfo p = null;
        foreach (var z in x)
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }

        return s;
    }

    /// <summary>
    /// Places the new story immediately before e, because e falls in the later partition, which
    /// uses &gt;=. Apart from that it matches InsertStopBetween. Example: A0 B1 with e = A give
    /// new0 A1 B2.
    /// </summary>
    internal StoryInfo InsertStopAfterLast(string b, StoryInfo e)
    {
        if (e == null)
        {
            if (Drawing.ElementRules.Count() == 0)
            {
                return new StoryInfo((EntityCollection)Drawing.ElementRules, Drawing, b, 300d, (true, (byte)255, (byte)0, (byte)166, (byte)0), (EntityCollection)null);
            }
            return null;
        }

        var d = Drawing.ElementRules.Where(t => t.GetOrder() < e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();
        var aa = Drawing.ElementRules.Where(t => t.GetOrder() >= e.GetOrder()).OrderBy(t => t.GetOrder()).ToArray();

        StoryInfo s = new StoryInfo(Drawing.ElementRules, Drawing, b, e.GetAmount(), null, null);

        var x = d.Concat(new[] { s }).Concat(aa);

        int i = 0; StoryInfo p = null;
        // Every story, old and new, gets a fresh Order counted from 0. Each one's Previous is set,
        // and its predecessor's Next is pointed at it.
        foreach (var z in x)
        {
            z.SetCalcerLiteral(StoryInfo.Order, false, i++);
            z.SetCalcerLiteral(StoryInfo.Previous, false, p);
            if (p != null)
            {
                p.SetCalcerLiteral(StoryInfo.Next, false, z);
            }
            p = z;
        }

        return s;
    }
}
