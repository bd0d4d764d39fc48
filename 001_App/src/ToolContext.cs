using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

/// <summary>
/// The host of the tools of one drawing. It holds every tool, gives a command to the running tool
/// first and otherwise to the first tool that can take it, binds the tools' commands to the
/// windows attached to it, and tells the views when the tools changed. Every tool records its
/// changes in the one edit session (the model's history) the host is made with; the host hands it
/// out under the names the tools ask for it.
/// </summary>
internal abstract class ToolContext : Dialogs.IPropertyEntryList
{
    private readonly EditSession context;
    private readonly List<ScenarioCommandBase> commands = new List<ScenarioCommandBase>();
    private readonly List<Control> controls = new List<Control>();
    private readonly Dictionary<Control, CommandBinding[]> bindings = new Dictionary<Control, CommandBinding[]>();
    private ScenarioCommandBase activeCommand;
    /// <summary>The history position when the running tool started.</summary>
    private int activeStart;
    private bool dirty;

    /// <summary>Raised by Refresh when a tool changed; the views then read GetItems().</summary>
    public event EventHandler<ItemsChangedArgs> changeProperties;

    protected ToolContext(EditSession context)
    {
        this.context = context;
    }

    #region The edit session

    internal EditSession GetContext() => context;

    internal EditSession nrt() => context;

    internal EditSession GetModel() => context;

    internal EditSession GetHistory() => context;

    internal EditSession GetDocument() => context;

    internal EditSession GetHost() => context;

    internal EditSession GetScenarioManager() => context;

    internal EditSession GetTools() => context;

    internal EditSession GetView() => context;

    internal int CaptureViewState() => context.CaptureViewState();

    internal void RestoreViewState(int? state) => context.RestoreViewState(state);

    internal EditSession ActiveEditModelingControlModel => context;

    internal EditSession GetCallingSubWorkingSpace() => context;

    internal EditSession GetCommandHost() => context;

    internal EditSession GetObjectSet() => context;

    internal EditSession GetProject() => context;

    internal EditSession getProject() => context;

    internal EditSession GetProjectView() => context;

    internal EditSession GetRoot() => context;

    internal EditSession GetRT() => context;

    internal EditSession GetScenDB() => context;

    internal EditSession GetSettings() => context;

    internal EditSession GetUserInterface() => context;

    internal EditSession GetViewport() => context;

    #endregion

    #region The tools

    protected void AddCommand(ScenarioCommandBase command)
    {
        commands.Add(command);
    }

    internal IEnumerable<ScenarioCommandBase> GetCommands() => commands;

    /// <summary>The running tool, or null when none runs.</summary>
    internal ScenarioCommandBase GetActiveCommand() => activeCommand;

    internal ScenarioCommandBase GetCurrent() => activeCommand;

    internal ScenarioCommandBase CurrentScn() => activeCommand;

    internal ScenarioCommandBase GetOpenPane() => activeCommand;

    internal ScenarioCommandBase GetSolidModel() => activeCommand;

    internal ScenarioCommandBase GetSelectedObject() => activeCommand;

    internal ScenarioCommandBase GetDrawingPlane() => activeCommand;

    internal ScenarioCommandBase GetCurCompo() => activeCommand;

    /// <summary>
    /// The panel items of the running tool (none when no tool runs); the views read from them how
    /// to draw and pick (draw mode, last point, selection).
    /// </summary>
    internal IEnumerable<object> GetItems()
    {
        return activeCommand == null ? Enumerable.Empty<object>() : activeCommand.GetItems().Cast<object>();
    }

    internal IEnumerable<object> Reason() => GetItems();

    /// <summary>The property items the views list for this host: those of the running tool.</summary>
    public IEnumerable<Dialogs.IPropertyItem> GetProperties()
    {
        return activeCommand == null ? Enumerable.Empty<Dialogs.IPropertyItem>() : activeCommand.GetItems();
    }

    /// <summary>Stops the running tool: its own reset drops what it holds open, and the steps it made are closed.</summary>
    internal void Reset()
    {
        if (activeCommand != null)
        {
            activeCommand.ResetState();
            CloseSteps(activeCommand);
            activeCommand = null;
        }
        Refresh();
    }

    /// <summary>The drawing's lists are about to be rebuilt: no tool may keep working on them.</summary>
    internal void RegisterSheet(object sheet)
    {
        Reset();
    }

    internal void RefreshLists() => Refresh();

    #endregion

    #region Refreshing

    internal void MarkDirty()
    {
        dirty = true;
    }

    internal void Refresh()
    {
        MarkDirty();
        OnRefresh();
        if (dirty)
        {
            dirty = false;
            changeProperties?.Invoke(this, new ItemsChangedArgs(null));
        }
    }

    internal virtual void OnRefresh()
    {
    }

    #endregion

    #region Windows

    /// <summary>
    /// Binds every tool command to the window, so its buttons and keys reach the tools through
    /// this host. The first window attached starts the host.
    /// </summary>
    internal void Attach(Control control, bool withHistory)
    {
        if (control == null || controls.Contains(control))
        {
            return;
        }
        if (controls.Count == 0)
        {
            OnAttaching();
        }
        controls.Add(control);
        int first = control.CommandBindings.Count;
        BindControl(control, withHistory);
        bindings[control] = control.CommandBindings.OfType<CommandBinding>().Skip(first).ToArray();
        control.Unloaded += DetachOnUnload;
    }

    private void DetachOnUnload(object sender, System.Windows.RoutedEventArgs e) => Detach((Control)sender);

