/*
 * Shows the help entries that match a list of tags across several help files, and lets the user
 * add text, link, media or clip entries to one writable store. RefreshHelp rebuilds both panels
 * from scratch. It asks each file for helps matching the current tag paths, turns each hit into an
 * entry control for its type, and lists each distinct editor once. Each Add handler opens a modal
 * editor seeded with the current tag names. Only when that dialog is accepted and returns tags and
 * content does the handler append the new entry to solid, save it through DataStore and reload.
 * Entry controls receive ReloadHelp as a callback.
 */
using PrilaFens;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Fluent;
using static PrilaFens.DB_SettingsData;
using static PrilaFens.WinMain;
using System.Collections.ObjectModel;

namespace Views
{
	public sealed partial class HelpEditorWindow : Window
	{

		/// <summary>
		/// Sources searched by RefreshHelp. The sequence is enumerated again on every refresh, so a
		/// lazy sequence is re-evaluated each time.
		/// </summary>
		IEnumerable<DBFile> helpFiles;


		/// <summary>
		/// The store that every Add handler appends to and then saves under its path and
		/// innerFileName.
		/// </summary>
		DBFile_Solid solid;


		/// <summary>
		/// The current tag filter, bound to tagList. Its Path values drive the search and its Name
		/// values seed new entries.
		/// </summary>
		ObservableCollection<FileItem> tags = new ObservableCollection<FileItem>();



		internal HelpEditorWindow(DBFile_Solid solid, IEnumerable<DBFile> giver, params string[] str)
		{
			this.InitializeComponent();
			this.solid = solid;
			this.helpFiles = giver;
			// Tags are loaded before binding and before the first ReloadHelp, so the first refresh
			// already filters by the passed tags.
			LoadTags(str);
			tagList.ItemsSource = tags;
			ReloadHelp();

		}
		/// <summary>
		/// Replaces the tags rather than appending to them. Because tags is the bound
		/// ObservableCollection, tagList updates without rebinding.
		/// </summary>
		internal void LoadTags(string[] str)
		{
			tags.Clear();
			foreach (string d in str)
			{
				tags.Add(new FileItem(d));

			}

		}

		internal void RefreshHelp(object sender, RoutedEventArgs e)
		{
			// Each refresh rebuilds both panels in full; without clearing them first, entries
			// would appear twice.
			helpPanel.Children.Clear();
			editorPanel.Children.Clear();
			string[] str = tags.Select(x => x.Path).ToArray();

			// Pairs each help with the file it came from. For example, two files that each match
			// one help give two (file, help) pairs, in file order.
			IEnumerable<(DBFile, DBD_Help)> mz = helpFiles.SelectMany(b => b.FindHelps(str).Select(c => (b, c)));


			// A HashSet, so an editor shared by several matching files gets one title and card.
			// This depends on how DBEditor defines equality.
			HashSet<DBEditor> editors = new HashSet<DBEditor>();
			foreach ((DBFile xe, DBD_Help el) in mz)
			{
				editors.Add(xe.Editor);

				// A help of any other type adds no entry, but its file's editor is still listed.
				if (el is DBDH_Text es)
				{
					TextHelpEntry dd = new TextHelpEntry(xe, es, ReloadHelp);
					helpPanel.Children.Add(dd);
				}
				else if (el is DBDH_Media es2)
				{
					MediaHelpEntry dd = new MediaHelpEntry(xe, es2, ReloadHelp);
					helpPanel.Children.Add(dd);
				}
				else if (el is DBDH_Link es3)
				{
					LinkHelpEntry dd = new LinkHelpEntry(xe, es3, ReloadHelp);
					helpPanel.Children.Add(dd);
				}

			}
			foreach (DBEditor editor in editors)
			{
				TextBlock textBlock = new TextBlock();
				textBlock.Text = editor.Title;
				textBlock.FlowDirection = FlowDirection.RightToLeft;
				textBlock.ToolTip = editor.Description;
				editorPanel.Children.Add(textBlock);
				EditorInfoCard dd = new EditorInfoCard(editor);
				editorPanel.Children.Add(dd);

			}



		}
		/// <summary>
		/// Always returns true. The bool return type lets the method be passed as the callback that
		/// the entry constructors take.
		/// </summary>
		internal bool ReloadHelp()
		{
			RefreshHelp(null, null);
			return true;
		}

		/// <summary>
		/// After clearing, the search runs with an empty tag array, so what appears depends on how
		/// FindHelps treats no tags.
		/// </summary>
		private void ClearTags(object sender, RoutedEventArgs e)
		{
			tags.Clear();
			ReloadHelp();
		}

