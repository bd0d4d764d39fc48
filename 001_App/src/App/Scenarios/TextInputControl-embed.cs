/*
 * A user control that exposes the text of its inner inputBox as the dependency property DaText.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Scenarios
{
	public sealed partial class TextInputControl : UserControl
	{
		public static readonly DependencyProperty DaTextProperty = DependencyProperty.Register(StringTable.Get(-1281021708),
			typeof(string),
			typeof(TextInputControl),
			new FrameworkPropertyMetadata(string.Empty));

		public TextInputControl()
		{
			InitializeComponent();
			// With a two-way binding updated on PropertyChanged, each keystroke in inputBox
			// reaches DaText, and values set on DaText flow back into the box.
			var binding = new Binding(StringTable.Get(-1281021727))
			{
				Source = inputBox,
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
			this.SetBinding(DaTextProperty, binding);
		}

		public string DaText
		{
			get
			{
				return (string)GetValue(DaTextProperty);
			}
			set
			{
				SetValue(DaTextProperty, value);
			}
		}
	}
}
