/*
 * A modal note editor. The constructor fills the title box and tag grid, and loads existing note
 * content from bytes in XamlPackage format when bytes are given. After the dialog closes, callers
 * check saved (or IsConfirmed or IF.AUDD.IsAccepted) and read the title, tag names and note
 * through the getters. GetNoteXaml serializes the document in the same format.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PrilaFens;
using PrilaFens.DB_SettingsData;
using static PrilaFens.WinMain;
namespace Views
{
	public sealed partial class NoteEditorWindow : Window, IF.AUDD
	{
		internal bool saved;

		private ObservableCollection<FileItem> tags = new ObservableCollection<FileItem>();

		private PrilaFens.DB_SettingsData.DBFile file;

		internal NoteEditorWindow(string str, byte[] b, DBFile db, params string[] names)
		{

			this.InitializeComponent();
			this.ShowInTaskbar = false;
			file = db;
			this.titleBox.Text = str;
			foreach (string d in names)
			{
				tags.Add(new FileItem(d));
			}

			tagGrid.ItemsSource = tags;

			// Null bytes mean a new, empty note.
			if (b != null)
			{
				MemoryStream MS = new MemoryStream(b);
				TextRange content = new TextRange(noteBox.Document.ContentStart, noteBox.Document.ContentEnd);
				content.Load(MS, DataFormats.XamlPackage);
				MS.Close();
			}



		}

		public bool IsConfirmed()
		{
			return saved;
		}

		bool IF.AUDD.IsAccepted() => IsConfirmed();

		internal string GetTitle()
		{
			return titleBox.Text;
		}

		internal byte[] GetNoteXaml()
		{
			MemoryStream MS = new MemoryStream();
			TextRange content = new TextRange(noteBox.Document.ContentStart, noteBox.Document.ContentEnd);
			content.Save(MS, DataFormats.XamlPackage);
			MS.Close();

			// MemoryStream.ToArray still returns the written bytes after Close.
			return MS.ToArray();

		}

		internal string[] GetTagNames()
		{
			return tags.Select(x => x.Name).ToArray(); ;
		}

		private void SaveClick(object sender, RoutedEventArgs e)
		{
			saved = true;
			this.Close();
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			saved = false;
			this.Close();
		}

	}
}
