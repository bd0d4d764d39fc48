/*
 * Empty user control whose content comes entirely from its XAML.
 */
using Xceed.Wpf.AvalonDock.Themes;

namespace Views
{
    public partial class EmptyView : System.Windows.Controls.UserControl
    {
        public EmptyView()
        {
            InitializeComponent();
        }
    }
}
