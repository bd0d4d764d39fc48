/*
 * A picker window lists items through a SearchableItemsView, with a search box bound to the same
 * model. Keyboard handling moves focus between the search box and the list: the first Up or Down
 * puts focus in the list, any other key except Escape sends it back to the search box, and Escape
 * cancels. After the window closes, callers read GetAccepted and GetSelectedItem, and selectedItem
 * is set only on the OK path.
 */
namespace App.Views
{
    public sealed partial class ItemPickerWindow2 : System.Windows.Window
    {
        private bool accepted;

        private object selectedItem;

        #region Filter
        private bool closeOnSelect;

        private bool listFocused;
        #endregion

        #region Constructors
        internal ItemPickerWindow2(System.Collections.IList obj, string title, bool multiSelect = true)
        {
            InitializeComponent();

            this.Title = title;
            // closeOnSelect is taken from multiSelect, and only when it is true do Return and list
            // clicks accept and close the window.
            closeOnSelect = multiSelect;

            // Set the data source of the window
            this.DataContext = obj;

            // Both bindings come from this model, so the list shows whatever the model produces
            // for the current search-box text.
            SearchableItemsView model = new SearchableItemsView(obj, null);

            this.searchBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, model.CreateSearchTextBinding());
            this.itemList.SetBinding(System.Windows.Controls.ListBox.ItemsSourceProperty, model.CreateSourceBinding());

            this.KeyDown += new System.Windows.Input.KeyEventHandler(Window_KeyDown);
            // PreviewKeyDown tunnels before KeyDown, so focus is redirected before the focused
            // control handles the key.
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Window_PreviewKeyDown);

            this.searchBox.Focus();

            // Reset the flag so the next arrow key moves the focus to the list
            this.searchBox.GotFocus += new System.Windows.RoutedEventHandler(SearchBox_GotFocus);
        }
        #endregion

        #region Methods
        internal bool GetAccepted()
        {
            return accepted;
        }

        internal object GetSelectedItem()
        {
            return selectedItem;
        }

        private void SearchBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            listFocused = false;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                CancelButton_Click(null, null);
            }
            else if (e.Key == System.Windows.Input.Key.Down || e.Key == System.Windows.Input.Key.Up)
            {
                // The flag stops later arrow keys from refocusing the list, so they move the
                // selection inside it instead; it resets when the search box regains focus.
                if (listFocused == false)
                {
                    listFocused = true;
                    this.itemList.Focus();
                }
            }
            else
            {
                // Typed characters send focus back to the search box, so typing keeps feeding the
                // search text.
                this.searchBox.Focus();
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return && closeOnSelect)
            {
                OkButton_Click(null, null);
            }
        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            accepted = true;
            // If nothing is selected this stores null while accepted is still true.
            selectedItem = this.itemList.SelectedItem;
            Close();
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            accepted = false;
            Close();
        }

        private void ItemList_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.itemList.SelectedItem != null)
            {
                // The mouse-up is marked handled only when an item is selected, even if
                // closeOnSelect is false.
                e.Handled = true;
                if (closeOnSelect)
                {
                    OkButton_Click(null, null);
                }
            }
        }
        #endregion
    }
}
