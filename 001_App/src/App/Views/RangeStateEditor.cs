using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	/// <summary>
	/// The property panel's editor of a range value (RangeState): the value carries no members
	/// to edit, so the editor holds it (two-way, as the panel binds it) and shows its text.
	/// </summary>
	public sealed class RangeStateEditor : UserControl
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(object), typeof(RangeStateEditor), new FrameworkPropertyMetadata(null, OnValueChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		private readonly TextBlock text = new TextBlock();

		public RangeStateEditor()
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
			((RangeStateEditor)d).text.Text = e.NewValue?.ToString();
		}
	}
}
