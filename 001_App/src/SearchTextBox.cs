using System;
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// A search box of a filter panel: Enter runs the primary action (select what matches), Escape
/// the secondary one (select what does not).
/// </summary>
internal sealed class SearchTextBox : TextBox
{
    private Action primary;
    private Action secondary;

    internal void SetPrimaryAction(Action action) => primary = action;

    internal void SetSecondaryAction(Action action) => secondary = action;

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Enter && primary != null)
        {
            primary();
            e.Handled = true;
            return;
        }
        if (e.Key == Key.Escape && secondary != null)
        {
            secondary();
            e.Handled = true;
            return;
        }
        base.OnKeyDown(e);
    }
}
