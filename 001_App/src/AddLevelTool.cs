/*
 * Runs an interactive tool that turns picked profile points into new building levels and keeps
 * undo checkpoints around them. The start command with a StoryInfo parameter clears the state and
 * records a starting checkpoint. Each accepted point pick then builds a LongitudinalRebarItem from
 * the ribbon's elevation and top height and from the point's width, height, level and count, wraps
 * it in a BuildingLevel, and records a fresh checkpoint. Ok, Cancel and right click roll the
 * history back to one of those two checkpoints. GetItems caches the ribbon list, and
 * ExecuteCommand sets it to null whenever it must be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

internal sealed class AddLevelTool: ToolBase {
    /// <summary>
    /// Holds the pending picks. It gets its first list from ResetState, so GetItems and point
    /// handling need the start command to have run first.
    /// </summary>
    List<ProfileSpec> points;
    List<IPropertyItem> ribbonItems;
    /// <summary>
    /// Taken once when the tool starts. lastCheckpoint begins equal to it and moves forward after
    /// each level that is built without an exception.
    /// </summary>
    int startCheckpoint;
    int lastCheckpoint;
    internal SoilWallDefaults levelHistory;
    /// <summary>
    /// Both ribbon values are created once per tool, and ResetState does not touch them, so edits
    /// carry over into the next start. Elevation begins at 1000 and top height at 0, both in
    /// AnnotationToolCommand.DefaultUnit.
    /// </summary>
    DoubleValueItem topHeight = new DoubleValueItem(0, AnnotationToolCommand.DefaultUnit);
    DoubleValueItem elevation = new DoubleValueItem(1000, AnnotationToolCommand.DefaultUnit);

    internal AddLevelTool(ToolContext context): base(context, context.GetHistory()) {
        levelHistory = new SoilWallDefaults();
    }

    public override string ToString() {
        return "ModelEditCommandWizard";
    }

    /// <summary>
    /// Drops the cached ribbon so that the next GetItems call rebuilds it. It also gives points and
    /// levelHistory new empty instances before the base reset runs.
    /// </summary>
    internal override void ResetState() {
        ribbonItems = null;
        points = new List<ProfileSpec>();
        levelHistory = new SoilWallDefaults();
        base.ResetState();
    }

    /// <summary>
    /// Builds the list once and returns the same instance until ribbonItems is set to null. The
    /// point list is copied with ToArray at build time, so later picks appear only after a rebuild.
    /// With no pending points the list has four items.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems() {
        if (ribbonItems == null) {
            ribbonItems = new List<IPropertyItem>();
            ribbonItems.Add(new PropertyItem2(DrawMode.Draw));
            ribbonItems.Add(new PropertyItem("Level elevation", new CalcerDescriptor(new ResourceKey(1, "Common properties"), "Level elevation", "Level elevation", string.Empty, null), elevation, string.Empty, typeof(IDoubleForUI), false, true));
            ribbonItems.Add(new PropertyItem("Level top height", new CalcerDescriptor(new ResourceKey(1, "Common properties"), "Level top height", "Level top height", string.Empty, null), topHeight, string.Empty, typeof(IDoubleForUI), false, true));
            ribbonItems.Add(new ActionItem2("New",
                               new CalcerDescriptor(new ResourceKey(1, "Width/height ratio"), "New", "New", "Cancel the modification and undo everything.", null), false, CommonCommandsDa.Ok, null, ButtonStyle.Primary, "New"));
            ribbonItems.Add(new ActionItem2("Back", new CalcerDescriptor(new ResourceKey(1, "Common properties"), "Back", "Back", "Cancel the modification and undo everything.", null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Primary, "Back"));
            if (points.Count > 0) {
                ribbonItems.Add(new CommandItem("Level points", new CalcerDescriptor(new ResourceKey(1, "Position ratio"), "Size", "Size", "Click the the remove button to remove the last point.", null), true, false, points.ToArray(), false));
            }
        }

        return ribbonItems;
    }

    internal override IEnumerable<ICommand> GetCommands() {
        // These are the five commands this tool answers to. Only the first one decides
        // CanExecuteCommand; UpdateCommandState enables the other four.
        return new ICommand[] { ComLevelSpherical.AddNewLevelSpherical, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick };
    }

    internal override bool CanExecuteCommand(CommandState state) {
        if (state.GetCommand() == ComLevelSpherical.AddNewLevelSpherical && (state.GetCommandParameter() is StoryInfo)) {
            return true;
        }

        return false;
    }

    internal override void UpdateCommandState(CommandState state) {
        // Each of these four is enabled and kept open whatever the tool's state. The start command
        // is left unchanged here.
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel || state.GetCommand() == CommonCommandsDa.RightClick) {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state) {
        // Starting the tool records a checkpoint that Cancel rolls back to, and that Ok and right
        // click roll back to while no level is made.
        if (state.GetCommand() == ComLevelSpherical.AddNewLevelSpherical && state.GetCommandParameter() is StoryInfo) {
            ResetState();
            startCheckpoint = GetHistory().CreateCheckpoint();
            lastCheckpoint = startCheckpoint;
            state.SetEnabled(true);
            return CommandResult.Complete;
        }

        if (state.GetCommand() == BuildingCommands.PointTwoD) {
            ProfileSpec first;
            var parameter = state.GetCommandParameter();
            // A parameter that is not a ProfileSpec, or one with no first kind, falls through to
            // the final Skip and records nothing.
            if (parameter is ProfileSpec) {
                ProfileSpec spec = (ProfileSpec)parameter;
                if (spec.GetFirstKind() != null) {
                    if (spec.GetSecondKind() == null) {
                        // A spec without a second kind is rebuilt with
                        // PrilaFens.WinMain.CurrentLevel in that place, so the level read below
                        // then comes from the current level and not from the pick.
                        points.Add(new ProfileSpec(spec.GetWidth(), spec.GetHeight(), spec.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, spec.GetCount(), spec.GetItems()));
                    } else {
                        points.Add(spec);
                    }

                    // Only points[0] is read; each pick empties the list on success, so the first
                    // point is the one just added. Any exception rolls the model back to the last
                    // successful level, and the failed point is dropped from the list.
                    try {
                        first = points[0];
                        double width = first.GetWidth();
                        first = points[0];
                        double height = first.GetHeight();
                        first = points[0];
                        BuildingLevel level = first.GetSecondKind();
                        first = points[0];
                        int count = first.GetCount();
                        // The name is made unique within fob().Processors, starting from the base
                        // text. Elevation and top height are read from the ribbon items at the
                        // moment of the pick.
                        LongitudinalRebarItem calcer = new LongitudinalRebarItem(fob().Processors, fob(), AnnotationToolCommand.GetUniqueName(fob().Processors, "Level height diameter", 1, false, true, string.Empty), elevation.ValueDouble, topHeight.ValueDouble, width, height, level, count, Array.Empty<ICalcerHost>());
                        // The BuildingLevel is named after the calcer's display name, made unique
                        // within fob().DeflectionRules, and is not kept in a variable. It receives
                        // fob() and the calcer when it is constructed.
                        new BuildingLevel(fob().DeflectionRules, fob(), AnnotationToolCommand.GetUniqueName(fob().DeflectionRules, "Level display > -> " + calcer.GetDisplayName(), 1, false, true, string.Empty), CalcCellKind.ColorStatic, 0, -0.5, null, calcer);
                        // The checkpoint is taken only after both objects are built, so a later Ok
                        // or right click keeps this level.
                        lastCheckpoint = GetHistory().CreateCheckpoint();
                        ribbonItems = null;
                        points = new List<ProfileSpec>();
                    } catch {
                        GetHistory().RestoreCheckpoint(lastCheckpoint);
                        points = new List<ProfileSpec>();
                        state.SetEnabled(true);
                        return CommandResult.Skip;
                    }

                    // ribbonItems is cleared here as well, so the next GetItems call reflects the
                    // now empty point list.
                    state.SetEnabled(true);
                    ribbonItems = null;
                    return CommandResult.Skip;
                }
            }
        }

        // Cancel restores startCheckpoint, which undoes every level added since the tool started;
        // Ok and right click restore lastCheckpoint, the state after the last level added.
        if (state.GetCommand() == CommonCommandsDa.RightClick || state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel) {
            GetHistory().RestoreCheckpoint(state.GetCommand() == CommonCommandsDa.Cancel ? startCheckpoint : lastCheckpoint);
            state.SetEnabled(true);
            return CommandResult.Skip;
        }

        // Any other command changes nothing. This includes the start command when its parameter is
        // not a StoryInfo.
        return CommandResult.Skip;
    }
}
