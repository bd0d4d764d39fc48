/*
 * Shows two lists filled from a provider, with a button that closes the window.
 */
namespace Views {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// DualListWindow
    /// </summary>
    public sealed partial class DualListWindow : System.Windows.Window {

        public DualListWindow(ItemSourceProvider provider) {
            this.InitializeComponent();
            // Both lists are bound at construction to the provider's two item sets, each cast to
            // IEnumerable.
            PrimaryList.ItemsSource = (System.Collections.IEnumerable)provider.GetPrimaryItems();
            SecondaryList.ItemsSource = (System.Collections.IEnumerable)provider.GetSecondaryItems();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
