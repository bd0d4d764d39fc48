/*
 * Holds a serializable snapshot of a label, two flags and a list of item labels, filled either
 * from a NodeBase or from values passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ItemState
{
    private string label;
    private bool isEnabled;
    private bool isDefault;
    private List<string> items;

    internal ItemState(NodeBase d)
    {
        label = d.Context.GetText().ToString();
        isEnabled = d.GetOptionTwo();
        isDefault = d.GetOptionOne();
        // Keeps only ChangeArgs entries with IsShow false whose Data is an ItemId, storing each
        // one's label; anything else is dropped, so the list may be empty.
        items = d.Items.Where(x => x is ChangeArgs args && !args.IsShow).Cast<ChangeArgs>().Select(x => x.Data).Where(x => x is ItemId).Cast<ItemId>().Select(x => x.GetLabel()).ToList();
    }

    /// <summary>
    /// The second bool sets isDefault and the first sets isEnabled; ToList copies the sequence.
    /// </summary>
    internal ItemState(string plate, bool downSingle, bool upSingle, IEnumerable<string> rebars)
    {
        label = plate;
        isEnabled = downSingle;
        isDefault = upSingle;
        items = rebars.ToList();
    }

    internal string GetLabel()
    {
        return label;
    }

    internal void SetLabel(string value)
    {
        label = value;
    }

    internal bool GetIsEnabled()
    {
        return isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    internal bool GetIsDefault()
    {
        return isDefault;
    }

    internal void SetIsDefault(bool value)
    {
        isDefault = value;
    }

    /// <summary>
    /// Returns the stored list itself, so callers' edits change this state.
    /// </summary>
    internal List<string> GetItems()
    {
        return items;
    }

    internal void SetItems(List<string> value)
    {
        items = value;
    }
}
