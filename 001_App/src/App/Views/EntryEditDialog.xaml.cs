/*
 * An edit window for a title, a description and a list of item names. The constructor fills the
 * two text boxes and wraps each string in a FileItem bound to the grid. After the window closes,
 * the caller reads the edited values back through the getters and checks the accepted flag, which
 * is also exposed through Dialogs.AUDD.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using PrilaFens;

namespace App.Views
{
    public sealed partial class EntryEditDialog : Window, Dialogs.AUDD
    {
        ObservableCollection<FileItem> entries = new ObservableCollection<FileItem>();
        /// <summary>
        /// Only the two buttons set this, so closing the window any other way leaves it false.
        /// </summary>
        internal bool DialogAccepted = false;
        private DB_SettingsData.DBFile settingsFile = null;

        internal EntryEditDialog(string title, string description, DB_SettingsData.DBFile file, params string[] items)
        {
            InitializeComponent();
            ShowInTaskbar = false;
            settingsFile = file;
            TitleBox.Text = title;

            foreach (string str in items)
                entries.Add(new FileItem(str));

            ItemsGrid.ItemsSource = entries;
            DescriptionBox.Text = description;
        }

        bool Dialogs.AUDD.IsAccepted() => DialogAccepted;

        internal string GetTitle()
        {
            return TitleBox.Text;
        }

        internal string GetDescription()
        {
            return DescriptionBox.Text;
        }

        /// <summary>
        /// Reads Name from each FileItem currently in the bound collection, in collection order.
        /// </summary>
        internal string[] GetItemNames()
        {
            return entries.Select(b => b.Name).ToArray();
        }

        private void btTick_Click(object sender, RoutedEventArgs e)
        {
            DialogAccepted = true;
            Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogAccepted = false;
            Close();
        }
    }
}
