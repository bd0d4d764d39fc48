/*
 * A composite command that routes enable and execute requests to a list of child scenario commands
 * while tracking one active child. When the active child changes, the undo steps recorded since
 * that child became active are committed as one step named after it. Execution offers the command
 * to the active child first; if nothing handles it, the other children are tried in list order,
 * but only when no child is active or switching is allowed. A caught failure clears the active
 * child and restores the undo snapshot if steps were added after it.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Dialogs;

internal abstract class CommandChain : ScenarioCommandBase
{
	private List<ScenarioCommandBase> children = new List<ScenarioCommandBase>();

	private ScenarioCommandBase activeChild;

	/// <summary>
	/// The edit context's step count at the moment the current child became active.
	/// </summary>
	private int activeChildStep = 0;

	private bool allowSwitching;

	internal CommandChain(ToolContext toolContext, bool allowSwitching, EditSession context)
		: base(toolContext, context)
	{
		this.allowSwitching = allowSwitching;
	}

	protected virtual void OnActiveChildChanged()
	{
	}

	internal ScenarioCommandBase GetActiveChild()
	{
		return activeChild;
	}

	internal void SetActiveChild(ScenarioCommandBase child)
	{
		if (activeChild == child)
		{
			return;
		}
		if (activeChild != null)
		{
			// Example: a child activated at step 5 with the context now at 8 has its three steps
			// committed under the child's name; at 5, nothing is committed.
			if (activeChildStep < GetContext().GetStepCount())
			{
				GetContext().CommitStep(activeChild.ToString());
				EditContext.Reset();
			}
			OnActiveChildChanged();
		}
		activeChildStep = GetContext().GetStepCount();
		activeChild = child;
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		List<ICommand> list = new List<ICommand>();
		foreach (ScenarioCommandBase item in children)
		{
			list.AddRange(item.GetCommands());
		}
		return list;
	}

	internal sealed override IEnumerable<IPanelItem> GetItems()
	{
		if (GetActiveChild() != null)
		{
			return GetActiveChild().GetItems();
		}
		return new IPanelItem[1]
		{
			new SelectableItem(StringDecoder.GetString(994996543), new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994996680)), StringDecoder.GetString(994996543), StringDecoder.GetString(994996543), StringDecoder.GetString(994996733), null), false)
		};
	}

	internal List<ScenarioCommandBase> GetChildren()
	{
		return children;
	}

	internal void SetChildren(List<ScenarioCommandBase> children)
	{
		this.children = children;
	}

	protected void AddChild(ScenarioCommandBase child)
	{
		children.Add(child);
	}

	internal sealed override void ResetCore()
	{
		if (GetActiveChild() != null)
		{
			GetActiveChild().ResetCore();
			SetActiveChild(null);
		}
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (GetActiveChild() != null)
		{
			GetActiveChild().UpdateCommandState(state);
		}
		// Once the active child has enabled the state, the other children are not asked; otherwise
		// the first child that can execute enables it.
		if (state.GetEnabled())
		{
			return;
		}
		foreach (ScenarioCommandBase item in children)
		{
			if (item != GetActiveChild())
			{
				if (state.GetEnabled())
				{
					break;
				}
				if (item.CanExecuteCommand(state))
				{
					state.SetEnabled(true);
					state.SetKeepOpen(true);
					break;
				}
			}
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		try
		{
			if (GetActiveChild() != null)
			{
				ExecuteChild(GetActiveChild(), state);
			}
			// A child sets the enabled flag when it handles the command, so the flag also serves
			// as the signal that ends the search.
			if (!state.GetEnabled() && (GetActiveChild() == null || allowSwitching))
			{
				foreach (ScenarioCommandBase item in children)
				{
					if (item != GetActiveChild() && item.CanExecuteCommand(state))
					{
						if (GetActiveChild() != null)
						{
							GetActiveChild().ResetState();
							SetActiveChild(null);
						}
						SetActiveChild(item);
						ExecuteChild(item, state);
						if (state.GetEnabled())
						{
							break;
						}
					}
				}
			}
		}
		catch
		{
			SetActiveChild(null);
			if (UndoSnapshot != null && UndoSnapshot.Index < GetContext().GetStepCount())
			{
				GetContext().RestoreSnapshot(UndoSnapshot);
				UndoSnapshot = null;
			}
		}
		return CommandResult.Continue;
	}

	private void ExecuteChild(ScenarioCommandBase child, CommandState state)
	{
		if (child != null && !state.GetEnabled())
		{
			// A child that returns Continue stays active for later commands; any other result
			// drops it if it was the active child.
			if (child.ExecuteCommand(state) == CommandResult.Continue)
			{
				SetActiveChild(child);
			}
			else if (child == GetActiveChild())
			{
				SetActiveChild(null);
			}
		}
	}
}
