/*
 * A tool that handles only the steel-material build command: it marks that command enabled and
 * kept open, and when the command runs it asks the host layout to create one solid from fixed
 * numeric parameters.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;

internal sealed class BuildSteelMaterialHandler : ToolBase
{
	internal BuildSteelMaterialHandler(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialSteel };
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialSteel)
		{
			return true;
		}
		return false;
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialSteel)
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialSteel)
		{
			(GetHost() as StopLayout).CreateSolid(StringDecoder.GetString(994755667), 0.00785, 2.0, 2.0, 0.0, 0.0, 0.0, 0.0, 1.0, 1.0);
			// ResetCore runs after the create call, and ExecuteCommand returns Finished for every
			// command, matched or not, so this tool never stays active between commands.
			ResetCore();
			state.SetEnabled(true);
		}
		return CommandResult.Finished;
	}
}
