using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	/// <summary>
	/// The property panel's editor of a state value (StateHolder2) or a range value (RangeState): the value carries no members
	/// to edit, so the editor holds it (two-way, as the panel binds it) and shows its text.
	/// </summary>
	public sealed class StateHolderEditor : UserControl
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(object), typeof(StateHolderEditor), new FrameworkPropertyMetadata(null, OnValueChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		private readonly TextBlock text = new TextBlock();

		public StateHolderEditor()
		{
			Content = text;
		}

		public object Value
		{
			get => GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((StateHolderEditor)d).text.Text = e.NewValue?.ToString();
		}
	}
}
