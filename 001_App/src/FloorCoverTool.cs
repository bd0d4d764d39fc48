/*
 * Lets the user drag between two points on a story and adds floor slabs on the closed loops formed
 * by that story's level frame members. An AddNewFloorMagic command with a StoryInfo parameter
 * starts the tool: it resets the settings and records a restore point for Cancel. Left-button-down
 * stores the start ProfileSpec. Left-button-up gathers horizontal frame members of the end point's
 * story, turns them into loops through ContourGraph, and adds a floor on every loop that lies
 * inside the dragged rectangle. If no loop qualifies, it adds floors on loops that contain both
 * drag points. The cached panel items and the step restore point are renewed after each placement,
 * and a failure rolls the model back to the last step.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

sealed class FloorCoverTool : ToolBase
{
    /// <summary>
    /// Built lazily by GetItems and set to null by ResetCore and after each placement, so the next
    /// request rebuilds the panel and binds it to the current FloorSettings instance.
    /// </summary>
    private List<IPropertyItem> _propertyItems;

    /// <summary>
    /// Both keyed property items edit this object; a mouse-up places nothing while InputType is
    /// null, and Section and FloorCover are passed to every AddFloor call.
    /// </summary>
    internal FloorConfig FloorSettings;

    /// <summary>
    /// Drag start, set only by a left-button-down whose ProfileSpec has a non-null first story;
    /// mouse-up handling is skipped while this has no value.
    /// </summary>
    private ProfileSpec? _startPnt;

    /// <summary>
    /// Starts at 0, and its ValueDouble becomes the thickness of every added floor; as a field it
    /// keeps the user's value across ResetCore.
    /// </summary>
    private DoubleValueItem _thickness = new DoubleValueItem(0d, AnnotationToolCommand.LengthUnit);

    internal FloorCoverTool(ToolContext context) : base(context, context.GetModel())
    {
        // Placeholder with no input type or section until ResetCore chooses defaults from the
        // drawing.
        FloorSettings = new FloorConfig(null, null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994764668);
    }

    internal override void ResetCore()
    {
        _propertyItems = null;
        _startPnt = null;

        // The host is cast to StopLayout to reach the drawing whose tables supply the default
        // choices.
        var drawing = (GetHost() as StopLayout).GetDrawing();

        RequestHandlerBase inputType = null;
        // Prefers the handler whose display name equals ComEleFloor.FloorNameText, otherwise the
        // first RequestHandler; First throws if that collection is empty.
        inputType = drawing.CreateFirstCaseTable()
            .Where(_ => _.GetDisplayName() == ComEleFloor.FloorNameText)
            .FirstOrDefault();
        if (inputType == null)
            inputType = drawing.RequestHandlers.First();

        ArgSet section = null;
        // Same name match for the section, but with FirstOrDefault as fallback, so the section
        // stays null when SecondarySource is empty.
        section = drawing.SecondarySource
            .Where(_ => _.GetName() == ComEleFloor.FloorTitleText)
            .FirstOrDefault();
        if (section == null)
            section = drawing.SecondarySource.FirstOrDefault();

        // Looked up the same way from DeflectionRules by ComEleFloor.FloorLevelText, with First as
        // fallback.
        BuildingLevel cover = drawing.DeflectionRules
            .Where(_ => _.GetName() == ComEleFloor.FloorLevelText)
            .FirstOrDefault();
        if (cover == null)
            cover = drawing.DeflectionRules.First();

        // Replaces the settings object; _propertyItems was cleared above, so the panel is rebuilt
        // against this instance instead of the old one.
        FloorSettings = new FloorConfig(inputType, section);
        Refresh();
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (_propertyItems == null)
        {
            var drawing = (GetHost() as StopLayout).GetDrawing();

            _propertyItems = new List<IPropertyItem>();

            #region Magics
            _propertyItems.Add(new PropertyItem2(DrawMode.SelectMagic));
            #endregion

            #region 输入类型
            // Input-type choices merge CalcerOptions with RequestHandlers and are sorted by
            // display name.
            _propertyItems.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994795934),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994764549)),
                    StringDecoder.GetString(994795934),
                    StringDecoder.GetString(994795934),
                    StringDecoder.GetString(994763981),
                    null),
                FloorSettings,
                StringDecoder.GetString(994795934),
                typeof(NamedItem3),
                false, true,
                drawing.CalcerOptions.Concat<RequestHandlerBase>(drawing.RequestHandlers)
                    .OrderBy(_ => _.GetDisplayName()),
                false,
                StringDecoder.GetString(994812518),
                false));
            #endregion

            #region 楼板绘制选项
            // Section choices are taken from SecondarySource in their stored order.
            _propertyItems.Add(new KeyedPropertyItem(
                StringDecoder.GetString(994763993),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994764606)),
                    StringDecoder.GetString(994763993),
                    StringDecoder.GetString(994763993),
                    StringDecoder.GetString(994763981),
                    null),
                FloorSettings,
                StringDecoder.GetString(994776921),
                typeof(ArgSet),
                false, true,
                drawing.SecondarySource,
                false,
                StringDecoder.GetString(994812518),
                false));
            #endregion

            #region 厚度
            // Thickness editor bound directly to _thickness rather than to FloorSettings.
            _propertyItems.Add(new PropertyItem(
                StringDecoder.GetString(994811276),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994764755)),
                    StringDecoder.GetString(994811276),
                    StringDecoder.GetString(994811276),
                    StringDecoder.GetString(994763981),
                    null),
                _thickness,
                string.Empty,
                typeof(IDoubleForUI),
                false, true));
            #endregion

            #region 按钮
            // Ok and Cancel buttons raise CommonCommandsDa commands that ExecuteCommand handles
            // below.
            _propertyItems.Add(new ActionItem2(
                StringDecoder.GetString(994777250),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994777269)),
                    StringDecoder.GetString(994777250),
                    StringDecoder.GetString(994777966),
                    StringDecoder.GetString(994777977),
                    null),
                false,
                CommonCommandsDa.Ok,
                null,
                ButtonStyle.Standard,
                StringDecoder.GetString(994777250)));

            _propertyItems.Add(new ActionItem2(
                StringDecoder.GetString(994777867),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994777886)),
                    StringDecoder.GetString(994777867),
                    StringDecoder.GetString(994777907),
                    StringDecoder.GetString(994777977),
                    null),
                false,
                CommonCommandsDa.Cancel,
                null,
                ButtonStyle.Standard,
                StringDecoder.GetString(994777867)));
            #endregion
        }
        return _propertyItems;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        // Only AddNewFloorMagic is gated by CanExecuteCommand; the other commands are enabled in
        // UpdateCommandState.
        return new ICommand[]
        {
         ComEleFloor.AddNewFloorMagic,
         BuildingCommands.MouseLeftButtonDown,
         BuildingCommands.MouseLeftButtonUp,
         CommonCommandsDa.Ok,
         CommonCommandsDa.Cancel,
         CommonCommandsDa.RightClick
        };
    }

    internal override bool CanExecuteCommand(CommandState command)
    {
        // The tool can only be started for a story, so the parameter must be a StoryInfo.
        if (command.GetCommand() == ComEleFloor.AddNewFloorMagic && command.GetCommandParameter() is StoryInfo)
        {
            return true;
        }

        return false;
    }

    internal override void UpdateCommandState(CommandState uicommand)
    {
        if (uicommand.GetCommand() == BuildingCommands.MouseLeftButtonDown ||
            uicommand.GetCommand() == BuildingCommands.MouseLeftButtonUp ||
            uicommand.GetCommand() == CommonCommandsDa.Ok ||
            uicommand.GetCommand() == CommonCommandsDa.Cancel ||
            uicommand.GetCommand() == CommonCommandsDa.RightClick)
        {
            uicommand.SetEnabled(true);
            // Keeping these open lets the tool stay active across repeated drags until Ok, Cancel
            // or right-click.
            uicommand.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState uicommand)
    {
        if (uicommand.GetCommand() == ComEleFloor.AddNewFloorMagic && uicommand.GetCommandParameter() is StoryInfo)
        {
            // Each activation clears the previous picks and records the model state that Cancel
            // returns to.
            ResetCore();
            StartRestorePoint = GetModel().GetDefaultLevelName();

            uicommand.SetEnabled(true);

            return CommandResult.Continue;
        }

        #region 左键按下  mousedown
        if (uicommand.GetCommand() == BuildingCommands.MouseLeftButtonDown)
        {
            var tmpId = uicommand.GetCommandParameter();
            // A press with no story under it stores nothing and falls through to
            // CommandResult.Nothing.
            if (tmpId is ProfileSpec)
            {
                var dd = (ProfileSpec)tmpId;
                if (dd.GetFirstKind() != null)
                {
                    _startPnt = uicommand.GetCommandParameter() as ProfileSpec?;
                    uicommand.SetEnabled(true);
                    return CommandResult.Continue;
                }
            }
        }
        #endregion

        #region 左键松开  mouseup
        if (_startPnt.HasValue && uicommand.GetCommand() == BuildingCommands.MouseLeftButtonUp)
        {
            var tmpPnt = uicommand.GetCommandParameter();
            if (tmpPnt is ProfileSpec)
            {
                var endPnt = (ProfileSpec)tmpPnt;
                // Both ends need a story; the end point's story decides which frame analysis
                // supplies the boundary members.
                if (endPnt.GetFirstKind() != null && FloorSettings.InputType != null)
                {
                    try
                    {
                        var _orPnt = _startPnt.Value;

                        StoryInfo _originDB = endPnt.GetFirstKind();

                        #region 先构建region

                        // Takes the frame analysis whose spec is the end story, keeps only
                        // FramePlanItems whose ends share the same Z, meaning level members, and
                        // turns each into a zero-width segment.
                        var _curBoundryLines = PrilaFens.WinMain.MBuilding.GetFrameAnalyses()
                            .Where(_ => _.GetSpec() == _originDB)
                            .FirstOrDefault().GetElements().OfType<FramePlanItem>().
                            Where(_ => _.GetStartPoint().Z == _.GetEndPoint().Z).
                            // The other version's two-point segment: this version's SegmentDimension with no width.
                            Select(_ => new SegmentDimension(_.GetStartPoint(), _.GetEndPoint(), 0d, default(OperatorKind))).ToList();

                        // Duplicate segments are filtered so shared beams do not yield repeated
                        // loop edges.
                        // This version's graph takes no such flag: a loop found twice is kept once (LoopsMatch), so the
                        // beams are passed as they are.
                        var tuLnsInfo = new ContourGraph(_curBoundryLines);

                        // Becomes true once any loop is accepted; the second pass runs only when
                        // the rectangle test accepted none.
                        bool bl_innerSetout = false;

                        foreach (var regpnts in tuLnsInfo.Loops)
                        {
                            var listLines = new List<Line>();
                            foreach (var ln in regpnts)
                            {
                                // Skips an edge whose end lies within 1 unit on both axes of the
                                // last kept end, dropping zero-length or repeated pieces; for
                                // example, last end (100,0) and edge end (100.4,0.3) is skipped.
                                if (listLines.Count != 0)
                                    if (PointEquals(
                                          ln.Item4.GetX(),
                                          ln.Item4.GetY(),
                                        listLines.Last().EndPoint.X,
                                        listLines.Last().EndPoint.Y))
                                        continue;

                                listLines.Add(new Line(
                                    new Point3D(ln.Item3.GetX(), ln.Item3.GetY()),
                                    new Point3D(ln.Item4.GetX(), ln.Item4.GetY())));
                            }
                            // Fewer than three lines cannot enclose an area, so such loops are
                            // ignored.
                            if (listLines.Count < 3)
                                continue;

                            var reg = new Region(new CompositeCurve(listLines));

                            // First pass: a loop is accepted when all its boundary points sit
                            // inside the dragged rectangle, so one drag can cover several bays.
                            if (!bl_IsLegalRegion(reg, _orPnt.GetWidth(), _orPnt.GetHeight(), endPnt.GetWidth(), endPnt.GetHeight()))
                                continue;

                            bl_innerSetout = true;

                            // The floor outline is the start point of each kept line, tagged with
                            // the current level and 0.
                            var __selectDataforDlg = listLines.Select(_ => new WeightedEntry(_.StartPoint.X, _.StartPoint.Y,
                                    PrilaFens.WinMain.CurrentLevel, 0)).
                            ToArray();

                            // When the end point's items include its first story, a floor is added
                            // once per distinct owner node of those items; otherwise only on the
                            // end story's owner node.
                            if (endPnt.GetItems() != null && endPnt.GetItems().Contains(endPnt.GetFirstKind()))
                                foreach (var cllt in endPnt.GetItems().Select(_ => _.GetOwnerNode()).Distinct())
                                {
                                    cllt.AddFloor(FloorSettings.Section, FloorSettings.FloorCover, false, _thickness.ValueDouble, true, string.Empty, __selectDataforDlg.ToArray());
                                }
                            else if (_originDB != null)
                                _originDB.GetOwnerNode().AddFloor(FloorSettings.Section, FloorSettings.FloorCover, false, _thickness.ValueDouble, true, string.Empty, __selectDataforDlg.ToArray());
                        }

                        #endregion

                        // Fallback: a click and release inside one bay gives a rectangle no loop
                        // fits in, so loops enclosing both points are used instead.
                        if (!bl_innerSetout)
                        {
                            #region 增加网格线同理线
                            foreach (var regpnts in tuLnsInfo.Loops)
                            {
                                var listLines = new List<Line>();
                                foreach (var ln in regpnts)
                                {
                                    if (listLines.Count != 0)
                                        if (PointEquals(
                                            ln.Item4.GetX(), 
                                            ln.Item4.GetY(), 
                                            listLines.Last().EndPoint.X, 
                                            listLines.Last().EndPoint.Y))
                                            continue;

                                    listLines.Add(new Line(
                                        new Point3D(ln.Item3.GetX(), ln.Item3.GetY()), 
                                        new Point3D(ln.Item4.GetX(), ln.Item4.GetY())));
                                }
                                if (listLines.Count < 3)
                                    continue;

                                var reg = new Region(new CompositeCurve(listLines));
                                // Both drag points must lie inside the region for the loop to
                                // receive a floor.
                                if (!reg.IsPointInside(new Point3D(_orPnt.GetWidth(), _orPnt.GetHeight())) ||
                                    !reg.IsPointInside(new Point3D(endPnt.GetWidth(), endPnt.GetHeight())))
                                    continue;

                                bl_innerSetout = true;

                                var __selectDataforDlg = listLines.Select(_ => new WeightedEntry(_.StartPoint.X, _.StartPoint.Y,
                                    PrilaFens.WinMain.CurrentLevel, 0));

                                if (endPnt.GetItems() != null && endPnt.GetItems().Contains(endPnt.GetFirstKind()))
                                    foreach (var cllt in endPnt.GetItems().Select(_ => _.GetOwnerNode()).Distinct())
                                    {
                                        cllt.AddFloor(FloorSettings.Section, FloorSettings.FloorCover, false, _thickness.ValueDouble, true, string.Empty, __selectDataforDlg.ToArray());
                                    }
                                else if (_originDB != null)
                                    _originDB.GetOwnerNode().AddFloor(FloorSettings.Section, FloorSettings.FloorCover, false, _thickness.ValueDouble, true, string.Empty, __selectDataforDlg.ToArray());
                            }
                            #endregion
                        }

                        // Advances the step restore point, so a later failure rolls back only to
                        // this placement.
                        StepRestorePoint = GetModel().GetDefaultLevelName();
                        // Clears the cache so the panel is rebuilt on its next request.
                        _propertyItems = null;
                    }
                    catch
                    {
                        //退回到执行前，相当于撤回（Ctrl + Z）
                        GetModel().SetDefaultLevelName(StepRestorePoint);

                        uicommand.SetEnabled(true);
                        // After a rollback the tool stays open but reports no result.
                        return CommandResult.Nothing;
                    }

                    uicommand.SetEnabled(true);
                    _propertyItems = null;
                    return CommandResult.Continue;
                }
            }
        }
        #endregion

        #region 确定，ok
        // Ok ends the interaction and keeps every floor placed since activation.
        if (uicommand.GetCommand() == CommonCommandsDa.Ok)
        {
            uicommand.SetEnabled(true);
            return CommandResult.Nothing;
        }
        #endregion

        #region 右键
        // Right-click behaves like Ok and keeps the placed floors.
        if (uicommand.GetCommand() == CommonCommandsDa.RightClick)
        {
            uicommand.SetEnabled(true);
            return CommandResult.Nothing;
        }
        #endregion

        #region 取消，cancel
        if (uicommand.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Rolls back to the state recorded at activation, removing every placement made since.
            GetModel().SetDefaultLevelName(StartRestorePoint);
            uicommand.SetEnabled(true);
            return CommandResult.Nothing;
        }
        #endregion

        return CommandResult.Nothing;
    }

    /// <summary>
    /// Sorts each coordinate pair so drag direction does not matter, then requires every point from
    /// GetPointsForBb to lie within the rectangle widened by 1 unit; dragging (500,300) to (0,0)
    /// accepts (500.5,10) and rejects (502,10).
    /// </summary>
    private bool bl_IsLegalRegion(Region reg, double _x1, double _y1, double _x2, double _y2)
    {
        if (_x1 > _x2)
        {
            var __x = _x1;
            _x1 = _x2;
            _x2 = __x;
        }
        if (_y1 > _y2)
        {
            var __y = _y1;
            _y1 = _y2;
            _y2 = __y;
        }

        foreach (var regPnt in reg.GetPointsForBb())
        {
            if (regPnt.X < _x1 - 1 || regPnt.X > _x2 + 1 || regPnt.Y < _y1 - 1 || regPnt.Y > _y2 + 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Equal when both axes differ by strictly less than 1: (0,0) and (0.9,0.99) match, (1,0) does
    /// not.
    /// </summary>
    private bool PointEquals(double ax, double ay, double bx, double by)
    {
        return Math.Abs(ax - bx) < 1 && Math.Abs(ay - by) < 1;
    }
}
