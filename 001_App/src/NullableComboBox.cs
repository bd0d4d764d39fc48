using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// A drop-down list of a row's choices that may also be left empty: when IsNullable is set, the
/// empty choice is offered under NullTitle (shown while nothing is chosen) and Delete or Backspace
/// clears the choice.
/// </summary>
internal sealed class NullableComboBox : ComboBox
{
    public static readonly DependencyProperty IsNullableProperty =
        DependencyProperty.Register(nameof(IsNullable), typeof(bool), typeof(NullableComboBox), new FrameworkPropertyMetadata(false, OnNullChanged));

    public static readonly DependencyProperty NullTitleProperty =
        DependencyProperty.Register(nameof(NullTitle), typeof(string), typeof(NullableComboBox), new FrameworkPropertyMetadata(string.Empty, OnNullChanged));

    public bool IsNullable
    {
        get => (bool)GetValue(IsNullableProperty);
        set => SetValue(IsNullableProperty, value);
    }

    public string NullTitle
    {
        get => (string)GetValue(NullTitleProperty);
        set => SetValue(NullTitleProperty, value);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (IsNullable && (e.Key == Key.Delete || e.Key == Key.Back))
        {
            SelectedItem = null;
            e.Handled = true;
            return;
        }
        base.OnKeyDown(e);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        ShowNullTitle();
    }

    private static void OnNullChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((NullableComboBox)d).ShowNullTitle();
    }

    /// <summary>
    /// With nothing chosen the box names the empty choice in its tooltip.
    /// </summary>
    private void ShowNullTitle()
    {
        ToolTip = IsNullable && SelectedItem == null ? NullTitle : null;
    }
}
