using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	/// <summary>
	/// The property panel's editor of an arc entity's layout mode (LayoutInfo): a choice among
	/// every mode (LayoutInfo.GetAll), bound two-way through SelectedItem.
	/// </summary>
	public sealed class LayoutInfoEditor : UserControl
	{
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(LayoutInfoEditor), new FrameworkPropertyMetadata(null)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		public LayoutInfoEditor()
		{
			ComboBox choices = new ComboBox { ItemsSource = LayoutInfo.GetAll() };
			choices.SetBinding(ComboBox.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });
			Content = choices;
		}

		public object SelectedItem
		{
			get => GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}
	}
}
