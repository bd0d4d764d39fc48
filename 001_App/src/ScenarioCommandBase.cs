/*
 * Base for scenario commands that expose a property list and command handlers. MarkDirty and
 * Refresh pass the work to the host ToolContext when there is one. Without a host, the class keeps
 * its own dirty flag, and RaiseChanges sends the current GetItems result to changeProperties
 * subscribers. Subclasses supply the command logic and the items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Dialogs;

internal abstract class ScenarioCommandBase : IPropertyEntryList
{
    private bool _dirty;
    protected Snapshot UndoSnapshot;
    protected Snapshot RedoSnapshot;
    protected EditSession EditContext;
    private ToolContext _host;
    private readonly object _eventLock = new object();

    internal abstract bool CanExecuteCommand(CommandState state);
    internal abstract void UpdateCommandState(CommandState state);
    internal abstract CommandResult ExecuteCommand(CommandState state);
    internal abstract IEnumerable<ICommand> GetCommands();

    protected ScenarioCommandBase(ToolContext host, EditSession context)
    {
        _host = host;
        _dirty = false;
        EditContext = context;
    }

    internal event EventHandler<ItemsChangedArgs> changeProperties;

    event EventHandler<ItemsChangedArgs> IPropertyEntryList.changeProperties
    {
        add
        {
            // Subscribing and unsubscribing through the interface lock one private object, so the
            // two cannot interleave.
            lock (_eventLock)
            {
                changeProperties += value;
            }
        }
        remove
        {
            lock (_eventLock)
            {
                changeProperties -= value;
            }
        }
    }

    internal EditSession GetContext()
    {
        return EditContext;
    }

    internal virtual void ResetState()
    {
        ResetCore();
    }

    /// <summary>
    /// With a host, the host handles the refresh. Without one, changes are raised at once.
    /// </summary>
    internal void Refresh()
    {
        MarkDirty();
        if (_host != null)
        {
            _host.Refresh();
            return;
        }
        RaiseChanges();
    }

    protected void MarkDirty()
    {
        // With a host, the local dirty flag is never set.
        if (_host != null)
        {
            _host.MarkDirty();
            return;
        }
        _dirty = true;
    }

    internal void RaiseChanges()
    {
        // The event fires only when the flag is set and there are subscribers. With no
        // subscribers, the flag stays set until a later call.
        if (_dirty && changeProperties != null)
        {
            changeProperties(this, new ItemsChangedArgs(GetItems()));
            _dirty = false;
        }
    }

    internal ToolContext GetHost()
    {
        return _host;
    }

    internal virtual void ResetCore()
    {
    }

    IEnumerable<IPropertyEntry> IPropertyEntryList.GetProperties()
    {
        return GetItems();
    }

    internal virtual IEnumerable<IPropertyEntry> GetItems()
    {
        return new IPropertyEntry[0];
    }
}
