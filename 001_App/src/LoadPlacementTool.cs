using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using Dialogs;

/// <summary>
/// The tool the layout registers between the mat and strip-foundation tools: it takes the magic placement commands
/// that no other tool takes (base plates, found mats, piles, shear reinforcement, soil walls) and runs each through
/// its twin, the layout's tool that takes the same kind's own start command. That tool starts with the same
/// parameter, shows its panel here, and takes every step until it ends.
/// </summary>
internal sealed class LoadPlacementTool : ToolBase
{
    /// <summary>Each magic command and its twin's start.</summary>
    private static readonly Dictionary<ICommand, ICommand> twinStarts = new Dictionary<ICommand, ICommand>
    {
        { ComEleBasePlate.AddNewBasePlateMagic, ComEleBasePlate.AddNewBasePlate },
        { ComEleFoundMat.AddNewFoundMatMagic, ComEleFoundMat.AddNewFoundMat },
        { ComElePile.AddNewPileMagic, ComElePile.AddNewPile },
        { ComEleShearReinf.AddNewShearReinfMagic, ComEleShearReinf.AddNewShearReinf },
        { ComEleSoilWall.AddNewSoilWallMagic, ComEleSoilWall.AddNewSoilWall }
    };

    /// <summary>The twin that runs, or null.</summary>
    private ScenarioCommandBase twin;

    internal LoadPlacementTool(ToolContext toolContext)
        : base(toolContext, toolContext.GetContext())
    {
    }

    private static CommandState TwinStart(CommandState state)
    {
        return new CommandState(null, twinStarts[state.GetCommand()], state.GetCommandParameter(), false);
    }

    private ScenarioCommandBase FindTwin(CommandState start)
    {
        return GetHost().GetCommands().FirstOrDefault(command => command != this && command.CanExecuteCommand(start));
    }

    internal override void ResetState()
    {
        twin?.ResetState();
        twin = null;
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        return twin == null ? base.GetItems() : twin.GetItems();
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return twinStarts.Keys;
    }

    /// <summary>A magic command whose twin takes its start with the same parameter.</summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        return twinStarts.ContainsKey(state.GetCommand()) && FindTwin(TwinStart(state)) != null;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        twin?.UpdateCommandState(state);
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        CommandState step = state;
        if (twinStarts.ContainsKey(state.GetCommand()))
        {
            step = TwinStart(state);
            twin = FindTwin(step);
        }
        if (twin == null)
        {
            return CommandResult.Done;
        }
        CommandResult result = twin.ExecuteCommand(step);
        state.SetEnabled(step.GetEnabled());
        if (result != CommandResult.Continue)
        {
            twin = null;
        }
        return result;
    }
}
