namespace App.Views
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Runtime;
	using System.ComponentModel;
	using System.Windows.Markup;
				   


	public sealed class TextInputControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		#region Fields
		public static readonly DependencyProperty DaTextProperty = DependencyProperty.Register(StringDecoder.GetString(994808648), typeof(string), typeof(TextInputControl), new FrameworkPropertyMetadata(string.Empty));
		internal TextBox editorTextBox;
		private bool _contentLoaded;
		#endregion
		public TextInputControl()
		{
			InitializeComponent();
			Binding bind = new Binding(StringDecoder.GetString(994807991));
			bind.Source = editorTextBox;
			bind.Mode = BindingMode.TwoWay;
			bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

			SetBinding(DaTextProperty, bind);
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

		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent() {
			if (_contentLoaded) {
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocater = new System.Uri(StringDecoder.GetString(994808671), System.UriKind.Relative);
			
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
			if (connectionId == 1) {
				this.editorTextBox = ((System.Windows.Controls.TextBox)(target));
				return;
			}
			this._contentLoaded = true;
		}
	}
}
