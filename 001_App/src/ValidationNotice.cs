/*
 * Pairs a dialog kind, title and text with two callbacks, one to select and one to repair;
 * ToString returns the title.
 */
using System;

internal class ValidationNotice
{
    internal ValidationNotice(DialogKind type, string title, string text, Action actionSelect, Action actionRepair)
    {
        Type = type;
        Title = title;
        Text = text;
        Action_Select = actionSelect;
        Action_Repair = actionRepair;
    }

    public DialogKind Type { get; set; }

    public string Title { get; set; }

    public string Text { get; set; }

    public Action Action_Select { get; set; }

    public Action Action_Repair { get; set; }

    public override string ToString()
    {
        return Title;
    }
}
