/*
 * Displays an editor's title, description and stored rich content; the internal constructor fills
 * the panel from the given editor, while the parameterless one leaves it as XAML defines it.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace App.Views
{
    public sealed partial class DbEditorPanel
    {
        private readonly PrilaFens.DB_SettingsData.DBEditor editor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbEditorPanel"/> class.
        /// </summary>
        public DbEditorPanel()
        {
            InitializeComponent();
        }

        internal DbEditorPanel(PrilaFens.DB_SettingsData.DBEditor e0)
        {
            InitializeComponent();
            editor = e0;
            // Null data leaves the content box as XAML defines it.
            if (e0.BinaryData != null)
            {
                var writer = new MemoryStream(e0.BinaryData);
                // The range spans the whole document, so loading replaces any existing content.
                var documentObjColection = new TextRange(contentBox.Document.ContentStart, contentBox.Document.ContentEnd);
                documentObjColection.Load(writer, System.Windows.DataFormats.XamlPackage);
                writer.Close();
            }

            titleBlock.Text = e0.Title;
            descriptionBlock.Text = e0.Description;
        }
    }
}
