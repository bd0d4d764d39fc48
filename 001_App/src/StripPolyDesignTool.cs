/*
 * Turns picked points into a design strip polyline and builds it on building elements. Command A
 * or B, each with a StoryInfo parameter, resets the tool, records an undo point and sets the strip
 * layer. Each PointTwoD pick then appends a ProfileSpec, and picks after the first are rebased on
 * the first one. OK or right click with two or more points builds the strip: right click then
 * waits for another strip, while OK ends the tool. Cancel restores the model to the undo point
 * taken when A or B ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;
#nullable disable

/// <summary>
/// Tool that collects picked points across storeys into one design strip polyline, then builds the
/// strip on the affected building elements. Command A starts a top-layer strip and command B a
/// bottom-layer strip. The magic design-strip tool (SlabEditTool) is this tool with its own commands and panel.
/// </summary>
internal class StripPolyDesignTool : ToolBase
{
    /// <summary>
    /// Cached panel items. The cache is set to null whenever the picked points change, so the next
    /// GetItems call rebuilds it with the current "Added Points" row.
    /// </summary>
    private List<IPropertyItem> _itemCollection = null;
    /// <summary>
    /// Points picked for the current strip. Index 0 is the reference that later picks are rebased
    /// on, and the list is emptied after each build.
    /// </summary>
    private List<ProfileSpec> PointTwoDAddedList;
    /// <summary>
    /// Undo point taken when A or B starts; Cancel restores the model to it, so strips built since
    /// then are undone as well.
    /// </summary>
    private int? _enUndoMethod;
    /// <summary>
    /// Starts equal to _enUndoMethod and is moved forward after each successful build, so a failing
    /// build rolls back only to the last good strip.
    /// </summary>
    private int? _enUndoMethodPreCommand;

    internal StripPolyDesign stripDesign;

    /// <summary>
    /// Beam width and depth passed to every build; ResetState puts both back to 50.
    /// </summary>
    private DoubleValueItem BeamWidth = new DoubleValueItem(50d, AnnotationToolCommand.LengthUnit);
    private DoubleValueItem BeamDepth = new DoubleValueItem(50d, AnnotationToolCommand.LengthUnit);

    internal StripPolyDesignTool(ToolContext win)
        : base(win, win.GetModel())
    {
        // Fills the static anchor and outline on ComEleDesignStripPoly that ResetState reads
        // later. The first stripDesign has a null material until ResetState replaces it.
        ComEleDesignStripPoly.StripPolyAnchor = new BoundaryOwner(ElementKind.DesignStripA);
        ComEleDesignStripPoly.StripPolyOutline = new SketchOrientation(StripKind.Column);
        stripDesign = new StripPolyDesign(null, new BoundaryOwner(ElementKind.DesignStripA), new SketchOrientation(StripKind.Column));
    }
    public override string ToString()
    {
        return "Design Strip Poly";
    }
    internal override void ResetState()
    {
        _itemCollection = null;
        PointTwoDAddedList = new List<ProfileSpec>();
        BeamWidth.ValueDouble = 50;
        BeamDepth.ValueDouble = 50;
        if ((GetHost() as StopLayout).GetDrawing().Levels.FirstOrDefault(level => level.GetName() == ComEleDesignStripPoly.StripPolyNameText) == null)
        {
            (GetHost() as StopLayout).GetDrawing().Levels.First();
        }

        // Material lookup: a building whose name equals the title text, cast to Dimension. When no
        // building matches, the drawing's format table is used instead.
        Dimension fakev = (Dimension)(GetHost() as StopLayout).GetDrawing().buildings.FirstOrDefault(item => item.GetName() == ComEleDesignStripPoly.StripPolyTitleText);


        if (fakev == null)
        {
            fakev = (GetHost() as StopLayout).GetDrawing().GetFormatTable();
        }
        BoundaryOwner f = ComEleDesignStripPoly.StripPolyAnchor;

        SketchOrientation g = ComEleDesignStripPoly.StripPolyOutline;


        // stripDesign is replaced on every reset, so panel choices from an earlier strip session
        // do not carry over.
        stripDesign = new StripPolyDesign(fakev, f, g);

        Refresh();
    }

    /// <summary>The settings the panel shows; the strips are built from stripDesign.</summary>
    internal virtual ItemBase GetPanel() => stripDesign;

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        // The list is built once and reused until _itemCollection is cleared.
        if (_itemCollection == null)
        {
            _itemCollection = new List<IPropertyItem>();
            _itemCollection.Add(new PropertyItem2(DrawMode.Draw));


            _itemCollection.Add(new PropertyItem("Beam Width", new CalcerDescriptor(new ResourceKey(1, "Beam Width"), "Beam Width", "Beam Width", "Beam Width", null), BeamWidth, string.Empty, typeof(IDoubleForUI), false, true));
            _itemCollection.Add(new PropertyItem("Beam Depth", new CalcerDescriptor(new ResourceKey(1, "Beam Depth"), "Beam Depth", "Beam Depth", "Beam Depth", null), BeamDepth, string.Empty, typeof(IDoubleForUI), false, true));

            // Material choices are limited to Dimension buildings whose primary item is steel. The
            // choice is written to stripDesign.MaterialSteel through the property name.
            _itemCollection.Add(new KeyedPropertyItem("Material Steel", new CalcerDescriptor(new ResourceKey(1, "Material Steel"), "Material Steel", "Material Steel", "Material Steel", null), GetPanel(), nameof(StripPolyDesign.MaterialSteel), typeof(Dimension), false, true, (GetHost() as StopLayout).GetDrawing().buildings.Where(item => item is Dimension dimension && dimension.GetPrimaryItem() == CalcerTypeCodeValue.Steel).Cast<Dimension>(), false, "", false));
            _itemCollection.Add(new KeyedPropertyItem("Design Type", new CalcerDescriptor(new ResourceKey(1, "Design Type"), "Design Type", "Design Type", "Design Type", null), GetPanel(), nameof(StripPolyDesign.StripType), typeof(SketchOrientation), false, true, SketchOrientation.AddAll(), false, "", false));


            _itemCollection.Add(new ActionItem2("OK", new CalcerDescriptor(new ResourceKey(1, "OK"), "OK", "OK", "OK", null), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "OK"));
            _itemCollection.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Cancel", "Cancel", null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
            // The added-points row exists only once a point has been picked, which is why every
            // pick clears the cache.
            if (PointTwoDAddedList.Count > 0)
            {
                _itemCollection.Add(new CommandItem("Added Points", new CalcerDescriptor(new ResourceKey(1, "Added Points"), "Added Points", "Added Points", String.Empty, null), false, false, PointTwoDAddedList.ToArray(), false));
            }

        }
        return _itemCollection;
    }


    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]
        {
            ComEleDesignStripPoly.AddNewDesignStripPolyA,
            ComEleDesignStripPoly.AddNewDesignStripPolyB,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick
        };
    }
    /// <summary>
    /// Only A and B with a StoryInfo parameter report executable here. The point, OK, Cancel and
    /// right-click commands are enabled through UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyA || b.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyB)
        {
            if (b.GetCommandParameter() is StoryInfo)
            {
                return true;
            }

        }
        return false;
    }
    internal override void UpdateCommandState(CommandState b)
    {
        // Keeping these commands open lets the tool receive repeated picks and finishing clicks
        // without closing.
        if (b.GetCommand() == BuildingCommands.PointTwoD || b.GetCommand() == CommonCommandsDa.Ok || b.GetCommand() == CommonCommandsDa.Cancel || b.GetCommand() == CommonCommandsDa.RightClick)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }

    }
    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyA)
        {
            if (b.GetCommandParameter() is StoryInfo)
            {
                // ResetState runs first so that the stripDesign it creates is the one that
                // receives the layer below.
                ResetState();
                // One undo point serves both as the Cancel target and as the first failure
                // rollback target.
                _enUndoMethodPreCommand = GetModel().CreateUndoPoint();
                _enUndoMethod = _enUndoMethodPreCommand;
                stripDesign.stripLayerValue = new BoundaryOwner(ElementKind.DesignStripA);
                b.SetEnabled(true);
                return CommandResult.KeepListening;
            }
        }
        if (b.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyB)
        {
            if (b.GetCommandParameter() is StoryInfo)
            {
                ResetState();
                _enUndoMethodPreCommand = GetModel().CreateUndoPoint();
                _enUndoMethod = _enUndoMethodPreCommand;
                stripDesign.stripLayerValue = new BoundaryOwner(ElementKind.DesignStripB);
                b.SetEnabled(true);
                return CommandResult.KeepListening;
            }
        }
        // First-pick branch: with no points yet, a pick is stored as given, and OK or right click
        // just end the tool because there is nothing to build.
        if (PointTwoDAddedList.Count < 1)
        {
            if (b.GetCommand() == BuildingCommands.PointTwoD)
            {
                object c = b.GetCommandParameter();

                if (c is ProfileSpec Sel)
                {
                    // A pick without a first kind matches nothing here and falls through to the
                    // final Completed, which ends the tool.
                    if (Sel.GetFirstKind() != null)
                    {
                        // When the pick has no second kind, the main window's current level takes
                        // its place and the other fields are kept.
                        if (Sel.GetSecondKind() == null)
                        {
                            PointTwoDAddedList.Add(new ProfileSpec(Sel.GetWidth(), Sel.GetHeight(), Sel.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, Sel.GetCount(), Sel.GetItems()));
                        }
                        else
                        {
                            PointTwoDAddedList.Add(Sel);
                        }
                        b.SetEnabled(true);
                        _itemCollection = null;
                        return CommandResult.KeepListening;
                    }
                }

            }
            if (b.GetCommand() == CommonCommandsDa.Ok)
            {
                b.SetEnabled(true);
                return CommandResult.Completed;

            }
            if (b.GetCommand() == CommonCommandsDa.Cancel)
            {
                GetModel().RestoreUndoPoint(_enUndoMethod);
                b.SetEnabled(true);
                return CommandResult.Completed;
            }
            if (b.GetCommand() == CommonCommandsDa.RightClick)
            {
                b.SetEnabled(true);
                return CommandResult.Completed;
            }
        }
        else
        {
            // Later picks are rebased on the first point. The first kind becomes the first point's
            // ancestor at its count, and the count becomes the count difference plus the distance
            // between the two first kinds.
            if (b.GetCommand() == BuildingCommands.PointTwoD)
            {
                object c = b.GetCommandParameter();

                if (c is ProfileSpec Sel)
                {
                    if (Sel.GetFirstKind() != null)
                    {
                        int logagsh = Sel.GetCount() - PointTwoDAddedList[0].GetCount();
                        // Example: the first point has count 2, this pick has count 5, and
                        // GetDistanceTo returns 1. Then logagsh is 3 and blewinput is 4.
                        int blewinput = logagsh + PointTwoDAddedList[0].GetFirstKind().GetDistanceTo(Sel.GetFirstKind());

                        StoryInfo fORAREA = PointTwoDAddedList[0].GetFirstKind().GetAncestor(PointTwoDAddedList[0].GetCount());
                        if (Sel.GetSecondKind() == null)
                        {
                            PointTwoDAddedList.Add(new ProfileSpec(Sel.GetWidth(), Sel.GetHeight(), fORAREA, PrilaFens.WinMain.CurrentLevel, blewinput, Sel.GetItems()));
                        }
                        else
                        {
                            PointTwoDAddedList.Add(new ProfileSpec(Sel.GetWidth(), Sel.GetHeight(), fORAREA, Sel.GetSecondKind(), blewinput, Sel.GetItems()));
                        }
                        b.SetEnabled(true);
                        _itemCollection = null;
                        return CommandResult.KeepListening;
                    }
                }

            }

            if (b.GetCommand() == CommonCommandsDa.RightClick || b.GetCommand() == CommonCommandsDa.Ok)
            {
                // With only one point, OK or right click builds nothing and falls through to the
                // final Completed, leaving the model unchanged.
                if (PointTwoDAddedList.Count > 1)
                {
                    try
                    {
                        // regionscheck is the same ancestor that later picks were rebased on.
                        StoryInfo regionscheck = PointTwoDAddedList[0].GetFirstKind().GetAncestor(PointTwoDAddedList[0].GetCount());
                        // If the last pick's items include it, the strip is built once on each
                        // distinct owner of those items. Otherwise it is built only on
                        // regionscheck's owner node, and nothing is built when regionscheck is
                        // null.
                        if (PointTwoDAddedList.Last().GetItems().Contains(regionscheck))
                        {
                            foreach (BuildingElement sel in PointTwoDAddedList.Last().GetItems().Select(story => story.GetOwner()).Distinct())
                            {
                                // Each picked point becomes one polyline entry made from its
                                // width, height and second kind, with 0 as the last argument.
                                sel.BuildDesignStripPoly(this.BeamWidth.ValueDouble, this.BeamDepth.ValueDouble, this.stripDesign.MaterialSteel, this.stripDesign.StripLayer.Value, this.stripDesign.StripType.Value, PointTwoDAddedList.Select((Sel) => new WeightedEntry(Sel.GetWidth(), Sel.GetHeight(), Sel.GetSecondKind(), 0)).ToArray());
                            }
                        }
                        else
                        {
                            regionscheck?.GetOwnerNode().BuildDesignStripPoly(this.BeamWidth.ValueDouble, this.BeamDepth.ValueDouble, this.stripDesign.MaterialSteel, this.stripDesign.StripLayer.Value, this.stripDesign.StripType.Value, PointTwoDAddedList.Select((Sel) => new WeightedEntry(Sel.GetWidth(), Sel.GetHeight(), Sel.GetSecondKind(), 0)).ToArray());
                        }
                        // A fresh undo point after the build lets a later failure keep this strip.
                        // Clearing the list starts the next strip from nothing.
                        _enUndoMethodPreCommand = GetModel().CreateUndoPoint();
                        _itemCollection = null;
                        PointTwoDAddedList = new List<ProfileSpec>();

                    }
                    catch
                    {
                        // Any exception during the build rolls the model back to the last good
                        // state and ends the tool.
                        GetModel().RestoreUndoPoint(_enUndoMethodPreCommand);
                        b.SetEnabled(true);
                        return CommandResult.Completed;

                    }
                    b.SetEnabled(true);
                    // Right click keeps the tool open for another strip; OK ends it.
                    if (b.GetCommand() == CommonCommandsDa.RightClick)
                    {
                        return CommandResult.KeepListening;
                    }
                    return CommandResult.Completed;

                }

            }
            if (b.GetCommand() == CommonCommandsDa.Cancel)
            {
                // Cancel discards the picked points and restores the undo point from when A or B
                // ran, which also undoes strips already built in this session.
                GetModel().RestoreUndoPoint(_enUndoMethod);
                b.SetEnabled(true);
                return CommandResult.Completed;
            }
        }
        return CommandResult.Completed;
    }
}
