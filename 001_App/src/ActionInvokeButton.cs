using System;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Button of a grid cell that runs the bound System.Action on click (the edit button of a collection
/// column, ColumnTemplateBuilder); with no action bound a click does nothing.
/// </summary>
public sealed class ActionInvokeButton : Button
{
    public static readonly DependencyProperty ActionProperty = DependencyProperty.Register(nameof(Action), typeof(Action), typeof(ActionInvokeButton), new FrameworkPropertyMetadata(null));

    public Action Action
    {
        get => (Action)GetValue(ActionProperty);
        set => SetValue(ActionProperty, value);
    }

    protected override void OnClick()
    {
        base.OnClick();
        Action?.Invoke();
    }
}
