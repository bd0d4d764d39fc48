using System.Collections.Generic;
using System.Windows.Input;

/// <summary>
/// The slab tool the layout registers between the strip and floor-cover tools (and, as LoadPlacementTool, the load
/// placement tool it registers between the material and strip-foundation tools).
/// </summary>
internal sealed class SlabEditTool : ToolBase
{
	internal SlabEditTool(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	// The first commit keeps no command for this tool (every command of the layout's command
	// classes has its handler among the other tools), so it offers none and runs none.
	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[0];
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		return false;
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		return CommandResult.None;
	}
}
