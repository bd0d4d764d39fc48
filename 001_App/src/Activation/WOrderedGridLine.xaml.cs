using System.Windows;
using System.Windows.Controls;

namespace Activation
{
    public sealed partial class ListItemControl : UserControl
    {
        public ListItemControl()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (DataContext is ItemViewModel item && item.IID != null && !(ContextMenu is MenuContext))
                {
                    var menu = new MenuContext(new MenuItemModel(item.IID, item.Text, string.Empty, string.Empty, (true, item.Color.A, item.Color.R, item.Color.G, item.Color.B)), null);
                    ContextMenu = menu;
                }
            };
        }

        void OnInfoClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is ItemViewModel item && item.ButtonAction != null)
            {
                item.ButtonAction(true, item);
            }
        }

        void OnEditClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is ItemViewModel item && item.ButtonAction != null)
            {
                item.ButtonAction(false, item);
            }
        }
    }
}
