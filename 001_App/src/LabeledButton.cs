using System.Windows.Controls;

/// <summary>
/// A framed button of a filter panel: the control carries the placement and tooltip, and the
/// button inside it (ActionButton) the caption and the click.
/// </summary>
internal sealed class LabeledButton : ContentControl
{
    internal readonly Button ActionButton;

    internal LabeledButton()
    {
        ActionButton = new Button();
        Content = ActionButton;
    }

    internal Button GetActionButton() => ActionButton;
}
