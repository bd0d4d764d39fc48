using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The rows of several selected items edited as one: a row is offered when every item has a row
/// under the same key, and the first item's row combines them (IMatchable.FindFirst), so a value
/// typed in goes to all. Changes of any item are passed on; Reset lets go of the items.
/// </summary>
internal sealed class MultiSelection : IPropertyEntryList, IResettable
{
    private readonly IPropertyEntryList[] items;
    private List<IPropertyItem> rows;

    internal MultiSelection(IPropertyEntryList[] items)
    {
        this.items = items ?? new IPropertyEntryList[0];
        foreach (IPropertyEntryList item in this.items)
        {
            item.changeProperties += OnItemChanged;
        }
    }

    public event EventHandler<ItemsChangedArgs> changeProperties;

    public IEnumerable<IPropertyItem> GetProperties()
    {
        if (rows == null)
        {
            rows = BuildRows();
        }
        return rows;
    }

    public void Reset()
    {
        foreach (IPropertyEntryList item in items)
        {
            item.changeProperties -= OnItemChanged;
        }
        if (rows != null)
        {
            foreach (IResettable row in rows.OfType<IResettable>())
            {
                row.Reset();
            }
        }
        rows = null;
    }

    private List<IPropertyItem> BuildRows()
    {
        List<IPropertyItem> result = new List<IPropertyItem>();
        if (items.Length == 0)
        {
            return result;
        }
        List<Dictionary<object, IPropertyItem>> byKey = items
            .Select(item => item.GetProperties().Where(row => row.Key != null).GroupBy(row => row.Key).ToDictionary(g => g.Key, g => g.First()))
            .ToList();
        foreach (IPropertyItem first in items[0].GetProperties())
        {
            if (first.Key == null)
            {
                continue;
            }
            List<IPropertyItem> same = new List<IPropertyItem>();
            foreach (Dictionary<object, IPropertyItem> rowsOfItem in byKey)
            {
                if (rowsOfItem.TryGetValue(first.Key, out IPropertyItem row))
                {
                    same.Add(row);
                }
            }
            if (same.Count != items.Length)
            {
                continue;
            }
            if (items.Length == 1)
            {
                result.Add(first);
            }
            else if (first is IMatchable matchable && matchable.FindFirst(same) is IPropertyItem combined)
            {
                result.Add(combined);
            }
        }
        return result;
    }

    private void OnItemChanged(object sender, ItemsChangedArgs e)
    {
        rows = null;
        changeProperties?.Invoke(this, e);
    }
}
