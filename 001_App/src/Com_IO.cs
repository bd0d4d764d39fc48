using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// Toolbar group that offers the scenario export, import and clone commands over the shared tool
/// context.
/// </summary>
internal sealed class ScenarioIoCommands : ToolBase
{
	internal ScenarioIoCommands(ToolContext scenarioModel)
		: base(scenarioModel, scenarioModel.nrt())
	{
	}

	public override string ToString()
	{
		return StringDecoder.GetString(994747453);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[3]
		{
			global::BuildingDB.Commands.Scenarios.Com_IO.Export,
			global::BuildingDB.Commands.Scenarios.Com_IO.Import,
			global::BuildingDB.Commands.Scenarios.Com_IO.Clone
		};
	}

	internal override bool CanExecuteCommand(CommandState b)
	{
		ICommand command = b.GetCommand();
		// Export and Clone share one rule: they run on a single entity, or on a selection where at
		// least one entity passes the same check.
		if (command == global::BuildingDB.Commands.Scenarios.Com_IO.Export || command == global::BuildingDB.Commands.Scenarios.Com_IO.Clone)
		{
			if (b.GetCommandParameter() is EntityBase entity)
			{
				return entity.__n9a1e152f193c8db511dc43e8();
			}
			// A mixed selection still qualifies; items that are not EntityBase are ignored and do
			// not block the command.
			if (b.GetCommandParameter() is IEnumerable<object> enumerable && enumerable.Any((object n) => n is EntityBase entity2 && entity2.__n9a1e152f193c8db511dc43e8()))
			{
				return true;
			}
		}
		else if (command == global::BuildingDB.Commands.Scenarios.Com_IO.Import && b.GetCommandParameter() is ImportDataGroup)
		{
			return true;
		}
		return false;
	}

	internal override void UpdateCommandState(CommandState b)
	{
		// All three commands are enabled and kept open whenever they are queried, independent of
		// CanRun.
		if (b.GetCommand() == global::BuildingDB.Commands.Scenarios.Com_IO.Export || b.GetCommand() == global::BuildingDB.Commands.Scenarios.Com_IO.Import || b.GetCommand() == global::BuildingDB.Commands.Scenarios.Com_IO.Clone)
		{
			b.SetEnabled(true);
			b.SetKeepOpen(true);
		}
	}
}

internal sealed class ConcreteCommands : ToolBase
{
	internal ConcreteCommands(ToolContext scenarioModel)
		: base(scenarioModel, scenarioModel.nrt())
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { global::BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialConcrete };
	}

	internal override bool CanExecuteCommand(CommandState b)
	{
		if (b.GetCommand() == global::BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialConcrete)
		{
			return true;
		}
		return false;
	}

	internal override void UpdateCommandState(CommandState b)
	{
		if (b.GetCommand() == global::BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialConcrete)
		{
			b.SetEnabled(true);
			b.SetKeepOpen(true);
		}
	}

	internal override CommandResult ExecuteCommand(CommandState b)
	{
		if (b.GetCommand() == global::BuildingDB.Commands.Scenarios.ComMaterial.BuildNewMaterialConcrete)
		{
			// The cast result is used without a null check, so this command assumes the context
			// object is a StopLayout.
			StopLayout entry = nry() as StopLayout;
			entry.CreateCurve(StringDecoder.GetString(994756025), 0.0025, 5.0, 5.0, 5.0, 5.0, 5.0);
			ResetCore();
			b.SetEnabled(true);
		}
		// The result is notExecute even after the curve has been created.
		return CommandResult.notExecute;
	}
}
