using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for DataItemEditorWindow.xaml
    /// </summary>
    public sealed partial class DataItemEditorWindow : Window, Dialogs.AUDD
    {
        internal bool Saved;
        private PrilaFens.DB_SettingsData.DBEditor editor;

        /// <summary>
        /// Copies the editor's fields into the controls. With no BinaryData the document stays
        /// empty.
        /// </summary>
        internal DataItemEditorWindow(PrilaFens.DB_SettingsData.DBEditor editor)
        {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
            this.editor = editor;
            this.VersionUpDown.Value = new int?(editor.Version);
            this.TitleBox.Text = editor.Title;
            this.DescriptionBox.Text = editor.Description;
            if (editor.BinaryData != null)
            {
                MemoryStream stream = new MemoryStream(editor.BinaryData);
                TextRange range = new TextRange(this.ContentBox.Document.ContentStart, this.ContentBox.Document.ContentEnd);
                // Loading must use XamlPackage, the same format Save_Click writes.
                range.Load(stream, DataFormats.XamlPackage);
                stream.Close();
            }
        }

        bool Dialogs.AUDD.IsAccepted()
        {
            return this.Saved;
        }

        internal byte[] SerializeContent()
        {
            MemoryStream stream = new MemoryStream();
            TextRange range = new TextRange(this.ContentBox.Document.ContentStart, this.ContentBox.Document.ContentEnd);
            range.Save(stream, DataFormats.XamlPackage);
            stream.Close();
            // MemoryStream.ToArray still returns the bytes after Close, so reading them after the
            // stream is closed is valid.
            return stream.ToArray();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            MemoryStream stream = new MemoryStream();
            TextRange range = new TextRange(this.ContentBox.Document.ContentStart, this.ContentBox.Document.ContentEnd);
            range.Save(stream, DataFormats.XamlPackage);
            stream.Close();
            this.editor.BinaryData = stream.ToArray();
            // An empty spinner keeps the editor's existing version.
            if (this.VersionUpDown.Value.HasValue)
            {
                this.editor.Version = this.VersionUpDown.Value.Value;
            }
            this.editor.Title = this.TitleBox.Text;
            this.editor.Description = this.DescriptionBox.Text;
            // The archive is written before Saved is set. If the write throws, Saved stays false
            // and the window stays open, although the editor object already holds the new values.
            ZipSerializer.SaveToZip(this.editor.path, this.editor.innerFileName, this.editor);
            this.Saved = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Saved = false;
            this.Close();
        }
    }
}
