/*
 * Hosts a XAML-defined drop-down button and passes that control to callers so they can fill or
 * wire it directly.
 */
using Xceed.Wpf.AvalonDock.Themes;
using Xceed.Wpf.Toolkit;

namespace Views
{
    public partial class DropDownView : System.Windows.Controls.UserControl
    {
        public DropDownView()
        {
            InitializeComponent();
        }

        public DropDownButton GetDropDown()
        {
            return DropDown;
        }
    }
}
