/*
 * Runs a two-pick placement tool. AddNewLevelSlop with a StoryInfo parameter starts the tool. Two
 * PointTwoD picks, each carrying a ProfileSpec, are then collected in pickedProfiles, and the
 * second pick builds an ISectionFrame from both picks plus a BuildingLevel bound to that frame.
 * Restore points taken through nrt() let Cancel revert to the state at tool start, while a failed
 * build, or Ok or right-click with one pick pending, reverts only to just after the last built
 * element. uiItems caches the property panel and is set to null whenever the picks change, so
 * GetItems rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using Dialogs;
using PrilaFens;

internal sealed class ScenarioCommandHandler : ToolBase
{
/// <summary>
/// Holds zero or one pending pick between commands. It stays null until ResetState runs, so the
/// start command must come before any pick is handled.
/// </summary>
private List<ProfileSpec> pickedProfiles;

/// <summary>
/// Lazily built by GetItems; null means it must be rebuilt on the next call.
/// </summary>
private List<IPropertyItem> uiItems;

internal DefaultPageSetup State;

private DoubleValueItem valueItem = new DoubleValueItem(0d, AnnotationToolCommand.DegreeUnit);

internal ScenarioCommandHandler(ToolContext context) : base(context, context.nrt())
{
State = new DefaultPageSetup();
}

public override string ToString()
{
return StringDecoder.GetString(994766118);
}

/// <summary>
/// Called when the tool starts, so each run begins with no picks, no cached panel and a fresh
/// State.
/// </summary>
internal override void ResetState()
{
uiItems = null;
pickedProfiles = new List<ProfileSpec>();
State = new DefaultPageSetup();
Refresh();
}

internal override IEnumerable<IPropertyItem> GetItems()
{
// Draw-mode, Ok and Cancel items are always present; the CommandItem listing the picked profiles
// appears only while a first pick is pending.
if (uiItems == null)
{
uiItems = new List<IPropertyItem>();
uiItems.Add(new PropertyItem2(DrawMode.Draw));
uiItems.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994765522)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250)));
uiItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994765447)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867)));
if (pickedProfiles.Count > 0)
{
uiItems.Add(new CommandItem(StringDecoder.GetString(994778243), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994765496)), StringDecoder.GetString(994766285), StringDecoder.GetString(994766285), StringDecoder.GetString(994766298), null), true, false, pickedProfiles.ToArray(), false));
}
}
return uiItems;
}

internal override IEnumerable<ICommand> GetCommands()
{
return new ICommand[5]
{
ComLevelSlop.AddNewLevelSlop,
BuildingCommands.PointTwoD,
CommonCommandsDa.Ok,
CommonCommandsDa.Cancel,
CommonCommandsDa.RightClick
};
}

/// <summary>
/// Only the start command with a StoryInfo parameter is accepted here; every other command reports
/// false.
/// </summary>
internal override bool CanExecuteCommand(CommandState command)
{
if (command.GetCommand() == ComLevelSlop.AddNewLevelSlop && command.GetCommandParameter() is StoryInfo)
{
return true;
}
return false;
}

internal override void UpdateCommandState(CommandState command)
{
// Keeps the pick, Ok, Cancel and right-click commands enabled and open so the running tool keeps
// receiving them.
if (command.GetCommand() == BuildingCommands.PointTwoD || command.GetCommand() == CommonCommandsDa.Ok || command.GetCommand() == CommonCommandsDa.Cancel || command.GetCommand() == CommonCommandsDa.RightClick)
{
command.SetEnabled(true);
command.SetKeepOpen(true);
}
}

internal override CommandResult ExecuteCommand(CommandState command)
{
if (command.GetCommand() == ComLevelSlop.AddNewLevelSlop && command.GetCommandParameter() is StoryInfo)
{
ResetState();
// StartRestorePoint is the snapshot from tool start and is used for a full revert; StepRestorePoint tracks the state after
// the last created element.
StartRestorePoint = nrt().TakeRestorePoint();
StepRestorePoint = StartRestorePoint;
command.SetEnabled(true);
return CommandResult.Continue;
}
// With no pending pick, a pick becomes the first point; Ok, Cancel and right-click end the tool.
if (pickedProfiles.Count < 1)
{
if (command.GetCommand() == BuildingCommands.PointTwoD)
{
object info = command.GetCommandParameter();
ProfileSpec firstPoint;
if (info is ProfileSpec)
{
firstPoint = (ProfileSpec)info;
if (firstPoint.GetFirstKind() != null)
{
// A pick without a second kind is rebuilt with WinMain.CurrentLevel as its second kind, so
// pickedProfiles[0].GetSecondKind() later yields a level.
if (firstPoint.GetSecondKind() == null)
{
pickedProfiles.Add(new ProfileSpec(firstPoint.GetWidth(), firstPoint.GetHeight(), firstPoint.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, firstPoint.GetCount(), firstPoint.GetItems()));
}
else
{
pickedProfiles.Add(firstPoint);
}
command.SetEnabled(true);
uiItems = null;
return CommandResult.Continue;
}
}
}
if (command.GetCommand() == CommonCommandsDa.Ok)
{
command.SetEnabled(true);
return CommandResult.Done;
}
// Cancel here restores the start snapshot, undoing every element built during this run; Ok and
// right-click keep them.
if (command.GetCommand() == CommonCommandsDa.Cancel)
{
nrt().RestoreSnapshot(StartRestorePoint);
command.SetEnabled(true);
return CommandResult.Done;
}
if (command.GetCommand() == CommonCommandsDa.RightClick)
{
command.SetEnabled(true);
return CommandResult.Done;
}
}
else
{
if (command.GetCommand() == BuildingCommands.PointTwoD)
{
object info2 = command.GetCommandParameter();
int count;
if (info2 is ProfileSpec)
{
ProfileSpec secondPoint = (ProfileSpec)info2;
if (secondPoint.GetFirstKind() != null)
{
// Re-expresses the second pick's count against the first pick: second count minus first count plus
// the distance between their first kinds, e.g. 5 - 2 + 1 = 4.
count = secondPoint.GetCount() - pickedProfiles[0].GetCount() + pickedProfiles[0].GetFirstKind().GetDistanceTo(secondPoint.GetFirstKind());
// Both stored profiles end up referring to this ancestor of the first pick's first kind, taken at
// the first pick's count.
StoryInfo story = pickedProfiles[0].GetFirstKind().GetAncestor(pickedProfiles[0].GetCount());
if (secondPoint.GetSecondKind() == null)
{
pickedProfiles.Add(new ProfileSpec(secondPoint.GetWidth(), secondPoint.GetHeight(), story, PrilaFens.WinMain.CurrentLevel, count, secondPoint.GetItems()));
}
else
{
pickedProfiles.Add(new ProfileSpec(secondPoint.GetWidth(), secondPoint.GetHeight(), story, secondPoint.GetSecondKind(), count, secondPoint.GetItems()));
}
try
{
double x1 = pickedProfiles[0].GetWidth();
double y1 = pickedProfiles[0].GetHeight();
BuildingLevel level1 = pickedProfiles[0].GetSecondKind();
int count1 = pickedProfiles[0].GetCount();
double x2 = pickedProfiles[1].GetWidth();
double y2 = pickedProfiles[1].GetHeight();
BuildingLevel level2 = pickedProfiles[1].GetSecondKind();
int count2 = pickedProfiles[1].GetCount();
// Frame and level names come from GetUniqueName over the existing processors and levels; the level
// name is a decoded prefix followed by the frame's name.
ISectionFrame frame = new ISectionFrame(fob().Processors, fob(), AnnotationToolCommand.GetUniqueName(fob().Processors, StringDecoder.GetString(994766310), 1, false, true, string.Empty), x1, y1, level1, count1, x2, y2, level2, count2, Array.Empty<ICalcerHost>());
// The level is constructed only for the effect of its constructor; the reference itself is
// discarded.
_ = new BuildingLevel(fob().Levels, fob(), AnnotationToolCommand.GetUniqueName(fob().Levels, StringDecoder.GetString(994780025) + frame.ReadName(), 1, false, true, string.Empty), CalcCellKind.Default, 0.0, -0.5, null, frame);
// Advancing StepRestorePoint means a later failure rolls back only to just after this element.
StepRestorePoint = nrt().TakeRestorePoint();
uiItems = null;
// Emptying the picks means a later pick is treated as a first point again.
pickedProfiles = new List<ProfileSpec>();
}
catch
{
// A failure while building reverts to the last step point, so elements built earlier in this run
// are kept.
nrt().RestoreSnapshot(StepRestorePoint);
command.SetEnabled(true);
return CommandResult.Done;
}
command.SetEnabled(true);
uiItems = null;
return CommandResult.Done;
}
}
}
if (command.GetCommand() == CommonCommandsDa.RightClick || command.GetCommand() == CommonCommandsDa.Ok || command.GetCommand() == CommonCommandsDa.Cancel)
{
// With a first point pending, Cancel restores the snapshot taken at tool start; Ok and right-click
// restore the state after the last created element.
nrt().RestoreSnapshot(command.GetCommand() == CommonCommandsDa.Cancel ? StartRestorePoint : StepRestorePoint);
command.SetEnabled(true);
return CommandResult.Done;
}
}
// Any command not handled above also returns Done.
return CommandResult.Done;
}
}
