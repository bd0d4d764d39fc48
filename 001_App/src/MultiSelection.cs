using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The rows of several selected items edited as one: a row is offered when every item has a row
/// under the same key, and the first item's row combines them (IMatchable.FindFirst), so a value
/// typed in goes to all. Changes of any item are passed on; Reset lets go of the items.
/// </summary>
internal sealed class MultiSelection : DUPIL, DUDUI
{
    private readonly DUPIL[] items;
    private List<DUPI> rows;

    internal MultiSelection(DUPIL[] items)
    {
        this.items = items ?? new DUPIL[0];
        foreach (DUPIL item in this.items)
        {
            item.changeProperties += OnItemChanged;
        }
    }

    public event EventHandler<ItemsChangedArgs> changeProperties;

    public IEnumerable<DUPI> GetProperties()
    {
        if (rows == null)
        {
            rows = BuildRows();
        }
        return rows;
    }

    public void Reset()
    {
        foreach (DUPIL item in items)
        {
            item.changeProperties -= OnItemChanged;
        }
        if (rows != null)
        {
            foreach (DUDUI row in rows.OfType<DUDUI>())
            {
                row.Reset();
            }
        }
        rows = null;
    }

    private List<DUPI> BuildRows()
    {
        List<DUPI> result = new List<DUPI>();
        if (items.Length == 0)
        {
            return result;
        }
        List<Dictionary<object, DUPI>> byKey = items
            .Select(item => item.GetProperties().Where(row => row.Key != null).GroupBy(row => row.Key).ToDictionary(g => g.Key, g => g.First()))
            .ToList();
        foreach (DUPI first in items[0].GetProperties())
        {
            if (first.Key == null)
            {
                continue;
            }
            List<DUPI> same = new List<DUPI>();
            foreach (Dictionary<object, DUPI> rowsOfItem in byKey)
            {
                if (rowsOfItem.TryGetValue(first.Key, out DUPI row))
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
            else if (first is IMatchable matchable && matchable.FindFirst(same) is DUPI combined)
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
