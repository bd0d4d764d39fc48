/*
 * Holds one command entry: display content, an ICommand with its parameter, and two flags, enabled
 * and keep-open. Only those two flags can change after construction, through their setters;
 * content, command and parameter stay as given.
 */
using System.Windows.Input;


internal sealed class CommandState
{
    private object content;
    private ICommand command;
    private object commandParameter;
    private bool enabled;
    private bool keepOpen;

    internal object GetContent()
    {
        return this.content;
    }

    internal ICommand GetCommand()
    {
        return this.command;
    }

    internal object GetCommandParameter()
    {
        return this.commandParameter;
    }

    internal bool GetEnabled()
    {
        return this.enabled;
    }

    internal void SetEnabled(bool b)
    {
        this.enabled = b;
    }

    internal bool GetKeepOpen()
    {
        return this.keepOpen;
    }

    internal void SetKeepOpen(bool b)
    {
        this.keepOpen = b;
    }

    /// <summary>
    /// keepOpen is optional and defaults to false, so callers that pass only four arguments get an
    /// entry with that flag cleared.
    /// </summary>
    internal CommandState(object content, ICommand command, object commandParameter, bool enabled, bool keepOpen = false)
    {
        this.content = content;
        this.command = command;
        this.commandParameter = commandParameter;
        this.enabled = enabled;
        this.keepOpen = keepOpen;
    }
}
