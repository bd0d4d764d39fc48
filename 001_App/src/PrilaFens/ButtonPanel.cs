/*
 * WPF user control that hands its ActionButton element to callers.
 */
using System.Windows.Controls;

namespace PrilaFens;

public sealed partial class ButtonPanel : UserControl
{
    public ButtonPanel()
    {
        // Builds the control's markup; GetActionButton relies on this having run.
        InitializeComponent();
    }

    public Button GetActionButton()
    {
        return ActionButton;
    }
}
