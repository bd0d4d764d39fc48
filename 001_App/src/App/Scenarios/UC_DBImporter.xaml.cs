/*
 * Shows one stored text block of a DBFile: its title, its rich content loaded from XamlPackage
 * bytes, and the name and description of its editor. Edit and remove work only when the file's
 * editor matches the current one. Both write to the DBFile, call Save, then call the reUpdate
 * callback supplied by the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PrilaFens.DB_SettingsData;

namespace App.Scenarios {
    public sealed partial class DocumentItemControl : UserControl {
        public DocumentItemControl() {
            InitializeComponent();
        }

        /// <summary>
        /// These fields are filled only by the internal constructor, and the button handlers depend
        /// on them.
        /// </summary>
        private DBFile dBFile;
        private DBDH_Text dBDH_Text;
        private Func<bool> reUpdate;
        internal DocumentItemControl(DBFile _dbfile, DBDH_Text dBDH_Text, Func<bool> reUpdate) {
            InitializeComponent();
            this.reUpdate = reUpdate;
            this.dBFile = _dbfile;
            this.dBDH_Text = dBDH_Text;
            TitleText.Text = dBDH_Text.Title;

            // BinaryData must hold XamlPackage data. Loading it over the whole document range
            // replaces the RichTextBox content.
            System.IO.MemoryStream stream = new System.IO.MemoryStream(dBDH_Text.BinaryData);
            TextRange textrange = new TextRange(this.richTextBox1.Document.ContentStart, this.richTextBox1.Document.ContentEnd);
            textrange.Load(stream, DataFormats.XamlPackage);
            stream.Close();

            EditorText.Text = _dbfile.Editor.Title;
            EditorText.ToolTip = _dbfile.Editor.Description;

            // When the IDs differ, both buttons are disabled, so only the block's own editor can
            // change or remove it.
            if(_dbfile.Editor.ID != PrilaFens.WinMain.editor.ID) {
                EditButton.IsEnabled = false;
                RemoveButton.IsEnabled = false;
            }
        }

        private void Button_Click1(object sender, RoutedEventArgs e) {
            var keywords = dBDH_Text.KeyWords;
            var win = new global::Views.NoteEditorWindow(dBDH_Text.Title, dBDH_Text.BinaryData, dBFile, keywords);
            win.ShowDialog();

            var _keywords = win.GetTagNames();
            // Results are written back only when the dialog reports a save and both the tag names
            // and the note content are non-empty. Otherwise the edit is dropped and nothing is
            // saved.
            if(win.saved && _keywords.Length != 0 && win.GetNoteXaml().Length != 0) {
                dBDH_Text.KeyWords = _keywords;
                dBDH_Text.BinaryData = win.GetNoteXaml();
                dBDH_Text.Title = win.GetTitle();
                dBFile.Save();
                // The callback's bool result is ignored.
                reUpdate.Invoke();
            }
        }

        private void Button_Click2(object sender, RoutedEventArgs e) {
            // Because of short-circuit evaluation, the confirmation box appears only for
            // DBFile_Solid. Any other file type does nothing on remove.
            if(dBFile is DBFile_Solid && MessageBox.Show("Извлечь блок кода?", "DBWin", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK) {
                var _t = (DBFile_Solid)dBFile;
                _t.RomoveData(dBDH_Text);
                dBFile.Save();
                reUpdate.Invoke();
            }
        }
    }
}
