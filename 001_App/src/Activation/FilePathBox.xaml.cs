/*
 * Text box with a browse button for picking one existing file path. The path is exposed as a Text
 * dependency property that binds two-way by default and updates its source on every change. Text
 * and the inner text box are kept in step in both directions, and the inequality checks on each
 * side stop the two updates from setting each other over and over.
 */
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Activation {
	public sealed partial class FilePathBox : UserControl {
		public FilePathBox() {
			InitializeComponent();
			this.TextChanged += (b, e) => {
				// A null Text is not copied, so the inner box keeps its last content.
				if (Text != null && textBox.Text != Text) {
					textBox.Text = Text;
				}
			};
			textBox.TextChanged += TB_Item_TextChanged;
		}
		// Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty TextProperty
			= DependencyProperty.Register("Text", typeof(string), typeof(FilePathBox),
			new FrameworkPropertyMetadata(string.Empty, (b, e) => {
				var item = b as FilePathBox;
				item.TextChanged?.Invoke(item, new PropertyChangedEventArgs(nameof(Text)));
			}) {
				BindsTwoWayByDefault = true,
				DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});

		public string Text {
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public event PropertyChangedEventHandler TextChanged;

		private void CTRL_Text_Column_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			textBox.HorizontalContentAlignment = this.HorizontalContentAlignment;
		}

		private void CTRL_Text_Column_PropertyChanged_FlowDirection(object sender, PropertyChangedEventArgs e) {
			textBox.FlowDirection = this.FlowDirection;
		}

		private void TB_Item_TextChanged(object sender, TextChangedEventArgs e) {
			if (Text != textBox.Text) { Text = textBox.Text; }
		}

		private void SeleckPathButton_Click(object sender, RoutedEventArgs e) {
			OpenFileDialog op = new OpenFileDialog {
				Filter = Strings.dhu(763029073), Multiselect = false,
				AddExtension = true, CheckFileExists = true, CheckPathExists = true
			};

			// Text is set only when the user confirms a file, and that change then reaches the
			// inner box through TextChanged.
			if (op.ShowDialog().Value == true) {
				Text = op.FileName;
			}
		}
	}
}
