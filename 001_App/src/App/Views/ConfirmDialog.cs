/*
 * WPF window that records whether the user confirmed or cancelled, closes itself either way, and
 * reports that choice through IAcceptDialog.IsAccepted.
 */
using Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace App.Views {
    public sealed partial class ConfirmDialog : Window, IAcceptDialog {
        /// <summary>
        /// Stays false unless the confirm handler runs, so closing the window any other way reads
        /// as not accepted.
        /// </summary>
        internal bool isConfirmed;

        bool IAcceptDialog.IsAccepted() => isConfirmed;

        internal ConfirmDialog() {
            InitializeComponent();
        }

        private void OnConfirmClick(object b, RoutedEventArgs e)
        {
            isConfirmed = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            isConfirmed = false;
            Close();
        }
    }
}
