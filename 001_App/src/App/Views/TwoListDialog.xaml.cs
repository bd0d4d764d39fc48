/*
 * Shows the errors and the warnings of a BuildOptions in two lists, filled from GetErrors and
 * GetWarnings on construction, with a button that closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views {
    /// <summary>
    /// Interaction logic for TwoListDialog.xaml
    /// </summary>
    public partial class TwoListDialog : Window {

        public TwoListDialog(BuildOptions options) {
            InitializeComponent();
            LeftList.ItemsSource = options.GetErrors();
            RightList.ItemsSource = options.GetWarnings();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
