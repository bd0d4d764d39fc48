using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DaDB.UI;

/// <summary>
/// Creates the reinforcement of the selected beams (BeamRebarCommands.BeamRebarCommand, whose
/// command class is ComBeamRebar, as RebarSizingCommand's AddedBars; the layout registers the two
/// side by side): each selected beam that has no bar array yet gets the twelve empty slots that
/// RebarSizingCommand starts a beam without bars from and then fills.
/// </summary>
internal sealed class RebarLayoutCommand : ToolBase
{
	internal RebarLayoutCommand(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { BeamRebarCommands.BeamRebarCommand };
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		// As RebarSizingCommand: only with a non-empty selection as the parameter.
		return state.GetCommand() == BeamRebarCommands.BeamRebarCommand
			&& state.GetCommandParameter() is IEnumerable<object> selection && selection.Any();
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (state.GetCommand() == BeamRebarCommands.BeamRebarCommand)
		{
			state.SetEnabled(true);
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BeamRebarCommands.BeamRebarCommand && state.GetCommandParameter() is IEnumerable<object> selection)
		{
			foreach (NodeMerger beam in selection.OfType<NodeMerger>().Distinct())
			{
				if (!(beam.GetValue(NodeMerger.BarArray) is ArrayValue))
				{
					beam.SetCalcerLiteral(NodeMerger.BarArray, false, new ArrayValue(new object[12]));
				}
			}
			ResetCore();
			state.SetEnabled(true);
		}
		return CommandResult.Finished;
	}
}
