/*
 * Provides a window for browsing and adding help entries that match a list of keywords. Lookups
 * run across a set of help files, while new entries go into one target file. LoadHelps asks each
 * file for helps matching the current keywords. It builds a view for each text, media or link help
 * and an editor panel for each distinct file editor. Each Add handler opens a modal dialog seeded
 * with the current keywords. If the dialog is accepted, the handler appends the new entry to the
 * target file, saves that file to its zip and reloads. Child views receive Reload as their refresh
 * callback.
 */
namespace App.Views;

using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PrilaFens;
using PrilaFens.DB_SettingsData;
using static PrilaFens.WinMain;

public sealed partial class HelpEditorWindow : Window
{	private IEnumerable<DBFile> helpFiles;
	/// <summary>
	/// The only file that the Add handlers write to and save.
	/// </summary>
	private DBFile_Solid targetFile;
	/// <summary>
	/// Bound to KeywordsGrid, so user edits in the grid affect the next LoadHelps.
	/// </summary>
	private ObservableCollection<FileItem> keywords = [];
	internal HelpEditorWindow(DBFile_Solid target, IEnumerable<DBFile> files, params string[] names)
	{
		this.InitializeComponent();
		targetFile = target;
		helpFiles = files;
		SetKeywords(names);
		KeywordsGrid.ItemsSource = keywords;
		_ = this.Reload();
	}
	/// <summary>
	/// Replaces the keyword list but does not refresh the panels, so callers must call Reload
	/// afterwards.
	/// </summary>
	internal void SetKeywords(string[] names)
	{
		keywords.Clear();
		foreach (string name in names)
		{
			keywords.Add(new(name));
		}
	}
	private void ClearKeywords_Click(object sender, RoutedEventArgs e)
	{
		keywords.Clear();
		_ = Reload();
	}
	/// <summary>
	/// Rebuilds both panels from scratch on each call, so a repeated call does not duplicate views.
	/// </summary>
	internal void LoadHelps(object sender, RoutedEventArgs e)
	{
		HelpsPanel.Children.Clear();
		EditorsPanel.Children.Clear();
		string[] selected = keywords.Select(item => item.Name).ToArray();
		// Pairs each help with the file it came from, so views and editors know their source file.
		var helps = helpFiles.SelectMany(file => file.FindHelps(selected).Select(help => (FileID: file, DBD_Help: help)));
		// The set keeps one entry per distinct editor, so a file with several matching helps gets
		// a single panel.
		HashSet<DBEditor?> editors = [];
		foreach (var entry in helps)
		{
			editors.Add(entry.FileID.Editor);
			// Help types other than these three add no view, but their file's editor has already
			// been recorded.
			switch (entry.DBD_Help)
			{
				case DBDH_Text text:
				{
					HelpsPanel.Children.Add(new EntryEditor(entry.FileID, text, Reload));
					break;
				}
				case DBDH_Media media:
				{
					HelpsPanel.Children.Add(new MediaPlayerView(entry.FileID, media, Reload));
					break;
				}
				case DBDH_Link link:
				{
					HelpsPanel.Children.Add(new LinkHelpDialog(entry.FileID, link, Reload));
					break;
				}
			}
		}
		foreach (DBEditor? editor in editors)
		{
			var title = new TextBlock()
			{
				Text = editor.Title,
				FlowDirection = FlowDirection.RightToLeft,
				ToolTip = editor.Description
			};
			EditorsPanel.Children.Add(title);
			EditorsPanel.Children.Add(new DbEditorPanel(editor));
		}
	}
	/// <summary>
	/// Always returns true, after running LoadHelps with no sender or event arguments.
	/// </summary>
	internal bool Reload()
	{
		LoadHelps(null, null);
		return true;
	}
	private void AddText_Click(object? sender, RoutedEventArgs e)
	{
		string[] names = keywords.Select(item => item.Name).ToArray();
		global::Views.NoteEditorWindow dialog = new(StringDecoder.GetString(994807991), null, WinMain.curr_Help, names)
		{
			Owner = this
		};
		_ = dialog.ShowDialog();
		string[]? items = dialog.GetTagNames();
		// An entry is stored only when the dialog was saved, has at least one tag and has
		// non-empty note content.
		if (dialog.saved && items.Length != 0 && dialog.GetNoteXaml().Length != 0)
		{
			targetFile.AddData(new DBDH_Text(items, dialog.GetNoteXaml(), dialog.GetTitle()));
			// The whole target file is written back to its zip at once, before the panels are
			// rebuilt.
			ZipSerializer.SaveToZip(targetFile.path, targetFile.innerFileName, targetFile);
			_ = Reload();
		}
	}
	private void AddMedia_Click(object? sender, RoutedEventArgs e)
	{
		string[] names = keywords.Select(item => item.Name).ToArray();
		RecordingWindow dialog = new(StringDecoder.GetString(994809130), string.Empty, 0, 0, false, WinMain.curr_Help, names)
		{
			Owner = this
		};
		_ = dialog.ShowDialog();
		string[]? files = dialog.GetFileNames();
		if (dialog.Accepted && files.Length != 0 && dialog.SelectedFile != null)
		{
			DBDH_Media media = new(files, dialog.DisplayPath, dialog.GetStartSeconds(), dialog.GetEndSeconds(), dialog.AudioOnly, dialog.GetNameText());
			// Times are clamped so start is at least zero and end is never before start; for
			// example, start 5 and end 3 become 5 and 5.
			if (media.TimeStart < 0)
			{
				media.TimeStart = 0;
			}
			if (media.TimeEnd < media.TimeStart)
			{
				media.TimeEnd = media.TimeStart;
			}
			targetFile.AddData(media);
			ZipSerializer.SaveToZip(targetFile.path, targetFile.innerFileName, targetFile);
			_ = Reload();
		}
	}
	private void AddAudio_Click(object? sender, RoutedEventArgs e)
	{
		string[] names = keywords.Select(item => item.Name).ToArray();
		// Differs from AddMedia_Click only in its dialog title string and in passing true for the
		// audio-only flag.
		RecordingWindow dialog = new(StringDecoder.GetString(994809150), string.Empty, 0, 0, true, WinMain.curr_Help, names)
		{
			Owner = this
		};
		_ = dialog.ShowDialog();
		string[]? files = dialog.GetFileNames();
		if (dialog.Accepted && files.Length != 0 && dialog.SelectedFile != null)
		{
			DBDH_Media media = new(files, dialog.DisplayPath, dialog.GetStartSeconds(), dialog.GetEndSeconds(), dialog.AudioOnly, dialog.GetNameText());
			if (media.TimeStart < 0)
			{
				media.TimeStart = 0;
			}
			if (media.TimeEnd < media.TimeStart)
			{
				media.TimeEnd = media.TimeStart;
			}
			targetFile.AddData(media);
			ZipSerializer.SaveToZip(targetFile.path, targetFile.innerFileName, targetFile);
			_ = Reload();
		}
	}
	private void AddLink_Click(object sender, RoutedEventArgs e)
	{
		string[] names = keywords.Select(item => item.Name).ToArray();
		EntryEditDialog dialog = new(StringDecoder.GetString(994809138), StringDecoder.GetString(994809287), WinMain.curr_Help, names)
		{
			Owner = this
		};
		_ = dialog.ShowDialog();
		string[] items = dialog.GetItemNames();
		// A link is added only when the dialog was accepted, has at least one item name and has a
		// non-empty description.
		if (dialog.DialogAccepted && items.Length != 0 && dialog.GetDescription().Length > 0)
		{
			targetFile.AddData(new DBDH_Link(items, dialog.GetDescription(), dialog.GetTitle()));
			ZipSerializer.SaveToZip(targetFile.path, targetFile.innerFileName, targetFile);
			_ = Reload();
		}
	}
}
