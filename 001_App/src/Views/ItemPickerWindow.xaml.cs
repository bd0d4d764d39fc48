/*
 * Shows a list of items with a search box and reports which item the user chose and whether the
 * choice was accepted. The caller builds the window, shows it, and then reads IsAccepted and
 * GetSelectedItem once it has closed. The item can be accepted with Return, with a click on a
 * selected row, or with the accept button, and Escape cancels. A preview key handler routes keys
 * between the search box and the list.
 */
using System.Linq; using System.Windows; using System.Windows.Controls; using System.Windows.Input; using System.Collections;

namespace Views
{
    public sealed partial class ItemPickerWindow : Window
    {
        internal ItemPickerWindow(
            IList items, string title, bool acceptOnReturn = true)
        {
            InitializeComponent();
            Title = title;
            allowAccept = acceptOnReturn;
            DataContext = items;
            // One SearchableItemsView supplies both bindings, linking the search box text to the
            // list's items source.
            var bindings = new SearchableItemsView(items, null);
            SearchBox.SetBinding(Xceed.Wpf.Toolkit.WatermarkTextBox.TextProperty, bindings.CreateSearchTextBinding());
            ItemList.SetBinding(ItemsControl.ItemsSourceProperty, bindings.CreateSourceBinding());
            KeyDown += OnKeyDown;
            // Preview handler runs before the focused control sees the key. Up or Down moves focus
            // into the list only while listFocused is false, so later arrows move through the
            // list. Any other key sends focus back to the search box so typing goes to the search.
            PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Escape)
                    CancelButton_Click(null, null);
                else if (args.Key == Key.Down || args.Key == Key.Up)
                {
                    if (!listFocused) { listFocused = true; ItemList.Focus(); }
                }
                else SearchBox.Focus();
            };
            SearchBox.Focus();
            // Clears listFocused so the next arrow key moves focus into the list again.
            SearchBox.GotFocus += SearchBox_GotFocus;
        }

        internal bool IsAccepted() { return accepted; } bool accepted;
        internal object GetSelectedItem() { return selectedItem; } object selectedItem;
        bool allowAccept, listFocused;


        void SearchBox_GotFocus(object sender, RoutedEventArgs e) { listFocused = false; }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && allowAccept)
                AcceptButton_Click(null,null);
        }

        void AcceptButton_Click(object sender,RoutedEventArgs e)
        {
            // selectedItem is read before Close and is null when nothing is selected.
            accepted = true; selectedItem = ItemList.SelectedItem; Close();
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            accepted = false; Close();
        }

        void ItemList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click with a selection is always marked handled, but it closes the window only
            // when allowAccept is true.
            if (ItemList.SelectedItem!=null)
            {
                e.Handled = true; if (allowAccept) AcceptButton_Click(null,null);
            }
        }
    }
}
