/*
 * Runs an interactive tool that adds building levels from picked profiles. The start command, with
 * a StoryInfo parameter, calls ResetState and then takes a view snapshot into StartRestorePoint
 * and StepRestorePoint. Each later PointTwoD pick that carries a usable ProfileSpec builds a
 * LevelDefinition and a BuildingLevel around it, using the offset, width and height values that
 * the panel edits. After each level, StepRestorePoint moves forward. Ok and right click restore
 * StepRestorePoint, and Cancel restores StartRestorePoint. GetItems caches the panel list in
 * _source, and setting _source to null makes it rebuild after a reset or a pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrilaFens;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

/// <summary>
/// Tool state for one run is held in listRoom, _source and the two inherited restore points. The
/// three DoubleValueItem fields are not part of that run state.
/// </summary>
internal sealed class LevelCommands : ToolBase
{

    /// <summary>
    /// Holds the pending picks for the current run. It is created only in ResetState, so it stays
    /// null until the start command runs, and both GetItems and a pick rely on that having happened
    /// first.
    /// </summary>
    private List<ProfileSpec> listRoom;
    /// <summary>
    /// Caches the panel list; null means the next GetItems call builds it again, which is how a
    /// pick or a reset brings the panel up to date.
    /// </summary>
    private List<IDisplayItem> _source;
    internal DefaultCommand Builder;

    /// <summary>
    /// These values are bound to the panel's property items and read at every pick. ResetState
    /// never touches them, so edits carry over from one run to the next, and only height uses the
    /// strict range.
    /// </summary>
    private DoubleValueItem _heightValue = new DoubleValueItem(0d, AnnotationToolCommand.StrictRange);
    private DoubleValueItem _widthValue = new DoubleValueItem(0d, AnnotationToolCommand.DefaultRange);
    /// <summary>
    /// Offset starts at 1000, while height and width start at 0.
    /// </summary>
    private DoubleValueItem _offsetValue = new DoubleValueItem(1000d, AnnotationToolCommand.DefaultRange);

    /// <summary>
    /// Only Builder is set here; listRoom and _source wait for ResetState.
    /// </summary>
    internal LevelCommands(ToolContext owner)
        : base(owner, owner.GetProjectView())
    {
        Builder = new DefaultCommand();
    }
    public override string ToString()
    {
        return StringDecoder.GetString(994765719);
    }
    /// <summary>
    /// Sets _source to null before Refresh, so any GetItems call made from this point on builds a
    /// fresh list that reflects the emptied listRoom.
    /// </summary>
    internal override void ResetState()
    {
        _source = null;
        listRoom = new List<ProfileSpec>();
        Builder = new DefaultCommand();
        Refresh();
    }

    /// <summary>
    /// Builds the list once and returns that same list until _source is set to null. The order is:
    /// the draw mode entry, the offset, height and width fields, the Ok and Cancel buttons, then
    /// the pick list when listRoom has entries. The pick list gets a copy of listRoom taken at
    /// build time, so later additions show only after a rebuild.
    /// </summary>
    internal override IEnumerable<IDisplayItem> GetItems()
    {
        if (_source == null)
        {
            _source = new List<IDisplayItem>();
            // The first entry is keyed by DrawMode.Draw, and PropertyItem2 makes all its captions
            // from that key's text.
            _source.Add(new PropertyItem2(DrawMode.Draw));
            // Each property item uses one decoded id for its name, title and description, and
            // writes edits straight into the bound DoubleValueItem that the next pick reads.
            _source.Add(new PropertyItem(
                StringDecoder.GetString(994811214),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994765755)),
                    StringDecoder.GetString(994811214),
                    StringDecoder.GetString(994811214),
                    StringDecoder.GetString(994765420),
                    default((bool, byte, byte, byte, byte)?)),
                _offsetValue,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true));
            _source.Add(new PropertyItem(
                StringDecoder.GetString(994811276),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994765325)),
                    StringDecoder.GetString(994811276),
                    StringDecoder.GetString(994811276),
                    StringDecoder.GetString(994765420),
                    default((bool, byte, byte, byte, byte)?)),
                _heightValue,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true));
            _source.Add(new PropertyItem(
                StringDecoder.GetString(994765350),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994765369)),
                    StringDecoder.GetString(994765350),
                    StringDecoder.GetString(994765350),
                    StringDecoder.GetString(994765420),
                    default((bool, byte, byte, byte, byte)?)),
                _widthValue,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true));

            // The buttons carry CommonCommandsDa.Ok and CommonCommandsDa.Cancel, the same commands
            // ExecuteCommand handles on its finish path.
            _source.Add(new ActionItem2(
                StringDecoder.GetString(994777250),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994765522)),
                    StringDecoder.GetString(994777250),
                    StringDecoder.GetString(994777966),
                    StringDecoder.GetString(994777977),
                    default((bool, byte, byte, byte, byte)?)),
                false,
                CommonCommandsDa.Ok,
                null,
                ButtonStyle.Standard,
                StringDecoder.GetString(994777250)));

            _source.Add(new ActionItem2(
                StringDecoder.GetString(994777867),
                new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994765447)),
                    StringDecoder.GetString(994777867),
                    StringDecoder.GetString(994777907),
                    StringDecoder.GetString(994777977),
                    default((bool, byte, byte, byte, byte)?)),
                false,
                CommonCommandsDa.Cancel,
                null,
                ButtonStyle.Standard,
                StringDecoder.GetString(994777867)));

            // The pick list appears only when points are pending. Every pick empties listRoom,
            // so this item usually stays hidden.
            if (listRoom.Count > 0)
            {
                _source.Add(new CommandItem(
                    StringDecoder.GetString(994778243),
                    new CalcerDescriptor(
                        new ResourceKey(1, StringDecoder.GetString(994765496)),
                        StringDecoder.GetString(994766189),
                        StringDecoder.GetString(994766189),
                        StringDecoder.GetString(994766195),
                        default((bool, byte, byte, byte, byte)?)),
                    true,
                    false,
                    listRoom.ToArray(),
                    false));
            }
        }
        return _source;
    }
    /// <summary>
    /// Lists the commands the tool takes part in; CanExecuteCommand and UpdateCommandState decide
    /// which of them are enabled.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands() => new ICommand[] {
        ComLevelCylindrical.AddNewLevelCylindrical,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,
        CommonCommandsDa.RightClick };

    /// <summary>
    /// Returns true only for the start command with a StoryInfo parameter. Picks, Ok, Cancel and
    /// right click answer false here and are enabled through UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState e)
    {
        if (e.GetCommand() == ComLevelCylindrical.AddNewLevelCylindrical && e.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Enables picks, Ok, Cancel and right click and marks each to keep the tool open. The start
    /// command and any other command are left as they are.
    /// </summary>
    internal override void UpdateCommandState(CommandState e)
    {
        if (e.GetCommand() == BuildingCommands.PointTwoD
            || e.GetCommand() == CommonCommandsDa.Ok
            || e.GetCommand() == CommonCommandsDa.Cancel
            || e.GetCommand() == CommonCommandsDa.RightClick)
        {
            e.SetEnabled(true);
            e.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Has three paths: the start command resets and takes snapshots, a usable pick makes one
    /// level, and Ok, right click or Cancel roll the view back. A pick whose parameter is not a
    /// ProfileSpec, or has no first kind, falls through to the last return and changes nothing.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState e)
    {
        if (e.GetCommand() == ComLevelCylindrical.AddNewLevelCylindrical && e.GetCommandParameter() is StoryInfo)
        {
            // The snapshot is taken after the reset, so it is what Cancel later rolls back to,
            // and what Ok and right click roll back to while no level is made.
            ResetState();
            StartRestorePoint = GetProjectView().CaptureState();
            // StepRestorePoint begins equal to StartRestorePoint, so finishing before any level is
            // made lands on the same snapshot.
            StepRestorePoint = StartRestorePoint;

            e.SetEnabled(true);
            return CommandResult.Started;
        }

        if (e.GetCommand() == BuildingCommands.PointTwoD)
        {
            // A pick counts only when it is a ProfileSpec with a first kind.
            if (e.GetCommandParameter() is ProfileSpec r && r.GetFirstKind() != null)
            {
                // Without a second kind, the pick is copied with WinMain.CurrentLevel in that
                // slot, keeping width, height, first kind, count and items. For example, a pick of
                // width 3 and height 2 with no level becomes a spec of width 3 and height 2 on the
                // current level.
                if (r.GetSecondKind() == null)
                {
                    listRoom.Add(new ProfileSpec(
                        r.GetWidth(),
                        r.GetHeight(),
                        r.GetFirstKind(),
                        WinMain.CurrentLevel,
                        r.GetCount(),
                        r.GetItems()));
                }
                else
                {
                    // A pick that already names a level is stored unchanged.
                    listRoom.Add(r);
                }

                try
                {
                    // Only the first pending pick feeds the new level, because listRoom is cleared
                    // after each pick and holds just the new entry.
                    double x1 = listRoom[0].GetWidth();
                    double y1 = listRoom[0].GetHeight();
                    BuildingLevel z1 = listRoom[0].GetSecondKind();
                    int isItHide = listRoom[0].GetCount();

                    // The name is a decoded base made unique among the building's processors,
                    // counting from 1. The other inputs are the panel's offset, width and height,
                    // then the pick's width, height, level and count.
                    LevelDefinition cos = new LevelDefinition(
                        GetBuilding().Processors,
                        GetBuilding(),
                        AnnotationToolCommand.GetUniqueName(
                            GetBuilding().Processors,
                            StringDecoder.GetString(994766100),
                            1,
                            false,
                            true,
                            string.Empty),
                            _offsetValue.ValueDouble,
                            _widthValue.ValueDouble,
                            _heightValue.ValueDouble,
                            x1, y1, z1, isItHide,
                            Array.Empty<ICalcerHost>());

                    // Builds a BuildingLevel around the definition, named by a decoded prefix
                    // joined to the definition's name and made unique among the deflection rules.
                    // The object is not kept in a variable here.
                    new BuildingLevel(
                        GetBuilding().DeflectionRules,
                        GetBuilding(),
                        AnnotationToolCommand.GetUniqueName(
                            GetBuilding().DeflectionRules,
                            StringDecoder.GetString(994780025) + cos.GetName(),
                            1,
                            false,
                            true,
                            string.Empty),
                        CalcCellKind.Default,
                        0d,
                        -0.5,
                        default(System.Windows.Media.Color?),
                        cos);

                    // StepRestorePoint moves forward only after both constructions succeed, so a
                    // later failure, Ok or right click rolls back to just after this level.
                    StepRestorePoint = GetProjectView().CaptureState();
                    // Setting _source to null and emptying listRoom makes the next GetItems build
                    // a list without the pick list.
                    _source = null;
                    listRoom = new List<ProfileSpec>();
                }
                catch
                {
                    // Any failure restores the last successful checkpoint, and the failed pick is
                    // dropped, so the next pick is the one read.
                    GetProjectView().RestoreState(StepRestorePoint);
                    listRoom = new List<ProfileSpec>();
                    // A failed pick still returns Handled with the command enabled, so the tool
                    // keeps taking picks.
                    e.SetEnabled(true);
                    return CommandResult.Handled;
                }

                e.SetEnabled(true);
                _source = null;
                return CommandResult.Handled;
            }
        }

        if (e.GetCommand() == CommonCommandsDa.RightClick
            || e.GetCommand() == CommonCommandsDa.Ok
            || e.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Cancel restores the state captured at start, which discards every level made during
            // this run; Ok and right click restore the state after the last level made.
            GetProjectView().RestoreState(e.GetCommand() == CommonCommandsDa.Cancel ? StartRestorePoint : StepRestorePoint);
            // Returns Handled like the other paths; UpdateCommandState has already marked these
            // commands keep-open.
            e.SetEnabled(true);
            return CommandResult.Handled;
        }

        return CommandResult.Handled;
    }
}

/// <summary>
/// A panel item keyed by any object, with an empty resource key and all three captions set to the
/// key's ToString text. LevelCommands uses it for the DrawMode.Draw entry, and a null key throws at
/// ToString.
/// </summary>
internal sealed class PropertyItem2 : ItemBase, IMarkedItem, IDisplayItem
{
    private CalcerDescriptor dCaption;
    private object _Key;

    internal PropertyItem2(object Key)
        : base(true, true)
    {
        dCaption = new CalcerDescriptor(
            ResourceKey.CreateEmpty(),
            Key.ToString(),
            Key.ToString(),
            Key.ToString(),
            default((bool, byte, byte, byte, byte)?));
        _Key = Key;
    }

    /// <summary>
    /// The display key and the marked-item key both return the object passed to the constructor.
    /// </summary>
    object IDisplayItem.Key => _Key;
    internal CalcerDescriptor GetDescriptor() => dCaption;
    internal ResourceKey GetCategory() => dCaption.GetOwner();
    internal string GetTitle() => dCaption.Title;
    internal string GetDescription() => dCaption.Description;
    internal string GetTypeName() => dCaption.GetCategory();
    /// <summary>
    /// Always enabled and in the standard style, whatever the key.
    /// </summary>
    internal bool IsEnabled() => true;
    internal ButtonStyle GetPriority() => ButtonStyle.Standard;
    object IMarkedItem.GetItemKey() => _Key;
}
