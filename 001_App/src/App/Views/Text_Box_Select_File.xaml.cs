/*
 * Runs a file-path field whose bindable Text dependency property is mirrored into an inner text
 * box. A change to Text raises TextChanged, and the handler copies the value into the box; typing
 * in the box writes back to Text. Inequality checks stop each copy from bouncing back. Browse sets
 * Text from a file dialog, which flows to the box and any binding.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	public sealed partial class FilePathBox : UserControl
	{
		/// <summary>
		/// Defaults to an empty string, binds two-way by default and pushes to the source on every
		/// change rather than on lost focus.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(StringDecoder.GetString(994807991), typeof(string), typeof(FilePathBox), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(FilePathBox.OnTextPropertyChanged))
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		public FilePathBox()
		{
			this.InitializeComponent();
			this.TextChanged += new PropertyChangedEventHandler(this.OnTextChanged);
			this.PathTextBox.TextChanged += new TextChangedEventHandler(this.PathTextBox_TextChanged);
		}

		private void OnTextChanged(object b, PropertyChangedEventArgs e)
		{
			// A null Text leaves the box as it is. When the values already match, nothing is set,
			// so the box's own TextChanged does not loop back.
			if (this.Text != null && this.PathTextBox.Text != this.Text)
			{
				this.PathTextBox.Text = this.Text;
			}
		}

		private void PathTextBox_TextChanged(object b, TextChangedEventArgs e)
		{
			if (this.Text != this.PathTextBox.Text)
			{
				this.Text = this.PathTextBox.Text;
			}
		}

		public string Text
		{
			get
			{
				return (string)base.GetValue(FilePathBox.TextProperty);
			}
			set
			{
				base.SetValue(FilePathBox.TextProperty, value);
			}
		}

		public event PropertyChangedEventHandler TextChanged;

		private static void OnTextPropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
		{
			FilePathBox filePathBox = b as FilePathBox;
			if (filePathBox.TextChanged != null)
			{
				filePathBox.TextChanged(filePathBox, new PropertyChangedEventArgs(StringDecoder.GetString(994807991)));
			}
		}

		private void BrowseButton_Click(object b, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
			{
				Filter = StringDecoder.GetString(994815448),
				Multiselect = false,
				AddExtension = true,
				CheckFileExists = true,
				CheckPathExists = true
			};
			bool? dialog = openFileDialog.ShowDialog();
			bool value = dialog.Value;
			if (value)
			{
				// Going through Text updates the inner box and the bound source in one step.
				this.Text = openFileDialog.FileName;
			}
		}
	}
}
