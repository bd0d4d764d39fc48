using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// A command of a list dialog's toolbar (add, remove ...): its text, its picture, and the action
/// it runs on the selected entries. The dialog binds a routed command to OnExecuted and OnCanExecute, with the
/// selection as the command parameter.
/// </summary>
internal sealed class ItemCommand
{
    private readonly CalcerDescriptor descriptor;
    private readonly Action<IEnumerable> action;
    private readonly string imageName;
    private readonly Func<IEnumerable, bool> canExecute;
    private readonly string category;

    internal ItemCommand(CalcerDescriptor descriptor, Action<IEnumerable> action, string imageName, Func<IEnumerable, bool> canExecute, string category)
    {
        this.descriptor = descriptor;
        this.action = action;
        this.imageName = imageName;
        this.canExecute = canExecute;
        this.category = category;
    }

    internal CalcerDescriptor GetTarget() => descriptor;

    internal string GetTitle() => descriptor?.Title ?? string.Empty;

    internal string GetName() => imageName ?? string.Empty;

    /// <summary>
    /// The group the command is shown in on the toolbar.
    /// </summary>
    internal string GetGroup() => category ?? string.Empty;

    internal void OnExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        action?.Invoke(ToItems(e.Parameter));
    }

    internal void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = action != null && (canExecute == null || canExecute(ToItems(e.Parameter)));
    }

    /// <summary>
    /// The selection as a list: a list as it is, one entry as a list of one, nothing as empty.
    /// </summary>
    private static IEnumerable ToItems(object parameter)
    {
        if (parameter == null)
        {
            return new object[0];
        }
        if (parameter is IEnumerable items && !(parameter is string))
        {
            return items.Cast<object>().ToArray();
        }
        return new[] { parameter };
    }
}
