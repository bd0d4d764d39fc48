/*
 * A tool for the multi-section build command when its parameter is a section item. It picks the
 * first unused numbered name, built from a decoded prefix, an index and the section's name, and
 * then asks the host layout to create a group under that name for the section.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Dialogs;

internal sealed class StartBuildSectionHandler : ToolBase
{
	internal StartBuildSectionHandler(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { BuildingDB.Commands.Scenarios.ComSection.StartBuildSectionMultiNew };
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComSection.StartBuildSectionMultiNew && state.GetCommandParameter() is NamedItem3)
		{
			return true;
		}
		return false;
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (CanExecuteCommand(state))
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComSection.StartBuildSectionMultiNew && state.GetCommandParameter() is NamedItem3 section)
		{
			ResetCore();
			int num = 1;
			int index = num;
			// The index starts at 1 and rises while any connection rule already has the candidate
			// name; for example, if names with 1 and 2 exist, the index ends at 3.
			while (section.GetCommand().ConnectionRules.Where((NamedItem3 s) => s.GetName() == StringDecoder.GetString(994804477) + index.ToString() + StringDecoder.GetString(994823885) + section.GetName()).Any())
			{
				int num2 = index;
				index = num2 + 1;
			}
			string val = StringDecoder.GetString(994804477) + index.ToString() + StringDecoder.GetString(994823885) + section.GetName();
			(GetHost() as StopLayout).CreateGroup(val, section);
			state.SetEnabled(true);
			return CommandResult.Finished;
		}
		return CommandResult.Finished;
	}
}
