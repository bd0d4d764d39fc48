using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	/// <summary>
	/// The property panel's editor of a report paragraph's alignment: a choice among the
	/// alignments of a document paragraph, bound two-way through SelectedAlignment.
	/// </summary>
	public sealed class ParagraphAlignmentSelector : UserControl
	{
		public static readonly DependencyProperty SelectedAlignmentProperty = DependencyProperty.Register(nameof(SelectedAlignment), typeof(object), typeof(ParagraphAlignmentSelector), new FrameworkPropertyMetadata(null)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		public ParagraphAlignmentSelector()
		{
			ComboBox choices = new ComboBox { ItemsSource = Enum.GetValues(typeof(Aspose.Words.ParagraphAlignment)) };
			choices.SetBinding(ComboBox.SelectedItemProperty, new Binding(nameof(SelectedAlignment)) { Source = this, Mode = BindingMode.TwoWay });
			Content = choices;
		}

		public object SelectedAlignment
		{
			get => GetValue(SelectedAlignmentProperty);
			set => SetValue(SelectedAlignmentProperty, value);
		}
	}
}
