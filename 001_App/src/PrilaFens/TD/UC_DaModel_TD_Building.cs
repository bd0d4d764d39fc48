/*
 * Draws a building model, a single story or a grid section into a 3D view, and shows rubber-band
 * previews while a drawing command collects points. Draw redraws the whole view from DataContext.
 * OnModelChanged and OnCommandsChanged redraw again when the building or the pending command
 * changes. ActionRegenTempPreview then draws the preview over the scene, using the lineTemp or
 * FloorTemp segments that OnCommandsChanged built. Mouse clicks are turned into building commands:
 * a left click finds the story and level under the cursor and runs PointTwoD, and a right click
 * runs the shared RightClick command. Model1_Loaded does the first draw, sets up the camera for
 * elevation views and sets isInited, which the other redraw paths wait for.
 */
using App.Views;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrilaFens.TD
{
    internal class UC_DaModel_TD_Building : UC_DaModel_TD
    {
        /// <summary>
        /// Preview for a pending line command. P0 is fixed at the command's last entered point and
        /// P1 is moved to the mouse on each preview pass. OnCommandsChanged sets it back to null
        /// whenever the command list changes.
        /// </summary>
        protected Segment3D lineTemp;
        /// <summary>
        /// Preview segments for a pending polyline command, built by Add_FloorTemp. The end of the
        /// last segment follows the mouse, and so does the end of the first segment when closed is
        /// set.
        /// </summary>
        private List<Segment3D> FloorTemp;
        /// <summary>
        /// Copied from the IImagesItem in OnCommandsChanged. When set, the end of the first preview
        /// segment also tracks the mouse.
        /// </summary>
        private bool closed;
        /// <summary>
        /// Copied from the IImagesItem in OnCommandsChanged. When set, only the first segment and
        /// every odd-indexed segment of FloorTemp are drawn.
        /// </summary>
        private bool isRamp;
        /// <summary>
        /// Set false whenever the line preview is rebuilt, and set true on the first preview pass
        /// where the mouse point differs from P1. The drawn output is the same in both states.
        /// </summary>
        private bool isAdded_LineTemp;
        private bool isAdded_FloorTemp;
        /// <summary>
        /// The grid last drawn by Draw when DataContext was a ContourPath. When model1.tempGrid is
        /// also set, OnCommandsChanged maps command points onto this grid's first path through
        /// MeasureLength.
        /// </summary>
        private ContourPath gridMLineTemp;
        /// <summary>
        /// While true, each Draw queues a zoom-to-fit. It is cleared only when that queued action
        /// runs, so several Draw calls before then each queue one.
        /// </summary>
        internal bool isFirst = true;
        private bool isElevation;
        /// <summary>
        /// Within this class it is read only by Model1_Loaded, before isInited is set, to switch
        /// the viewport to the elevation camera setup.
        /// </summary>
        public bool IsElevation
        {
            get
            {
                return isElevation;
            }
            set
            {
                isElevation = value;
            }
        }

        protected IEnumerable<Dialogs.IPropertyEntryList> selectedObjects;
        private int currOfDrawed = -1;
        private int currOfDrawedAll = -1;

        /// <summary>
        /// The setter passes the objects to model1.AddSelection_Draw. The getter returns the
        /// selectedObjects field.
        /// </summary>
        internal IEnumerable<object> SelectedObjectsAndInvalidate
        {

            get { return selectedObjects; }
            set { model1.AddSelection_Draw(value); }
        }
        public UC_DaModel_TD_Building()
        {

        }



        /// <summary>
        /// Ignored until Model1_Loaded has set isInited, because that first load already does a
        /// full Draw.
        /// </summary>
        protected override void UC_DaModel_TD_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.isInited)
            {
                return;
            }
            Draw_Mod_UC_DaModel_TD_BuildingD1();


        }



        /// <summary>
        /// Clears the view's selection, redraws and then reapplies WinMain.SelectedObjects.
        /// Exceptions are caught, so OnCommandsChanged still runs afterwards and rebuilds the
        /// command preview for the new context.
        /// </summary>
        private void Draw_Mod_UC_DaModel_TD_BuildingD1()
        {
            try
            {
                SelectedObjectsAndInvalidate = new object[0] { };
                if (this.isInited)
                {
                    Draw();
                    SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                }
            }
            catch (Exception ex)
            {

            }

            this.OnCommandsChanged(null, null);
        }

        private protected override void Model1_DaSelectionChanged(SelectionSender selectType, IEnumerable<object> selecteds)
        {
            Model1_DaSelectionChanged_UC_DaModel_TD_BuildingD2(selectType, selecteds);
        }
        /// <summary>
        /// Acts only in Select mode. A plain select replaces WinMain.SelectedObjects with
        /// SimilarStorySelect of the picked objects. Add unions that result with the view's current
        /// selection, and Remove subtracts it. The CallStack variants take the same routes but pass
        /// true as the second argument of SimilarStorySelect.
        /// </summary>
        private void Model1_DaSelectionChanged_UC_DaModel_TD_BuildingD2(SelectionSender selectType, IEnumerable<object> selecteds)
        {
            var isCallStackSelecting = selectType == SelectionSender.CallStackSelect || selectType == SelectionSender.CallStackAdd || selectType == SelectionSender.CallStackRemove;
            if (WinMain.IsInDrawingMode != DrawMode.Select)
            {
                return;
            }

            if (selectType == SelectionSender.Select || selectType == SelectionSender.CallStackSelect)
            {
                WinMain.SelectedObjects = WinMain.SimilarStorySelect(selecteds, isCallStackSelecting);
            }
            else if (selectType == SelectionSender.Add || selectType == SelectionSender.CallStackAdd)
            {
                WinMain.SelectedObjects_AddRemove(model1.GetSelectedObjects().Union(WinMain.SimilarStorySelect(selecteds, isCallStackSelecting)));
            }

            if (selectType == SelectionSender.Remove || selectType == SelectionSender.CallStackRemove)
            {
                WinMain.SelectedObjects_AddRemove(model1.GetSelectedObjects().Except(WinMain.SimilarStorySelect(selecteds, isCallStackSelecting)));
            }
        }

        /// <summary>
        /// Shows the length and direction of the segment being drawn: lineTemp if set, otherwise
        /// the last FloorTemp segment. Length and deltas are divided by 100, and the angle is atan2
        /// of the XY delta in degrees, rounded to 4 places. Example: P0 (0,0), P1 (300,400) gives
        /// L:5, A:53.1301 and X,Y,Z 3, 4. The tooltip is closed when no preview segment exists.
        /// </summary>
        internal override void ActionShowText(AnalysisContext daModel, ToolTip _toolTip, MouseEventArgs e)
        {
            Segment3D lastSeg = null;

            if (lineTemp != null) lastSeg = lineTemp;
            else if (FloorTemp != null && FloorTemp.Count > 0) lastSeg = FloorTemp.Last();

            if (lastSeg != null)
            {
                var seg = lastSeg;
                _toolTip.Content = "L:" +
                    Math.Round(seg.Length / 100, 4).ToString() +
                    "   A:" +
                    Math.Round(Math.Atan2(seg.P1.Y - seg.P0.Y, seg.P1.X - seg.P0.X) * 180 / Math.PI, 4) +
                    "\n X,Y,Z:" +
                    Math.Round((seg.P1.X - seg.P0.X) / 100, 4).ToString() +
                    ",  " +
                    Math.Round((seg.P1.Y - seg.P0.Y) / 100, 4).ToString() +
                    StringDecoder.GetString(994830532);

                // Places the tooltip 10 units right of and below the cursor, relative to this
                // control.
                System.Windows.Point posM = e.GetPosition(this);
                if (!_toolTip.IsOpen) _toolTip.IsOpen = true;
                _toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                _toolTip.HorizontalOffset = posM.X + 10;
                _toolTip.VerticalOffset = posM.Y + 10;
                _toolTip.PlacementTarget = this;
            }
            else
            {
                _toolTip.IsOpen = false;
            }

        }

        /// <summary>
        /// Called for each preview render. Over the toolbar it only sets the hand cursor. Otherwise
        /// it picks a cursor for the current drawing mode and draws the pending command preview.
        /// </summary>
        internal override void ActionRegenTempPreview(AnalysisContext daModel, bool isMouseIn, bool isInToolbar)
        {



            if (isInToolbar)
            {
                Cursor = Cursors.Hand;
                return;
            }
            switch (WinMain.IsInDrawingMode)
            {
                case DrawMode.Draw:
                    // A dashed draw cursor is used whenever the selected level is not the
                    // building's default root.
                    if (WinMain.winMainThis.listBox_Levels.SelectedItem == WinMain.MBuilding.GetBuildingModel().GetDefaultRoot())
                        Cursor = cursor_Draw;
                    else
                        Cursor = cursor_DrawDash;
                    break;
                case DrawMode.Offset:
                    Cursor = cursor_Offset;
                    break;
                case DrawMode.Select:
                    Cursor = cursor_Select;
                    break;
                case DrawMode.RunningCommand:
                    Cursor = cursor_Command;
                    break;
                case DrawMode.SelectMagic:
                    Cursor = cursor_SelectMagic;
                    break;
                case DrawMode.NoCommand:
                    Cursor = cursor_None;
                    break;
                default:
                    Cursor = cursor_None;
                    break;
            }


            // Filled with one pair of points per preview segment. Each pair is converted to screen
            // space and drawn as a line at the end.
            var tempToDraw = new List<Point3D>();


            // With no pending line or polyline command, nothing is drawn beyond the cursor change.
            if (lineTemp == null && FloorTemp == null) return;

            // When the mouse is outside the view, mpos is the origin. It is then only used in the
            // comparisons, because segment ends are moved only while isMouseIn.
            Point3D mpos = isMouseIn ? model1.GetMouseWorldPoint() : new Point3D(0, 0);


            // In every branch the line end is moved to the mouse and both ends are drawn. The only
            // difference is that isAdded_LineTemp is set once the mouse point first differs from
            // P1.
            if (isMouseIn && lineTemp != null)
            {
                if (!isAdded_LineTemp)
                {
                    if (mpos.X != lineTemp.P1.X || mpos.Y != lineTemp.P1.Y || mpos.Z != lineTemp.P1.Z)
                    {
                        lineTemp.P1 = mpos;
                        tempToDraw.Add(lineTemp.P0);
                        tempToDraw.Add(lineTemp.P1);
                        isAdded_LineTemp = true;
                    }
                    else
                    {
                        lineTemp.P1 = mpos;
                        tempToDraw.Add(lineTemp.P0);
                        tempToDraw.Add(lineTemp.P1);
                    }
                }
                else
                {
                    lineTemp.P1 = mpos;
                    tempToDraw.Add(lineTemp.P0);
                    tempToDraw.Add(lineTemp.P1);
                }

            }

            // The comparison with the first segment's end only decides whether isAdded_FloorTemp
            // gets set. All three branches move the tracked ends and draw the same segments.
            if (FloorTemp != null && FloorTemp.Count > 0)
            {

                if (!isAdded_FloorTemp)
                {
                    if (mpos.X != FloorTemp[0].P1.X || mpos.Y != FloorTemp[0].P1.Y || mpos.Z != FloorTemp[0].P1.Z)
                    {

                        if (isMouseIn)
                        {
                            if (closed) FloorTemp.First().P1 = mpos;
                            FloorTemp.Last().P1 = mpos;
                        }
                        var flag = false;
                        var FirstRamp = true;
                        // For ramps, FirstRamp forces segment 0 and flag alternates after that.
                        // Indices 0, 1, 3, 5 and so on are drawn, and 2, 4, 6 and so on are
                        // skipped. Example: 5 segments draw indices 0, 1 and 3.
                        foreach (var segment3D in FloorTemp)
                        {
                            if (isRamp)
                            {
                                if (flag || FirstRamp)
                                {
                                    tempToDraw.Add(segment3D.P0);
                                    tempToDraw.Add(segment3D.P1);
                                }
                                flag = !flag;
                                FirstRamp = false;
                            }
                            else
                            {
                                tempToDraw.Add(segment3D.P0);
                                tempToDraw.Add(segment3D.P1);
                            }
                        }

                        isAdded_FloorTemp = true;
                    }
                    else
                    {

                        if (isMouseIn)
                        {
                            if (closed) FloorTemp.First().P1 = mpos;
                            FloorTemp.Last().P1 = mpos;
                        }
                        var flag2 = false;
                        var FirstRamp2 = true;
                        foreach (var segment3D in FloorTemp)
                        {
                            if (isRamp)
                            {
                                if (flag2 || FirstRamp2)
                                {
                                    tempToDraw.Add(segment3D.P0);
                                    tempToDraw.Add(segment3D.P1);
                                }
                                flag2 = !flag2;
                                FirstRamp2 = false;
                            }
                            else
                            {
                                tempToDraw.Add(segment3D.P0);
                                tempToDraw.Add(segment3D.P1);
                            }
                        }
                    }
                }
                else
                {
                    if (isMouseIn)
                    {
                        if (closed) FloorTemp.First().P1 = mpos;
                        FloorTemp.Last().P1 = mpos;
                    }
                    var flag = false;
                    var FirstRamp = true;
                    foreach (var segment3D in FloorTemp)
                    {
                        if (isRamp)
                        {
                            if (flag || FirstRamp)
                            {
                                tempToDraw.Add(segment3D.P0);
                                tempToDraw.Add(segment3D.P1);
                            }
                            flag = !flag;
                            FirstRamp = false;
                        }
                        else
                        {
                            tempToDraw.Add(segment3D.P0);
                            tempToDraw.Add(segment3D.P1);
                        }
                    }
                }
            }

            daModel.renderContext.DrawLines(tempToDraw.Select(b => daModel.WorldToScreen(b)).ToArray());

        }

        /// <summary>
        /// Every right click in the view goes to the shared RightClick command with this control as
        /// its target.
        /// </summary>
        protected override void Model1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            CommonCommandsDa.RightClick.Execute(null, this);
        }



        protected override void Model1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Model1_MouseLeftButtonDown_Command_UC_DaModel_TD_BuildingD4();
        }


        /// <summary>
        /// Ignored while the viewport runs its own action such as rotate or pan, or when the cursor
        /// is over the viewport toolbar.
        /// </summary>
        private void Model1_MouseLeftButtonDown_Command_UC_DaModel_TD_BuildingD4()
        {
            if (model1.ActionMode != devDept.Eyeshot.actionType.None)
            {
                return;
            }

            devDept.Eyeshot.ToolBar toolBar = model1.GetToolBar();
            if (toolBar != null && toolBar.Contains(model1.GetCursorPosition()))
            {
                return;
            }

            StoryInfo floor = null;
            // Only a placeholder; it is overwritten from the picked entity before it is read.
            int index = 1000;
            BuildingLevel slab = null;

            List<object> entities = new List<object>();
            // Gathers the entities under every indicated point, so an item hit at more than one
            // point is de-duplicated below.
            foreach (var item in model1.ParentMouseHandle.IndicatedPoints)
            {
                entities.AddRange(model1.ParentMouseHandle.GetIndecatedEntity(item));
            }

            // Takes the first PlacementCalcer whose owner is a SceneObject with a story. The loop
            // stops there even when no level exists at the cached index, in which case floor stays
            // null and no command runs.
            foreach (object obj in entities.Distinct().ToArray())
            {
                if (obj is PlacementCalcer entity)
                {
                    if (entity.GetOwner() is SceneObject projection)
                    {
                        StoryInfo db = projection.GetSourceInfo().GetStory();
                        if (db != null)
                        {
                            index = entity.GetCachedLevel();
                            FrameAnalysis level = WinMain.MBuilding.FindItem(db).GetLevelAt(index);
                            if (level != null)
                            {
                                floor = level.GetSpec();
                            }
                            else
                            {
                                floor = null;
                            }


                            slab = entity.GetCachedHead();


                            break;
                        }

                    }
                }
            }




            if (floor != null)
            {

                // Sends the clicked position with the resolved story, the picked level as the
                // second kind, 0 as the count and the selected stories.
                BuildingCommands.PointTwoD.Execute(new ProfileSpec(model1.MousePosition.X, model1.MousePosition.Y, floor, slab, 0, WinMain.SelectedStories), this);
            }
        }

        internal void OnModelChanged(object sender, EventArgs e)
        {
            // The view counts as drawing in every mode except Select.
            model1.isInDrawingMode = WinMain.IsInDrawingMode != DrawMode.Select;

            Draw_On_If_UC_DaModel_TD_BuildingD5();

        }

        private void Draw_On_If_UC_DaModel_TD_BuildingD5()
        {

            // In any mode other than Draw, the whole scene is redrawn and the selection reapplied.
            // In Draw mode only the added elements and the building are redrawn, followed by a
            // Regen.
            if (WinMain.IsInDrawingMode != DrawMode.Draw)
            {

                Draw();
                SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                return;
            }
            if (DataContext != null)
            {
                DrawAddedElements();
                model1.Regen();
            }
        }
        /// <summary>
        /// Draws only WinMain.MBuildingAddedElements, filtered by what DataContext is: the whole
        /// building, one story, or one grid section. Elevation is always 0. Then DrawBuilding runs
        /// with its last argument true.
        /// </summary>
        private void DrawAddedElements()
        {

            ViewDisplayState colorMethod = new ViewDisplayState();
            if (this.DataContext is BuildingModel)
            {

                model1.SelectedStoriesElevation = 0;


                AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, model1, 0, null, null, false, null, false, false, true);

            }
            else if (this.DataContext is StoryInfo rampTag)
            {
                var selectedStoriesElevation = 0;


                model1.SelectedStoriesElevation = selectedStoriesElevation;


                AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, model1, selectedStoriesElevation, rampTag, null, false, null, false, false, true);

            }
            else if (this.DataContext is ContourPath grid)
            {
                model1.SelectedStoriesElevation = 0;

                AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, model1, 0, null, null, false, grid, false, false, true);

            }
            model1.DrawBuilding(colorMethod, WinMain.MBuilding, 1, true);
        }
        internal void OnCommandsChanged(object sender, ItemsChangedArgs e)
        {
            // Does nothing before the first load has finished.
            if (!isInited) return;

            Draw_On_If_UC_DaModel_TD_BuildingD6();

        }


        /// <summary>
        /// Resets all preview state, then rebuilds it from the command's current properties. The
        /// first ISelectable property triggers a full redraw and returns early, which leaves
        /// model1.isInDrawingMode false. When no ISelectable is met, the drawing flag and the
        /// selection are restored after the loop.
        /// </summary>
        private void Draw_On_If_UC_DaModel_TD_BuildingD6()
        {
            this.model1.isInDrawingMode = false;
            this.lineTemp = null;
            this.FloorTemp = null;
            model1.tempPoint = null;

            foreach (Dialogs.IPropertyItem item in WinMain.Building.CM.GetProperties())
            {
                if (item is Dialogs.ISelectable)
                {

                    Draw();
                    SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                    return;
                }
                else if (item is Dialogs.IProfileSource myCommandLineP)
                {
                    // In a grid view, the profile's X is replaced by the value MeasureLength
                    // returns on the grid's first path, and Y is set to 0.
                    var dp = myCommandLineP.GetProfile();
                    if (model1.tempGrid != null && this.gridMLineTemp != null)
                    {
                        dp = new ProfileSpec(gridMLineTemp.MeasureLength(gridMLineTemp.GetPaths().Keys.First(), dp.GetWidth(), dp.GetHeight()), 0, dp.GetFirstKind(), dp.GetSecondKind(), dp.GetCount(), dp.GetItems());
                    }
                    // A profile without a second kind defaults to the building's default root and
                    // the currently selected stories.
                    if (dp.GetSecondKind() == null)
                    {
                        dp = new ProfileSpec(dp.GetWidth(), dp.GetHeight(), dp.GetFirstKind(), WinMain.Building.GetDefaultRoot(), dp.GetCount(), WinMain.SelectedStories);
                    }
                    // The Z of the preview comes from the solved elevation of the profile's first
                    // kind. When it is null, no line preview is created.
                    var elevation = WinMain.MBuilding.FindEntity(dp.GetFirstKind()).EvaluateSolvedValue(dp.GetSecondKind(), dp.GetCount(), dp.GetWidth(), dp.GetHeight());
                    if (elevation != null)
                    {
                        if (DataContext is StoryInfo)
                        {
                            elevation = elevation.Value;
                        }
                        if (lineTemp != null) lineTemp = null;

                        // The segment starts with zero length. ActionRegenTempPreview moves P1 to
                        // the mouse, and tempPoint marks the start point.
                        lineTemp = new Segment3D(new Point3D(dp.GetWidth(), dp.GetHeight(), elevation.Value), new Point3D(dp.GetWidth(), dp.GetHeight(), elevation.Value));
                        model1.tempPoint = new Point3D(dp.GetWidth(), dp.GetHeight(), elevation.Value);
                        isAdded_LineTemp = false;
                    }

                }
                else if (item is Dialogs.IImagesItem myCommandFloorP)
                {

                    // Rebuilds the polyline preview from scratch for each IImagesItem property
                    // met.
                    this.closed = myCommandFloorP.ShowImages();
                    this.isRamp = myCommandFloorP.IsLarge();
                    if (this.FloorTemp != null) FloorTemp = null;
                    FloorTemp = new List<Segment3D>();

                    var dps = myCommandFloorP.GetImages();
                    // In a grid view, every point is mapped onto the grid's first path the same
                    // way as for a line command.
                    if (model1.tempGrid != null && this.gridMLineTemp != null)
                    {
                        List<ProfileSpec> list = new List<ProfileSpec>();
                        foreach (var item3 in dps)
                        {
                            var newDp = gridMLineTemp.MeasureLength(gridMLineTemp.GetPaths().Keys.First(), item3.GetWidth(), item3.GetHeight());
                            list.Add(new ProfileSpec(newDp, 0, item3.GetFirstKind(), item3.GetSecondKind(), item3.GetCount(), item3.GetItems()));
                        }
                        dps = list.ToArray();
                    }

                    // The segments are a stub at the first point, one segment per consecutive pair
                    // of points and, for two or more points, a stub at the last point. Example:
                    // three points A, B, C give AA, AB, BC and CC.
                    Add_FloorTemp(dps.First(), dps.First());
                    for (int i = 1; i < dps.Length; i++)
                    {
                        Add_FloorTemp(dps[i - 1], dps[i]);
                    }
                    // The count comes from GetImages again, not from the mapped array. With a
                    // single point only the first stub exists, so the first and last segments are
                    // the same one.
                    if (myCommandFloorP.GetImages().Length > 1)
                        Add_FloorTemp(dps.Last(), dps.Last());



                    // tempPoint is placed at the last entered point, at its solved elevation.
                    var lastDp = dps.Last();
                    if (lastDp.GetSecondKind() == null)
                    {
                        lastDp = new ProfileSpec(lastDp.GetWidth(), lastDp.GetHeight(), lastDp.GetFirstKind(), WinMain.Building.GetDefaultRoot(), lastDp.GetCount(), WinMain.SelectedStories);
                    }
                    var elevation = WinMain.MBuilding.FindEntity(lastDp.GetFirstKind()).EvaluateSolvedValue(lastDp.GetSecondKind(), lastDp.GetCount(), lastDp.GetWidth(), lastDp.GetHeight());
                    if (elevation != null)
                    {
                        if (DataContext is StoryInfo)
                        {
                            elevation = elevation.Value;
                        }
                        model1.tempPoint = new Point3D(lastDp.GetWidth(), lastDp.GetHeight(), elevation.Value);

                        isAdded_FloorTemp = false;
                    }
                }
            }
            this.model1.isInDrawingMode = WinMain.IsInDrawingMode != DrawMode.Select;
            this.SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
        }
        /// <summary>
        /// Appends one preview segment from dp1 to dp2, each at its solved elevation. Nothing is
        /// added when either elevation is null, so the segment indices used for ramp drawing then
        /// shift.
        /// </summary>
        private void Add_FloorTemp(ProfileSpec dp1, ProfileSpec dp2)
        {

            if (dp1.GetSecondKind() == null)
            {
                dp1 = new ProfileSpec(dp1.GetWidth(), dp1.GetHeight(), dp1.GetFirstKind(), WinMain.Building.GetDefaultRoot(), dp1.GetCount(), WinMain.SelectedStories);
            }
            if (dp2.GetSecondKind() == null)
            {
                dp2 = new ProfileSpec(dp2.GetWidth(), dp2.GetHeight(), dp2.GetFirstKind(), WinMain.Building.GetDefaultRoot(), dp2.GetCount(), WinMain.SelectedStories);
            }

            var elevation1 = WinMain.MBuilding.FindEntity(dp1.GetFirstKind()).EvaluateSolvedValue(dp1.GetSecondKind(), dp1.GetCount(), dp1.GetWidth(), dp1.GetHeight());
            var elevation2 = WinMain.MBuilding.FindEntity(dp2.GetFirstKind()).EvaluateSolvedValue(dp2.GetSecondKind(), dp2.GetCount(), dp2.GetWidth(), dp2.GetHeight());
            if (elevation1 != null && elevation2 != null)
            {
                if (DataContext is StoryInfo)
                {
                    elevation1 = elevation1.Value;
                    elevation2 = elevation2.Value;
                }
                // Two identical points would give a zero-length segment, so the end is lifted 20
                // units to draw a visible vertical stub. Example: dp1 = dp2 = (500,200) at
                // elevation 300 gives a segment from (500,200,300) to (500,200,320).
                if (dp1.GetWidth() == dp2.GetWidth() && dp1.GetHeight() == dp2.GetHeight() && elevation1.Value == elevation2.Value)
                {
                    elevation2 = elevation1.Value + 20;
                }
                var newSegment = new Segment3D(new Point3D(dp1.GetWidth(), dp1.GetHeight(), elevation1.Value), new Point3D(dp2.GetWidth(), dp2.GetHeight(), elevation2.Value));

                FloorTemp.Add(newSegment);
            }
        }

        /// <summary>
        /// Runs its setup only on the first load while the control is visible: full draw,
        /// selection, optional elevation camera, then isInited. Later loads do nothing. An
        /// exception leaves isInited false, so a later load tries again.
        /// </summary>
        protected override void Model1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!isInited && this.IsVisible)
                {
                    Draw();
                    SelectedObjectsAndInvalidate = WinMain.SelectedObjects;
                    if (isElevation)
                    {

                        // Elevation views hide the view cube, the coordinate icon, the home and
                        // rotate toolbar buttons and the grid.
                        model1.Viewports[0].ViewCubeIcon.Visible = false;
                        model1.Viewports[0].CoordinateSystemIcon = null;

                        if (model1.Viewports[0].ToolBars.First().Buttons.Contains(da_HomeToolBarButton))
                        {
                            model1.Viewports[0].ToolBars.First().Buttons.Remove(da_HomeToolBarButton);
                        }

                        if (model1.Viewports[0].ToolBars.First().Buttons.Contains(da_RotateToolBarButton))
                        {
                            model1.Viewports[0].ToolBars.First().Buttons.Remove(da_RotateToolBarButton);
                        }
                        var screenX = Vector3D.AxisX;
                        // Z cross X is the Y axis, so the camera is oriented with the second point
                        // at (0,1,0).
                        var screenY = Vector3D.Cross(Vector3D.AxisZ, screenX);

                        model1.Viewports[0].Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;
                        // In the elevation view the right button rotates turntable-style
                        // around the origin, the middle button pans and Ctrl+middle zooms. The
                        // camera is then set to the XZ plane.
                        model1.Viewports[0].Rotate = new RotateSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Right, modifierKeys.None), 1, false, 1, rotationType.Turntable, rotationCenterType.Point, new Point3D(0, 0, 0));
                        model1.Viewports[0].Pan = new PanSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Middle, modifierKeys.None), 1, true);
                        model1.Viewports[0].Zoom = new ZoomSettings(new devDept.Eyeshot.MouseButton(mouseButtonsZPR.Middle, modifierKeys.Control), 1, true, zoomStyleType.Projected);
                        model1.Viewports[0].Grid.Visible = false;
                        model1.SetView(Plane.XZ);
                        model1.Viewports[0].OrientCamera(new Point3D(0, 0, 0), new Point3D(screenY.X, screenY.Y, screenY.Z));
                        model1.AdjustNearAndFarPlanes();

                    }
                    isInited = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Redraws everything. On the first call it also queues a ZoomFit and Regen at Render
        /// priority, so they run after the new geometry is in place.
        /// </summary>
        internal override void Draw()
        {
            Draw_D8_7_UC_DaModel_TD_Building();
            if (isFirst)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        isFirst = false;
                        model1.ZoomFit();
                        model1.Regen();
                    }
                    catch (Exception ex)
                    {

                    }

                }), System.Windows.Threading.DispatcherPriority.Render, null);
            }
        }







        /// <summary>
        /// Rebuilds the scene from DataContext. The building model, a grid section or a story each
        /// draw MBuilding first and then MBuildingAddedElements. Any exception while drawing is
        /// caught, and DrawBuilding and Invalidate still run after it. In sub-dialogs the method
        /// returns before drawing anything.
        /// </summary>
        private void Draw_D8_7_UC_DaModel_TD_Building()
        {
            var _this = this;
            // tempGrid is cleared on every draw and set again only in the grid branch. This turns
            // off grid mapping in OnCommandsChanged for other contexts.
            _this.model1.tempGrid = null;
            if (WinMain.IsInSubDialogs) return;
            ViewDisplayState colorMethod = new ViewDisplayState();
            // The snap index is replaced with a new SnapIndex on each draw.
            _this.model1.SnapIndex = new SnapIndex(false);
            try
            {


                if (_this.DataContext != null)
                {
                    _this.currOfDrawedAll = WinMain.Building.GetAttributeClipboard().GetCopySourceId();
                    if (_this.DataContext is BuildingModel)
                    {
                        WinMain.MBuilding.GetScale();
                        WinMain.MBuilding.GetItems().First();
                        _this.model1.SelectedStoriesElevation = 0;


                        AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuilding, _this.model1, 0, null, null, false, null, false, true, true);

                        AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, _this.model1, 0, null, null, false, null, false, false, true);

                    }
                    else if (_this.DataContext is ContourPath _da_ucGridrt)
                    {
                        var _WinMain = WinMain.winMainThis;
                        var building = WinMain.MBuilding;
                        var d = building.GetItems().First();
                        // Both the grid's closed path and the grid mapping use the spec of the
                        // building's first item.
                        _this.model1.tempGrid = _da_ucGridrt.GetClosedPaths()[d.Spec];
                        this.gridMLineTemp = _da_ucGridrt;


                        // Collects other grids that differ from this one in outline or fill. The X
                        // location of each point where this grid's path crosses their segments is
                        // stored, and a LabelLayout operation is added from these points.
                        List<ContourPath> listAok = new List<ContourPath>(_WinMain.allGrides.Where(g => g != _da_ucGridrt && (g.GetOutline() != _da_ucGridrt.GetOutline() || g.IsFilled() != _da_ucGridrt.IsFilled())));
                        List<(double location, ContourPath grid)> listi = new List<(double location, ContourPath grid)>();
                        var myGridDatad = _da_ucGridrt.GetPaths()[d.GetSpec()];
                        foreach (var otherGrid in listAok)
                        {
                            if (otherGrid.GetSegmentsByEntity().TryGetValue(d.GetSpec(), out var otherGridsDataDict) && otherGridsDataDict != null)
                                foreach (var item in otherGridsDataDict)
                                {
                                    foreach (var point in myGridDatad.IntersectWith(new Line(item)))
                                    {
                                        listi.Add((AnalysisDrawing.TransformPoint3D(d, _da_ucGridrt, point).X, otherGrid));
                                    }
                                }

                        }
                        _this.model1.AddOperation(1, new LabelLayout(null, model1, _da_ucGridrt, listi, building.GetItems().First().GetResidual(), building.GetItems().Last().GetElevation(), _da_ucGridrt));

                        _this.model1.SelectedStoriesElevation = 0;

                        AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuilding, _this.model1, 0, null, null, false, _da_ucGridrt, false, true, true);

                        AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, _this.model1, 0, null, null, false, _da_ucGridrt, false, false, true);

                    }
                    else if (_this.DataContext is StoryInfo _DsgnFloor)
                    {
                        WinMain.winMainThis.layoutDocumentStoryD3.Title = "Story: " + _DsgnFloor.NameZ;
                        // Draws only when some building item has this story as its Spec. Otherwise
                        // the view stays empty apart from DrawBuilding.
                        var item = WinMain.MBuilding.GetItems().Where(d2 => d2.Spec == _DsgnFloor).FirstOrDefault();
                        if (item != null)
                        {
                            var selectedStoriesElevation = 0;


                            _this.model1.SelectedStoriesElevation = selectedStoriesElevation;


                            AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuilding, _this.model1, selectedStoriesElevation, _DsgnFloor, null, false, null, false, true, true);

                            AnalysisDrawing.DrawMemberResults(colorMethod, WinMain.MBuildingAddedElements, _this.model1, selectedStoriesElevation, _DsgnFloor, null, false, null, false, false, true);

                        }
                    }
                }
            }
            catch
            {

            }
            // Draws the building with its last argument false, then invalidates the view so the
            // new entities are rendered.
            _this.model1.DrawBuilding(colorMethod, WinMain.MBuilding, 1, false);
            _this.model1.Invalidate();
        }

    }
}
