/*
 * Interactive tool that adds stretch plates to walls. Starting the AddNewBasePlate command with a
 * StoryInfo parameter resets the tool and saves the current selection. Each PointTwoD pick then
 * adds plates to the picked walls using the three values shown in the property panel, and Ok,
 * right click or Cancel end the tool. The panel items are bound to the DoubleValueItem fields, so
 * edits in the panel are what a pick reads. Cancel puts back the saved selection; plates added by
 * earlier picks are not removed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using PrilaFens;
using DaDB.UI;
using Dialogs;

internal sealed class PlacementTool : ToolBase
{
    private List<IPropertyItem> _drawNewBasePlateMenu;
    /// <summary>
    /// Holds the chosen deflection rule; it starts with none and is set again by ResetState.
    /// </summary>
    internal ScenarioAxisStub selection;
    /// <summary>
    /// Defaults are 30, 30 and 0; ResetState writes the same values back for each new run.
    /// </summary>
    private DoubleValueItem _strechingHeightValue = new DoubleValueItem(30, AnnotationToolCommand.Standard);
    private DoubleValueItem _marginFromWallValue = new DoubleValueItem(30, AnnotationToolCommand.Standard);
    private DoubleValueItem _distanceScalarValue = new DoubleValueItem(0, AnnotationToolCommand.Scalar);


    internal PlacementTool(ToolContext baseModel)
        : base(baseModel, baseModel.ActiveEditModelingControlModel)
    {
        selection = new ScenarioAxisStub(null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994777727);
    }

    internal override void ResetState()
    {
        _strechingHeightValue.ValueDouble = 30;
        _marginFromWallValue.ValueDouble = 30;
        _distanceScalarValue.ValueDouble = 0;

        _drawNewBasePlateMenu = null;

        SavedSelection = null;

        var scenario = GetHost() as StopLayout;
        // Prefers the rule named like a base plate and falls back to the first rule, so the
        // drawing must have at least one rule or First throws.
        var drawinghWall = scenario.GetDrawing().DeflectionRules.FirstOrDefault(x => x.ReadName() == ComEleBasePlate.BasePlateNameText);

        if (drawinghWall == null)
        {
            drawinghWall = scenario.GetDrawing().DeflectionRules.First();
        }

        selection = new ScenarioAxisStub(drawinghWall);

        Refresh();
    }

    /// <summary>
    /// Lists the start command and the four commands the tool reacts to while running.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands() => new ICommand[]
    {
        ComEleBasePlate.AddNewBasePlate,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,
        CommonCommandsDa.RightClick
    };

    internal override IEnumerable<IPropertyItem> GetItems()
    {
            // Panel items are built once and cached. ResetState and each point pick clear the
            // cache, so the next call rebuilds them around the same value objects and the entered
            // values are kept.
            if (_drawNewBasePlateMenu == null)
            {
                _drawNewBasePlateMenu = new List<IPropertyItem>();

                _drawNewBasePlateMenu.Add(new PropertyItem2(DrawMode.Draw));

                _drawNewBasePlateMenu.Add(new PropertyItem("Streching Height",
                    new CalcerDescriptor(new ResourceKey((byte)1, "Streching Height"), "Streching Height", "Streching Height",
                    StringDecoder.GetString(994777651), null), _strechingHeightValue, string.Empty, typeof(IDoubleForUI), false, true));

                _drawNewBasePlateMenu.Add(new PropertyItem("Margin from Wall",
                    new CalcerDescriptor(new ResourceKey((byte)1, "Margin from Wall"), "Margin from Wall", "Margin from Wall",
                    StringDecoder.GetString(994777651), null), _marginFromWallValue, string.Empty, typeof(IDoubleForUI), false, true));

                _drawNewBasePlateMenu.Add(new PropertyItem("Distance between bars",
                    new CalcerDescriptor(new ResourceKey((byte)1, "Distance between bars"), "Distance between bars", "Distance between bars",
                    StringDecoder.GetString(994777651), null), _distanceScalarValue, string.Empty, typeof(IDoubleForUI), false, true));

                _drawNewBasePlateMenu.Add(new ActionItem2("Finish", new CalcerDescriptor(new ResourceKey((byte)1, "Finish"), "Finish",
                    "Finish", StringDecoder.GetString(994777977), null),
                    false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "Finish"));

                _drawNewBasePlateMenu.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey((byte)1, "Cancel"), "Cancel",
                    "Cancel", StringDecoder.GetString(994777977), null),
                    false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
                
            }

            return _drawNewBasePlateMenu;
        }

	internal override bool CanExecuteCommand(CommandState argument)
	{
		// The tool may start only from AddNewBasePlate with a StoryInfo parameter; every other
		// command is refused here.
		if (argument.GetCommand() == ComEleBasePlate.AddNewBasePlate && argument.GetCommandParameter() is StoryInfo)
		{
			return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState argument)
    {
        // Keeps pick, Ok, Cancel and right click enabled without closing the tool while it runs.
        if (argument.GetCommand() == BuildingCommands.PointTwoD ||
               argument.GetCommand() == CommonCommandsDa.Ok ||
               argument.GetCommand() == CommonCommandsDa.Cancel ||
               argument.GetCommand() == CommonCommandsDa.RightClick)
        {
            argument.SetEnabled(true);
            argument.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState argument)
    {
        ///  The command name
        if (argument.GetCommand() == ComEleBasePlate.AddNewBasePlate &&
            argument.GetCommandParameter() is StoryInfo)
        {
            ResetState();

            // Taken after ResetState clears it, so Cancel can later restore the selection as it
            // was when the tool started.
            SavedSelection = GetRT().CaptureSelection();

            argument.SetEnabled(true);

            return CommandResult.CreateNextStep;
        }

        ///  selecting point
        if (argument.GetCommand() == BuildingCommands.PointTwoD)
        {
            if (argument.GetCommandParameter() is ProfileSpec mouse)
            {
                // When the picked items include the first kind, plates go to the owner of every
                // picked item, each owner once; otherwise only the first kind's owner gets one.
                if (mouse.GetItems() != null && mouse.GetItems().Contains(mouse.GetFirstKind()))
                {
                    foreach (var wall in mouse.GetItems().Select(x => x.GetOwnerNode()).Distinct())
                    {
                        // Width and height come from the pick, the level from
                        // WinMain.CurrentLevel, and stretch height, margin and bar distance from
                        // the three panel values.
                        wall.AddStrechPlate(mouse.GetWidth(), mouse.GetHeight(), PrilaFens.WinMain.CurrentLevel, _strechingHeightValue.ValueDouble, _marginFromWallValue.ValueDouble, _distanceScalarValue.ValueDouble);
                    }
                }
                else
                {
                    mouse.GetFirstKind().GetOwnerNode().AddStrechPlate(mouse.GetWidth(), mouse.GetHeight(), PrilaFens.WinMain.CurrentLevel, _strechingHeightValue.ValueDouble, _marginFromWallValue.ValueDouble, _distanceScalarValue.ValueDouble);
                }

                argument.SetEnabled(true);
                _drawNewBasePlateMenu = null;
                // Returning CreateNextStep keeps the tool open so more points can be picked.
                return CommandResult.CreateNextStep;
            }
        }
        ///  Update when click UI
        if (argument.GetCommand() == CommonCommandsDa.Ok)
        {
            argument.SetEnabled(true);
            return CommandResult.Done;
        }
        // Right click finishes the same way as Ok, leaving added plates and the selection as they
        // are.
        if (argument.GetCommand() == CommonCommandsDa.RightClick)
        {
            argument.SetEnabled(true);
            return CommandResult.Done;
        }

        ///  Exit the command
        if (argument.GetCommand() == CommonCommandsDa.Cancel)
        {
            GetRT().RestoreSelection(SavedSelection);
            argument.SetEnabled(true);
            return CommandResult.Done;
        }

        // Any other command, including a pick whose parameter is not a ProfileSpec, ends the tool.
        return CommandResult.Done;
    }
}
