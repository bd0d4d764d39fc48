using System.Collections.Generic;
using System.Windows.Input;

/// <summary>
/// Creates a default material of the other kind in one step. The layout registers it just before
/// BuildSteelMaterialHandler and ConcreteCommands, in the order ComMaterial declares its three
/// commands (other, steel, concrete); the steel and concrete handlers build theirs with the layout's
/// CreateSolid and CreateCurve, so this one builds with the remaining material factory, CreateSegment.
/// </summary>
internal sealed class SectionPropertyHandler : ToolBase
{
	internal SectionPropertyHandler(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialOther };
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		return state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialOther;
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialOther)
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialOther)
		{
			StopLayout layout = GetHost() as StopLayout;
			// The name and values are those the drawing's material list gives a new material (a
			// name made unique from the same base, then density, modulus, Poisson's ratio and
			// thermal coefficient).
			string name = AnnotationToolCommand.GetUniqueName(layout.GetDrawing().buildings, StringDecoder.GetString(994824084), 1, false, true, string.Empty);
			layout.CreateSegment(name, 0.007833, 2038902.0, 0.3, 1.17E-05, 0.0);
			ResetCore();
			state.SetEnabled(true);
		}
		return CommandResult.Finished;
	}
}
