/*
 * Shows one language entry from a database file with its title, description, group and colour, and
 * lets the user edit or delete it. The internal constructor fills the controls and builds a fixed
 * palette. The click handlers change the shared language object, save the file and then call the
 * edited callback so the caller can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using PrilaFens;
using PrilaFens.DB_SettingsData;

namespace App.Views
{

	/// <summary>
	/// Interaction logic for LanguageEntryControl.xaml
	/// </summary>
	public sealed partial class LanguageEntryControl : UserControl
	{
		#region Fields

		private DBFile dbFile;

		private DBD_Language language;

		/// <summary>
		/// Called after each successful save; its bool result is ignored here.
		/// </summary>
		private Func<bool> onEdited;

		#endregion // Fields

		#region Constructors

		public LanguageEntryControl() : base()
		{
			this.InitializeComponent();
		}

		internal LanguageEntryControl(DBFile file, DBD_Language language, Func<bool> edited) : base()
		{
			this.InitializeComponent();

			this.onEdited = edited;
			this.dbFile = file;
			this.language = language;
			this.TitleText.Text = language.Title;
			this.DescriptionText.Text = language.Description;
			this.GroupText.Text = language.Group;

			this.ColorChooser.AvailableColorsSortingMode = ColorSortingMode.HueSaturationBrightness;

			System.Collections.ObjectModel.ObservableCollection<ColorItem> _Colors = new System.Collections.ObjectModel.ObservableCollection<ColorItem>();
			// Each channel steps through 0, 83, 166 and 249, because the next step, 332, is past
			// 256. That gives 4×4×4 = 64 palette colours, each named by its three channel values.
			for (int i = 0; i <= 256; i += 83)
			{
				for (int j = 0; j <= 256; j += 83)
				{
					for (int k = 0; k <= 256; k += 83)
					{
						_Colors.Add(new ColorItem(new System.Windows.Media.Color?(System.Windows.Media.Color.FromRgb(((i >= 256) ? ((byte)255) : ((byte)i)), ((j >= 256) ? ((byte)255) : ((byte)j)), ((k >= 256) ? ((byte)255) : ((byte)k)))), i.ToString() + StringDecoder.GetString(994836406) + j.ToString() + StringDecoder.GetString(994836406) + k.ToString()));
					}
				}
			}
			this.ColorChooser.AvailableColors = _Colors;
			this.ColorChooser.SelectedColor = new System.Windows.Media.Color?(language.Color);
			this.EditorInfoText.Text = file.Editor.Title;
			this.EditorInfoText.ToolTip = file.Editor.Description;

			// Entries from a different editor than the current one cannot be edited or deleted.
			if (file.Editor.ID != WinMain.editor.ID)
			{
				this.EditButton.IsEnabled = false;
				this.DeleteButton.IsEnabled = false;
			}
		}

		#endregion // Constructors

		#region Methods

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			// Deletion works only for DBFile_Solid files, and only after the user confirms with
			// OK.
			DBFile_Solid solid = this.dbFile as DBFile_Solid;

			if (solid != null && System.Windows.MessageBox.Show(StringDecoder.GetString(994806655), StringDecoder.GetString(994804196), MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
			{
				solid.RomoveData(this.language);
				dbFile.Save();

				onEdited();
			}
		}

		private void EditButton_Click(object sender, RoutedEventArgs e)
		{
			// The dialog is prefilled with the current values, and the colour is rebuilt from its
			// separate ARGB parts.
			ColorPickerWindow dialog = new ColorPickerWindow(this.language.Title, this.language.Description, this.language.Group, System.Windows.Media.Color.FromArgb(this.language.ColorA, this.language.ColorR, this.language.ColorG, this.language.ColorB), this.language.Guid);
			dialog.Owner = Window.GetWindow(this);
			dialog.ShowDialog();

			// Changes apply only when the dialog is confirmed and the title is not empty.
			if (dialog.isConfirmed && dialog.primaryTextBox.Text.Length > 0)
			{
				this.language.Title = dialog.primaryTextBox.Text;
				this.language.Description = dialog.secondaryTextBox.Text;
				this.language.Group = dialog.tertiaryTextBox.Text;
				this.language.Color = dialog.colorPicker.SelectedColor.Value;
				dbFile.Save();

				onEdited();
			}
		}

		#endregion // Methods
	}
}