		private void AddText(object sender, RoutedEventArgs e)
		{
			// New entries are seeded with tag Name values, while the search uses Path values.
			string[] names = tags.Select(x => x.Name).ToArray();

			NoteEditorWindow _Window2 = new NoteEditorWindow(ResourceStrings.Get(-684936613), null, curr_Help, names);
			_Window2.Owner = this;
			_Window2.ShowDialog();

			// The stored tags come from the dialog rather than from this window's list, so the
			// entry gets whatever the dialog returns.
			string[] pars = _Window2.GetTagNames();
			// The entry is stored only if the dialog was saved, has at least one tag and produced
			// non-empty note bytes; otherwise nothing is saved and the panels are not reloaded.
			if (_Window2.saved)
			{
				if (pars.Length == 0)
				{
					return;
				}
				if (_Window2.GetNoteXaml().Length == 0)
				{
					return;
				}
				solid.AddData(new DBDH_Text(pars, _Window2.GetNoteXaml(), _Window2.GetTitle()));

				// The whole solid store is saved after each add, then reloaded so the new entry
				// shows if it matches the current tags.
				DataStore.SaveFile(solid.path, solid.innerFileName, solid);
				ReloadHelp();
			}


		}

		private void AddLink(object sender, RoutedEventArgs e)
		{
			string[] names = tags.Select(x => x.Name).ToArray();

			LinkEditorWindow window3 = new(ResourceStrings.Get(-684937004), ResourceStrings.Get(-684937013), curr_Help, names);
			window3.Owner = this;
			window3.ShowDialog();


			string[] pars = window3.GetTagNames();
			if (window3.Accepted)
			{
				if (pars.Length == 0)
				{
					return;
				}
				// An empty link is dropped without saving or reloading.
				if (window3.GetLink().Length > 0)
				{
					solid.AddData(new DBDH_Link(pars, window3.GetLink(), window3.GetTitle()));

					DataStore.SaveFile(solid.path, solid.innerFileName, solid);
					ReloadHelp();
				}
			}
		}

		private void AddMedia(object sender, RoutedEventArgs e)
		{

			string[] names = tags.Select(x => x.Name).ToArray();

			// The fifth argument is false here and true in AddClip; apart from the title, it is
			// the only difference between the two handlers.
			AudioRecorder window3 = new(ResourceStrings.Get(-684937044), string.Empty, 0, 0, false, curr_Help, names);
			window3.Owner = this;
			window3.ShowDialog();
			string[] pars = window3.GetFileNames();
			if (window3.DialogAccepted)
			{
				if (pars.Length == 0)
				{
					return;
				}
				if (window3.CurrentFile != null)
				{
					DBDH_Media dBDH_Media = new DBDH_Media(pars, window3.RelativePath, window3.GetStartSeconds(), window3.GetEndSeconds(), window3.IsPlaybackOnly, window3.GetPath());
					// Clamps the range. For example, start -3 and end -5 become 0 and 0, and start
					// 10 with end 4 becomes 10 and 10, so the stored range is never negative or
					// reversed.
					if (dBDH_Media.TimeStart < 0)
					{
						dBDH_Media.TimeStart = 0;
					}

					if (dBDH_Media.TimeEnd < dBDH_Media.TimeStart)
					{
						dBDH_Media.TimeEnd = dBDH_Media.TimeStart;
					}


					solid.AddData(dBDH_Media);




					DataStore.SaveFile(solid.path, solid.innerFileName, solid);
					ReloadHelp();
				}
			}
		}

		private void AddClip(object sender, RoutedEventArgs e)
		{
			string[] names = tags.Select(x => x.Name).ToArray();

			AudioRecorder window3 = new(ResourceStrings.Get(-684937056), string.Empty, 0, 0, true, curr_Help, names);
			window3.Owner = this;
			window3.ShowDialog();
			string[] pars = window3.GetFileNames();
			if (window3.DialogAccepted)
			{
				if (pars.Length == 0)
				{
					return;
				}
				if (window3.CurrentFile != null)
				{
					DBDH_Media dBDH_Media = new DBDH_Media(pars, window3.RelativePath, window3.GetStartSeconds(), window3.GetEndSeconds(), window3.IsPlaybackOnly, window3.GetPath());
					if (dBDH_Media.TimeStart < 0)
					{
						dBDH_Media.TimeStart = 0;
					}

					if (dBDH_Media.TimeEnd < dBDH_Media.TimeStart)
					{
						dBDH_Media.TimeEnd = dBDH_Media.TimeStart;
					}


					solid.AddData(dBDH_Media);




					DataStore.SaveFile(solid.path, solid.innerFileName, solid);
					ReloadHelp();
				}
			}
		}
	}
}
