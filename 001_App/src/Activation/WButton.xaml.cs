using System.Windows.Controls;

namespace Activation
{
    public sealed partial class ActionButtonControl : UserControl
    {
        public ActionButtonControl()
        {
            InitializeComponent();
        }

        public Button GetActionButton()
        {
            return ActionButton;
        }
    }
}
