using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Views
{
	/// <summary>
	/// Wraps a TextBox and exposes its text as the DaText dependency property for outside bindings.
	/// </summary>
	public sealed partial class TextBindingControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		public TextBindingControl()
		{
			this.InitializeComponent();
			// InitializeComponent must run first so that InputTextBox exists to be the binding
			// target.
			Binding binding = new Binding("DaText");
			binding.Source = this;
			binding.Mode = BindingMode.TwoWay;
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			// Binding the inner box to DaText two-way makes typing update DaText immediately, and
			// setting DaText update the box. Binding DaText from outside leaves this inner
			// binding in place.
			this.InputTextBox.SetBinding(TextBox.TextProperty, binding);
		}

		public static readonly DependencyProperty DaTextProperty = DependencyProperty.Register("DaText", typeof(string), typeof(TextBindingControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string DaText
		{
			get
			{
				return (string)base.GetValue(DaTextProperty);
			}
			set
			{
				base.SetValue(DaTextProperty, value);
			}
		}
	}
}
