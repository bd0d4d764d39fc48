/*
 * User control that hands out its action button so the host can wire up or adjust it.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class BlockText : UserControl
    {
        public BlockText()
        {
            InitializeComponent();
        }

        public Button GetActionButton()
        {
            return ActionButton;
        }
    }
}
