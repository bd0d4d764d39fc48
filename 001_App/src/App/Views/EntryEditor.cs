/*
 * Shows one stored rich-text entry from a settings database file and lets the user edit or delete
 * it. The internal constructor fills the title and rich text box from the entry. It shows the
 * file's editor title and description, and disables both buttons when that editor's ID differs
 * from WinMain.editor's. Each button handler changes the shared entry or file, saves the file,
 * then calls the supplied callback so the owner can rebuild its view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PrilaFens;

namespace App.Views
{
    public sealed partial class EntryEditor : UserControl
    {
        private DB_SettingsData.DBFile dbFile;

        private DB_SettingsData.DBDH_Text textData;

        /// <summary>
        /// Runs after each successful save; its bool result is ignored here.
        /// </summary>
        private global::System.Func<bool> refresh;

        public EntryEditor()
        {
            InitializeComponent();
        }

        internal EntryEditor(DB_SettingsData.DBFile file, DB_SettingsData.DBDH_Text text, global::System.Func<bool> onChanged)
        {
            InitializeComponent();
            refresh = onChanged;
            dbFile = file;
            textData = text;
            TitleText.Text = text.Title;
            // BinaryData holds XamlPackage bytes, and loading them over the whole document range
            // replaces any existing content.
            var memoryStream = new System.IO.MemoryStream(text.BinaryData);
            TextRange textRange = new TextRange(ContentBox.Document.ContentStart, ContentBox.Document.ContentEnd);
            textRange.Load(memoryStream, global::System.Windows.DataFormats.XamlPackage);
            memoryStream.Close();
            OwnerText.Text = file.Editor.Title;
            OwnerText.ToolTip = file.Editor.Description;
            if (file.Editor.ID != WinMain.editor.ID)
            {
                EditButton.IsEnabled = false;
                DeleteButton.IsEnabled = false;
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Only DBFile_Solid files allow deletion; for other kinds the click shows no prompt
            // and does nothing.
            var dbd_Solid = dbFile as DB_SettingsData.DBFile_Solid;
            if (dbd_Solid != null && MessageBox.Show("Wil je deze editor weggooien?", "Verwijderen bevestigen", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                dbd_Solid.RomoveData(textData);
                dbFile.Save();
                refresh();
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            string[] keyWords = textData.KeyWords;
            var dialog = new global::Views.NoteEditorWindow(textData.Title, textData.BinaryData, dbFile, keyWords);
            dialog.Owner = Window.GetWindow(this);
            // ShowDialog blocks until the window closes, so the values read below are final.
            dialog.ShowDialog();
            string[] newKeyWords = dialog.GetTagNames();
            // Keep changes only when saved is set and both tags and XAML are non-empty; otherwise
            // the entry is left untouched.
            if (dialog.saved && newKeyWords.Length != 0 && dialog.GetNoteXaml().Length != 0)
            {
                textData.KeyWords = newKeyWords;
                textData.BinaryData = dialog.GetNoteXaml();
                textData.Title = dialog.GetTitle();
                dbFile.Save();
                refresh();
            }
        }
    }
}
