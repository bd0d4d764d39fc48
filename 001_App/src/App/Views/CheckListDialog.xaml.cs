/*
 * A modal picker window. The caller builds it with a data context and a title, shows it, and after
 * it closes reads GetDialogAccepted and GetSelectedItems. The tick button captures the list's
 * selection and closes the window. Cancel closes it with accepted left false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class CheckListDialog : Window
    {
        private bool accepted = false;
        private object selectedItems = null;
        private AnnotationToolCommand brushProvider = null;
        internal CheckListDialog(AnnotationToolCommand provider, object context, string title)
        {
            InitializeComponent();
            Title = title;
            brushProvider = provider;
            DataContext = context;
        }

        internal bool GetDialogAccepted()
        {
            return accepted;
        }

        internal IEnumerable<object> GetSelectedItems()
        {
            // This is null unless the tick button closed the dialog, because selectedItems is only
            // assigned in btTick_Click.
            return (IEnumerable<object>)selectedItems;
        }

        private void btTick_Click(object sender, RoutedEventArgs e)
        {
            accepted = true;
            selectedItems = ItemsList.SelectedItems;
            Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            accepted = false;
            Close();
        }
    }
}
