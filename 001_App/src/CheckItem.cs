using System.Windows.Controls;

/// <summary>
/// The check box of the property panels and the grouped check lists (ColumnTemplateBuilder outside the
/// ribbon, GroupedCheckList); SetText(text) sets the text shown beside the box.
/// </summary>
public sealed class CheckItem : CheckBox
{
    internal void SetText(string text)
    {
        Content = text;
    }
}
