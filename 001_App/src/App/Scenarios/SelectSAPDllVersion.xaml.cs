/*
 * Shows a SelectionData's available and selected items in two list boxes, and the button handler
 * just closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Scenarios {
    public sealed partial class TwoListWindow : Window {
        public TwoListWindow(SelectionData _versions) {
            InitializeComponent();
            AvailableListBox.ItemsSource = _versions.GetAvailableItems();
            SelectedListBox.ItemsSource = _versions.GetSelectedItems();
        }

        private void Button_Click(object sender, RoutedEventArgs e) => Close();
    }
}
