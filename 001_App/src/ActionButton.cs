/*
 * A WPF button that runs the ActionDaX stored in its ActionFunc dependency property when clicked,
 * and raises ActionChanged whenever the dependency-property system reports a new value for that
 * property.
 */
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DaDB.UI;

public sealed class ActionButton : Button
{
	/// <summary>
	/// The property is registered with a null default, so a new button does nothing on click until
	/// an action is assigned.
	/// </summary>
	public static readonly DependencyProperty ActionProperty = DependencyProperty.Register(StringDecoder.GetString(994814768), typeof(ActionDaX), typeof(ActionButton), new FrameworkPropertyMetadata(null, OnActionPropertyChanged));

	public ActionDaX ActionFunc
	{
		get
		{
			return (ActionDaX)GetValue(ActionProperty);
		}
		set
		{
			SetValue(ActionProperty, value);
		}
	}

	public event PropertyChangedEventHandler ActionChanged;

	public ActionButton()
	{
		Click += OnClick;
	}

	private void OnClick(object sender, RoutedEventArgs e)
	{
		if (ActionFunc != null)
		{
			ActionFunc.Execute();
		}
	}

	public static void OnActionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		ActionButton button = d as ActionButton;
		button.ActionChanged?.Invoke(button, new PropertyChangedEventArgs(StringDecoder.GetString(994814768)));
	}
}
