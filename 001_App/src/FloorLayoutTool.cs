using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;

using System.Data;
using System.Runtime.Remoting.Lifetime;

using System.Windows.Documents;



using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;

using Dialogs;

//Add_Floor_To_Multi_Levels
internal sealed class FloorLayoutTool : ToolBase
{
    private List<ProfileSpec> _PointTwoDs;
    private bool isFloor = false;
    private bool isFirstClickInitial = false;
    private List<IPanelItem> allItems = null;
    private Snapshot _Nodes3DOriginal;
    private Snapshot _Nodes3DChanged;

    internal FloorConfig FloorSettings;
    DoubleValueItem FloorDoubleForUI = new DoubleValueItem(0, AnnotationToolCommand.FloorUnit);

    internal FloorLayoutTool(ToolContext Commanded) : base(Commanded, Commanded.GetScenarioManager())
    {
        FloorSettings = new FloorConfig(null, null);
    }
    public override string ToString() { return StringDecoder.GetString(994763785); }

    internal override void ResetState()
    {
        allItems = null;
        _PointTwoDs = new List<ProfileSpec>();
        // The default floor type is looked up by name and replaced by the first floor when
        // missing, or always in elevator mode.
        RequestHandlerBase projectObject = (ManagerScenario() as StopLayout).GetDrawing().CreateFirstCaseTable().Where(b => { return b.GetDisplayName() == BuildingDB.Commands.Scenarios.ComEleFloor.FloorNameText; }).FirstOrDefault();
        if (projectObject == null || this.isFloor)
        {
            projectObject = (ManagerScenario() as StopLayout).GetDrawing().RequestHandlers.FirstOrDefault();
        }
        ArgSet projectObject2 = (ManagerScenario() as StopLayout).GetDrawing().SecondarySource.Where(b => { return b.GetName() == BuildingDB.Commands.Scenarios.ComEleFloor.FloorTitleText; }).FirstOrDefault();
        if (projectObject2 == null)
        {
            projectObject2 = (ManagerScenario() as StopLayout).GetDrawing().SecondarySource.FirstOrDefault();
        }
        // DeflectionRules.First() throws when the list is empty and the default level name is
        // missing; its result is discarded.
        if ((ManagerScenario() as StopLayout).GetDrawing().DeflectionRules.Where(b => { return b.GetName() == BuildingDB.Commands.Scenarios.ComEleFloor.FloorLevelText; }).FirstOrDefault() == null)
        {
            _ = (ManagerScenario() as StopLayout).GetDrawing().DeflectionRules.First();
        }
        FloorSettings = new FloorConfig(projectObject, projectObject2);
        Refresh();
    }