    internal void Register(Control control, bool withHistory) => Attach(control, withHistory);

    internal void Refresh(Control control, bool withHistory) => Attach(control, withHistory);

    internal void Detach(Control control)
    {
        if (!controls.Remove(control))
        {
            return;
        }
        // Every binding the host added goes (undo and redo too), so that a window then attached to another model's
        // host (a model replaced by Open) reaches that host only.
        foreach (CommandBinding binding in bindings[control])
        {
            control.CommandBindings.Remove(binding);
        }
        bindings.Remove(control);
        control.Unloaded -= DetachOnUnload;
        if (controls.Count == 0)
        {
            OnDetaching();
        }
    }

    protected virtual void OnAttaching()
    {
    }

    protected virtual void OnDetaching()
    {
        Reset();
    }

    internal virtual void BindControl(Control control, bool withHistory)
    {
        foreach (ICommand command in GetBoundCommands().Distinct())
        {
            control.CommandBindings.Add(new CommandBinding(command, Object_Undo, Object_CanUndo));
        }
    }

    /// <summary>The tools' commands, and OneStep, which the running tool takes whatever it is.</summary>
    private IEnumerable<ICommand> GetBoundCommands()
    {
        return commands.SelectMany(c => c.GetCommands() ?? new ICommand[0]).Concat(new ICommand[] { ComOneStep.OneStep });
    }

    /// <summary>Asks the tools whether the command can run (bound for every tool command, undo and redo too).</summary>
    protected void Object_CanUndo(object sender, CanExecuteRoutedEventArgs e)
    {
        CommandState state = new CommandState(null, e.Command, e.Parameter, false);
        OnCanExecuteCommand(state);
        e.CanExecute = state.GetEnabled();
        e.Handled = true;
    }

    /// <summary>Runs the command on the tools (bound for every tool command, undo and redo too).</summary>
    protected void Object_Undo(object sender, ExecutedRoutedEventArgs e)
    {
        CommandState state = new CommandState(null, e.Command, e.Parameter, false);
        OnExecuteCommand(state);
        e.Handled = state.GetEnabled();
    }

    #endregion

    #region Commands

    /// <summary>
    /// The running tool answers first; only when it leaves the command disabled is another tool
    /// asked, and the first that can run it enables it. OneStep is enabled while a tool runs: the
    /// windows send it before they change what the tool works on, and the tool's answer to it says
    /// whether the tool goes on.
    /// </summary>
    internal virtual void OnCanExecuteCommand(CommandState state)
    {
        if (activeCommand != null)
        {
            activeCommand.UpdateCommandState(state);
            if (state.GetCommand() == ComOneStep.OneStep)
            {
                state.SetEnabled(true);
            }
        }
        if (state.GetEnabled())
        {
            return;
        }
        foreach (ScenarioCommandBase command in commands)
        {
            if (command != activeCommand && command.CanExecuteCommand(state))
            {
                state.SetEnabled(true);
                state.SetKeepOpen(true);
                return;
            }
        }
    }

    /// <summary>
    /// Runs the command on the running tool, or on the first tool that can take it (which then
    /// replaces the running one). A tool stays running while it answers Continue, and a call of it that moved the
    /// history tells the history's watchers, so what it made is drawn. A tool that throws is stopped: the steps of
    /// that call are rolled back and those of its earlier calls closed.
    /// </summary>
    internal virtual CommandResult OnExecuteCommand(CommandState state)
    {
        CommandResult result = CommandResult.None;
        ScenarioCommandBase command = activeCommand;
        int start = context != null ? context.GetCurrentIndex() : 0;
        try
        {
            if (command != null)
            {
                result = Run(command, state);
            }
            if (!state.GetEnabled())
            {
                foreach (ScenarioCommandBase candidate in commands)
                {
                    if (candidate != command && candidate.CanExecuteCommand(state))
                    {
                        if (activeCommand != null)
                        {
                            activeCommand.ResetState();
                            CloseSteps(activeCommand);
                            activeCommand = null;
                        }
                        command = candidate;
                        state.SetEnabled(true);
                        result = Run(candidate, state);
                        break;
                    }
                }
            }
        }
        catch
        {
            activeCommand = null;
            if (context != null && context.GetCurrentIndex() != start)
            {
                context.RollbackTo(start);
            }
            CloseSteps(command);
            result = CommandResult.Cancel;
        }
        if (activeCommand != null && context != null && context.GetCurrentIndex() != start)
        {
            context.NotifyChanged();
        }
        Refresh();
        return result;
    }

    private CommandResult Run(ScenarioCommandBase command, CommandState state)
    {
        if (command != activeCommand)
        {
            activeStart = context != null ? context.GetCurrentIndex() : 0;
        }
        CommandResult result = command.ExecuteCommand(state);
        if (result == CommandResult.Continue)
        {
            activeCommand = command;
        }
        else
        {
            if (command == activeCommand)
            {
                activeCommand = null;
            }
            CloseSteps(command);
        }
        return result;
    }

    /// <summary>
    /// Closes the steps of a tool that stops, as the tools do not commit themselves: when the history position moved
    /// since the tool started, a stop point named after the tool ends them (undo reaches it, and the history's Changed
    /// has the views built again).
    /// </summary>
    private void CloseSteps(ScenarioCommandBase command)
    {
        if (command != null && context != null && context.GetCurrentIndex() != activeStart)
        {
            context.CommitStep(command.ToString());
        }
    }

    #endregion
}
