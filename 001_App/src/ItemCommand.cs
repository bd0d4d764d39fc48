using System.Collections;
using System.Windows.Input;

/// <summary>
/// Value type, so copies hold their own target and delegates; SetTarget or SetExecute on a copy
/// leaves the registered one unchanged.
/// </summary>
internal struct ItemCommand
{
    private CalcerDescriptor target;

    private string title;

    private string description;

	private string name;

	private System.Action<System.Collections.IEnumerable> execute;

    private System.Func<System.Collections.IEnumerable, bool> canExecute;

    internal ItemCommand(CalcerDescriptor target, System.Action<System.Collections.IEnumerable> execute, string name, System.Func<System.Collections.IEnumerable, bool> canExecute = null, string description = "")
    {
        this.target = target;
        // Title is read once here, so a later SetTarget does not change GetTitle.
        title = target.Title;
        this.execute = execute;
        this.name = name;
        this.canExecute = canExecute;
        this.description = description;
    }

    internal string GetTitle()
    {
        return title;
    }

    internal string GetDescription()
    {
        return description;
    }

	internal string GetName()
    {
        return name;
    }

    public CalcerDescriptor GetTarget()
    {
        return target;
    }

    public void SetTarget(CalcerDescriptor value)
    {
        target = value;
    }

    public System.Action<System.Collections.IEnumerable> GetExecute()
    {
        return execute;
    }

    public void SetExecute(System.Action<System.Collections.IEnumerable> value)
    {
        execute = value;
    }

    internal void OnExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        // Any non-list parameter, including a string or null, reaches execute as null, so execute
        // must accept null.
        var enumerable = e.Parameter as IEnumerable;
        if (enumerable != null)
        {
            execute(enumerable);
        }
        else
        {
            // Throws if execute was never set, since no null check guards it.
            execute(null);
        }
    }

    internal void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        // With no check supplied the command is always enabled.
        if (canExecute != null)
        {
            var enumerable = e.Parameter as IEnumerable;
            if (enumerable != null)
            {
                if (canExecute(enumerable))
                {
                    e.CanExecute = true;
                    // Marking the event handled stops routing to outer bindings for this command.
                    e.Handled = true;
                }
                else
                {
                    e.CanExecute = false;
                    e.Handled = true;
                }
            }
            else if (canExecute(null))
            {
                e.CanExecute = true;
                e.Handled = true;
            }
            else
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }
        else
        {
            e.CanExecute = true;
            e.Handled = true;
        }
    }
}