    /// <summary>
    /// Panel items are built once and cached; setting the cache to null forces a rebuild.
    /// </summary>
    internal override IEnumerable<IPanelItem> GetItems()
    {
            if (allItems == null)
            {
                allItems = new List<IPanelItem>();
                allItems.Add(new PropertyItem2(DrawMode.Draw));
                allItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763800)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994763981), null), FloorSettings, StringDecoder.GetString(994795934), typeof(NamedItem3), false, true, (ManagerScenario() as StopLayout).GetDrawing().CalcerOptions.Concat<RequestHandlerBase>((ManagerScenario() as StopLayout).GetDrawing().RequestHandlers).OrderBy(b => b.GetDisplayName()), false, StringDecoder.GetString(994812518), false));
                // The section selector is shown only in floor mode.
                if (!this.isFloor)
                {
                    allItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994763993), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764013)), StringDecoder.GetString(994763993), StringDecoder.GetString(994763993), StringDecoder.GetString(994763981), null), FloorSettings, StringDecoder.GetString(994776921), typeof(ArgSet), false, true, (ManagerScenario() as StopLayout).GetDrawing().SecondarySource, false, StringDecoder.GetString(994812518), false));
                }
                allItems.Add(new PropertyItem((object)StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763910)), StringDecoder.GetString(994811276), StringDecoder.GetString(994811276), StringDecoder.GetString(994763981), null), (object)FloorDoubleForUI, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
                allItems.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.Normal, StringDecoder.GetString(994777250)));
                allItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Normal, StringDecoder.GetString(994777867)));

                // The picks list is shown only when at least one pick exists, so the cache must be
                // cleared after each pick.
                if (this._PointTwoDs.Count > 0)
                {
                    allItems.Add(new CommandItem(StringDecoder.GetString(994778243), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763963)), StringDecoder.GetString(994778243), StringDecoder.GetString(994778243), StringDecoder.GetString(994764652), null), true, false, this._PointTwoDs.ToArray(), false));
                }
            }
            return allItems;
        }

    internal override IEnumerable<ICommand> GetCommands() { return new ICommand[] { BuildingDB.Commands.Scenarios.ComEleFloor.AddNewFloor, BuildingDB.Commands.Scenarios.ComEleFloor.AddNewElevator, BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD, DaDB.UI.Commands.CommonCommandsDa.Ok, DaDB.UI.Commands.CommonCommandsDa.Cancel, DaDB.UI.Commands.CommonCommandsDa.RightClick }; }

    /// <summary>
    /// Only the two start commands can start this tool, and only when their parameter is a
    /// StoryInfo.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComEleFloor.AddNewFloor || IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComEleFloor.AddNewElevator)
        {
            if (IDProperty.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD || IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel || IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            IDProperty.SetEnabled(true);
            IDProperty.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComEleFloor.AddNewFloor || IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComEleFloor.AddNewElevator)
        {
            if (IDProperty.GetCommandParameter() is StoryInfo)
            {
                if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComEleFloor.AddNewFloor)
                {
                    // The elevator command sets the flag to true, so the flag means elevator
                    // opening rather than floor.
                    this.isFloor = false;
                }
                else
                {
                    this.isFloor = true;
                }
                // ResetState reads the flag when picking default settings, so the flag must be set
                // first.
                ResetState();
                // Both snapshots start equal so that a failure before any build restores the
                // starting state.
                _Nodes3DOriginal = GetScenarioManager().CreateSnapshot();
                _Nodes3DChanged = _Nodes3DOriginal;
                IDProperty.SetEnabled(true);
                return CommandResult.Start;
            }
        }
        // Before the first pick only a pick, Ok, Cancel or right click are handled; Ok and right
        // click end the tool and keep the model as it is.
        if (this._PointTwoDs.Count < 1)
        {
            if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                object readFileSupported = IDProperty.GetCommandParameter();
                if (readFileSupported is ProfileSpec b)
                {
                    if (b.GetFirstKind() != null)
                    {
                        if (b.GetSecondKind() == null)
                        {
                            // A pick with no second story is given the current level as its second
                            // story.
                            _PointTwoDs.Add(new ProfileSpec(b.GetWidth(), b.GetHeight(), b.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, b.GetCount(), b.GetItems()));
                        }
                        else
                        {
                            _PointTwoDs.Add(b);
                        }
                        IDProperty.SetEnabled(true);
                        // Clearing the cached items rebuilds the panel, so the picks list appears
                        // once it holds an entry.
                        allItems = null;
                        return CommandResult.Start;
                    }
                }
            }
            if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
            {
                IDProperty.SetEnabled(true);
                return CommandResult.Cancel;
            }
            if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
            {
                // Cancel always goes back to the snapshot taken when the tool started, dropping
                // every floor made in this session.
                GetScenarioManager().RestoreSnapshot(_Nodes3DOriginal);
                IDProperty.SetEnabled(true);
                return CommandResult.Cancel;
            }
            if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
            {
                IDProperty.SetEnabled(true);
                return CommandResult.Cancel;
            }
        }
        else
        {
            if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                object readFileSupported = IDProperty.GetCommandParameter();
                if (readFileSupported is ProfileSpec e)
                {
                    if (e.GetFirstKind() != null && FloorSettings.FloorObject != null)
                    {
                        int f = e.GetCount();
                        // The new count g is offset from the first pick's count by the level
                        // difference between the two picked stories; e.g. first count 2, this
                        // count 3, one level apart gives 3 - 2 + 1 = 2.
                        int g = (f - _PointTwoDs[0].GetCount()) + _PointTwoDs[0].GetFirstKind().GetDistanceTo(e.GetFirstKind());
                        // Every later pick is anchored to the story found from the first pick, so
                        // all entries share one base story.
                        StoryInfo x = _PointTwoDs[0].GetFirstKind().GetAncestor(_PointTwoDs[0].GetCount());
                        if (e.GetSecondKind() == null)
                        {
                            _PointTwoDs.Add(new ProfileSpec(e.GetWidth(), e.GetHeight(), x, PrilaFens.WinMain.CurrentLevel, g, e.GetItems()));
                        }
                        else
                        {
                            _PointTwoDs.Add(new ProfileSpec(e.GetWidth(), e.GetHeight(), x, e.GetSecondKind(), g, e.GetItems()));
                        }
                        IDProperty.SetEnabled(true);
                        allItems = null;
                        return CommandResult.Start;
                    }
                }
            }
            if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick || IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
            {
                // Floors are only built once at least three picks exist; with fewer, Ok and right
                // click fall through to the final Cancel result without building anything.
                if (this._PointTwoDs.Count > 2)
                {
                    try
                    {
                        // When any count is positive, every entry is shifted down by the largest
                        // count, so the largest becomes zero and the rest go zero or negative;
                        // e.g. counts 1, 3, 2 become -2, 0, -1.
                        int num = _PointTwoDs.Max(id => id.GetCount());
                        if (num > 0)
                        {
                            List<ProfileSpec> pointTwoD = new List<ProfileSpec>();
                            foreach (ProfileSpec pp in _PointTwoDs)
                            {
                                // Each shifted entry takes the item list of the last pick, not its
                                // own.
                                pointTwoD.Add(new ProfileSpec(pp.GetWidth(), pp.GetHeight(), pp.GetFirstKind().GetAncestor(pp.GetCount() + num), pp.GetSecondKind(), pp.GetCount() - num, this._PointTwoDs.Last().GetItems()));
                            }
                            _PointTwoDs = pointTwoD;
                        }
                        ProfileSpec pointTwoD1 = _PointTwoDs.OrderBy(id => id.GetCount()).First();
                        {
                            StoryInfo je = pointTwoD1.GetFirstKind();
                            // If the story of the lowest-count entry is among the last pick's
                            // items, a floor is made on each distinct element of those items;
                            // otherwise only on that story's own element, and nothing when it is
                            // null.
                            if (_PointTwoDs.Last().GetItems().Contains(je))
                            {
                                foreach (BuildingElement item4 in _PointTwoDs.Last().GetItems().Select(id => id.GetOwnerNode()).Distinct())
                                {
                                    item4.CreateFloor(FloorSettings.Section, FloorSettings.FloorCover, isFloor, FloorDoubleForUI.ValueDouble, true, string.Empty, _PointTwoDs.Select(id => new WeightedEntry(id.GetWidth(), id.GetHeight(), id.GetSecondKind(), id.GetCount())).ToArray());
                                }
                            }
                            else
                            {
                                if (je != null)
                                {
                                    je.GetOwnerNode().CreateFloor(FloorSettings.Section, FloorSettings.FloorCover, isFloor, FloorDoubleForUI.ValueDouble, true, string.Empty, _PointTwoDs.Select(id => new WeightedEntry(id.GetWidth(), id.GetHeight(), id.GetSecondKind(), id.GetCount())).ToArray());
                                }
                            }
                        }

                        // This snapshot becomes the restore point for a later failure, so a failed
                        // build rolls back only to the last successful one, not to the start of
                        // the tool.
                        _Nodes3DChanged = GetScenarioManager().CreateSnapshot();
                        allItems = null;
                        // Clearing the picks lets a right click start a new outline while the tool
                        // stays open.
                        _PointTwoDs = new List<ProfileSpec>();
                    }
                    catch
                    {
                        // Any exception while building restores the scenario to the last
                        // successful state and ends the tool.
                        GetScenarioManager().RestoreSnapshot(_Nodes3DChanged);
                        IDProperty.SetEnabled(true);
                        return CommandResult.Cancel;
                    }
                    IDProperty.SetEnabled(true);
                    if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
                    {
                        // Right click keeps the tool running for another outline; Ok ends it.
                        return CommandResult.Start;
                    }
                    return CommandResult.Cancel;
                }
            }
            else if (IDProperty.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
            {
                GetScenarioManager().RestoreSnapshot(_Nodes3DOriginal);
                IDProperty.SetEnabled(true);
                return CommandResult.Cancel;
            }
        }
        return CommandResult.Cancel;
    }
}
