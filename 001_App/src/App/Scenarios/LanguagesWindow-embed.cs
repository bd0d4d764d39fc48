/*
 * Lists every language that a set of database files holds for one item key, along with the editors
 * of the files that hold them, and lets the user edit or create that language in one writable
 * file. Refresh rebuilds both panels from scratch by calling RefreshLists. It is also passed to
 * each LanguageRow, so a row can trigger the rebuild. The Edit button looks only in solidFile: if
 * that file has a language for the key, the language is edited in place; if not, a new one is
 * created from the item's details. Either path saves the file and then refreshes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PrilaFens.DB_SettingsData;

namespace App.Scenarios
{
	public sealed partial class LanguagesWindow : Window
	{
		/// <summary>
		/// Files searched for languages of itemKey, enumerated again on every refresh.
		/// </summary>
		private readonly System.Collections.Generic.IEnumerable<DBFile> files;

		/// <summary>
		/// Only this file is read and written by the Edit button.
		/// </summary>
		private readonly DBFile_Solid solidFile;

		private readonly string itemKey;

		private readonly ItemDetails item;

		internal LanguagesWindow(DBFile_Solid solid, System.Collections.Generic.IEnumerable<DBFile> allFiles, string key, ItemDetails details)
		{
			InitializeComponent();
			solidFile = solid;
			files = allFiles;
			itemKey = key;
			item = details;
			keyText.Text = key;
			Refresh();
		}

		internal void RefreshLists(object sender, RoutedEventArgs args)
		{
			// Clearing both panels first keeps repeated refreshes from stacking duplicate rows and
			// headers.
			languagesPanel.Children.Clear();
			editorsPanel.Children.Clear();
			// Pairs each file with each language it returns for the key. A file with none adds no
			// row, and a file with two adds two rows.
			var entries = from file in files
			              from language in file.FindLanguages(itemKey)
			              select (file, language);
			// The set collapses an editor shared by several files into one header, by DBEditor
			// equality.
			var editors = new System.Collections.Generic.HashSet<DBEditor>();
			foreach ((DBFile, DBD_Language) entry in entries)
			{
				editors.Add(entry.Item1.Editor);
				languagesPanel.Children.Add(new LanguageRow(entry.Item1, entry.Item2, Refresh));
			}
			TextBlock header;
			foreach (var editor in editors)
			{
				header = new TextBlock();
				header.Text = editor.Title;
				header.FlowDirection = FlowDirection.RightToLeft;
				header.ToolTip = editor.Description;
				editorsPanel.Children.Add(header);
				editorsPanel.Children.Add(new EditorInfo(editor));
			}
		}

		/// <summary>
		/// The bool result lets this method be handed to LanguageRow as a callback.
		/// </summary>
		internal bool Refresh()
		{
			RefreshLists(null, null);
			return true;
		}

		private void EditButton_Click(object sender, RoutedEventArgs args)
		{
			// Only the first match is edited. A null result means solidFile has no language for
			// the key yet, so the else branch creates one.
			var language = solidFile.FindLanguages(itemKey).FirstOrDefault();
			if (language != null)
			{
				var dialog = new LanguageEditDialog(language.Title, language.Description, language.Group, Color.FromArgb(language.ColorA, language.ColorR, language.ColorG, language.ColorB), language.Guid);
				dialog.ShowDialog();
				// An empty title counts as cancel. Only title, description and group are written
				// back.
				if (dialog.IsConfirmed && dialog.TitleBox.Text.Length > 0)
				{
					language.Title = dialog.TitleBox.Text;
					language.Description = dialog.DescriptionBox.Text;
					language.Group = dialog.GroupTextBox.Text;
					solidFile.Save();
					Refresh();
				}
			}
			else
			{
				// Defaults to Transparent when the item has no colour. Tuple items 2 to 5 feed
				// FromArgb as A, R, G, B.
				Color color = Colors.Transparent;
				var itemColor = item.GetColor();
				if (itemColor != null)
				{
					color = Color.FromArgb(itemColor.Value.Item2, itemColor.Value.Item3, itemColor.Value.Item4, itemColor.Value.Item5);
				}
				string title = item.Title, description = item.GetDescription(), group = item.GetGroup();
				Color initialColor = color;
				Guid guid = item.GetKey().GetGuid();
				var dialog = new LanguageEditDialog(title, description, group, initialColor, guid.ToString());
				dialog.ShowDialog();
				if (dialog.IsConfirmed && dialog.TitleBox.Text.Length > 0)
				{
					Color selected = dialog.ColorSelector.SelectedColor.Value;
					solidFile.AddData(new DBD_Language(item.GetKey().GetGuid().ToString(), dialog.TitleBox.Text, dialog.DescriptionBox.Text, dialog.GroupTextBox.Text, selected.A, selected.R, selected.G, selected.B));
					// Saved through DBFileWriter with the file's path and inner name, not through
					// solidFile.Save as in the edit branch.
					DBFileWriter.Save(solidFile.path, solidFile.innerFileName, solidFile);
					Refresh();
				}
			}
		}
	}
}
