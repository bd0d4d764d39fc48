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
				return entity.CanSerialize();
			}
			// A mixed selection still qualifies; items that are not EntityBase are ignored and do
			// not block the command.
			if (b.GetCommandParameter() is IEnumerable<object> enumerable && enumerable.Any((object n) => n is EntityBase entity2 && entity2.CanSerialize()))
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

	/// <summary>
	/// Export writes the entities that pass the export check to a file, Import reads such a file into the list given as
	/// the parameter, and Clone adds a copy of each entity to the list that holds it. Files and copies are made with the
	/// program's own serializer, the one that saves and opens projects (Serializer), so an exported file is read back
	/// whole; the copy is the same round trip in memory. Like the duplicate command, the tool ends after one run.
	/// </summary>
	internal override CommandResult ExecuteCommand(CommandState b)
	{
		ICommand command = b.GetCommand();
		if (command == global::BuildingDB.Commands.Scenarios.Com_IO.Export)
		{
			EntityBase[] entities = GetExportable(b.GetCommandParameter());
			if (entities.Length > 0)
			{
				Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { AddExtension = true, OverwritePrompt = true };
				if (dialog.ShowDialog() == true)
				{
					Serializer.SerializeToFile(dialog.FileName, entities);
				}
			}
		}
		else if (command == global::BuildingDB.Commands.Scenarios.Com_IO.Import)
		{
			if (b.GetCommandParameter() is ImportDataGroup target)
			{
				Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = false, CheckFileExists = true, CheckPathExists = true };
				if (dialog.ShowDialog() == true)
				{
					EntityBase[] entities = Serializer.ReadFromFile<EntityBase[]>(dialog.FileName, out _, out _, out _, out _);
					AddAll(target, entities);
				}
			}
		}
		else if (command == global::BuildingDB.Commands.Scenarios.Com_IO.Clone)
		{
			foreach (EntityBase entity in GetExportable(b.GetCommandParameter()))
			{
				if (entity.GetOwnerNode() is ImportDataGroup owner)
				{
					Serializer.SerializeToBytes(out byte[] data, new EntityBase[] { entity });
					AddAll(owner, Serializer.ReadFromBytes<EntityBase[]>(data, out _, out _, out _, out _));
				}
			}
		}
		ResetCore();
		b.SetEnabled(true);
		return CommandResult.Cancel;
	}

	/// <summary>The entities of a command parameter that pass the export check (one entity, or those of a selection).</summary>
	private static EntityBase[] GetExportable(object parameter)
	{
		if (parameter is EntityBase entity)
		{
			return entity.CanSerialize() ? new EntityBase[] { entity } : new EntityBase[0];
		}
		if (parameter is IEnumerable<object> items)
		{
			return items.OfType<EntityBase>().Where(item => item.CanSerialize()).ToArray();
		}
		return new EntityBase[0];
	}

	private void AddAll(ImportDataGroup target, EntityBase[] entities)
	{
		if (entities == null)
		{
			return;
		}
		foreach (EntityBase entity in entities)
		{
			target.AddImported(entity);
		}
		nrt().Refresh();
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
