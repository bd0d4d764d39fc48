/*
 * Merges the property rows of several lists into one list. With no lists the result is empty, and
 * with one list that list's rows are copied. With more, the code collects completed matchable
 * rows, gathers every row equal to each, and lets that row build the merged entry through
 * FindFirst. Reset passes on to each merged row that can be reset, and the event accessors guard
 * subscriptions with a lock.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DaDB.UI.PropertyItemValue;

internal sealed class PropertyItemCollection : Dialogs.IPropertyEntryList, Dialogs.IResettable
{
    private System.Collections.Generic.List<Dialogs.IPropertyItem> UnifiedList;

    private object eventLock = new object();

    internal PropertyItemCollection(System.Collections.Generic.IEnumerable<Dialogs.IPropertyEntryList> overrideProviders)
    {
        // Count and First each enumerate the sequence again, so the providers should form a stable
        // collection.
        if (overrideProviders.Count() == 0)
        {
            UnifiedList = new System.Collections.Generic.List<Dialogs.IPropertyItem>();
            return;
        }
        if (overrideProviders.Count() == 1)
        {
            UnifiedList = new System.Collections.Generic.List<Dialogs.IPropertyItem>(overrideProviders.First().GetProperties());
            return;
        }
        System.Collections.Generic.List<Dialogs.IMatchable> list = new System.Collections.Generic.List<Dialogs.IMatchable>();
        // The seed is made of completed matchable rows from the first list only. Those rows
        // therefore lead the output order.
        list.AddRange(overrideProviders.First().GetProperties()
            .Where(x => x is Dialogs.IMatchable candidate && candidate.IsCompleted())
            .Cast<Dialogs.IMatchable>());
        System.Collections.Generic.List<Dialogs.IPropertyItem> list2 = new System.Collections.Generic.List<Dialogs.IPropertyItem>();
        foreach (Dialogs.IPropertyEntryList overrideProvider in overrideProviders)
        {
            list2.AddRange(overrideProvider.GetProperties());
        }
        foreach (Dialogs.IPropertyItem item in list2)
        {
            // Contains compares with Equals, so a row equal to one already held is skipped. For
            // example, if lists A and B each hold an equal completed row, only A's row stays. In
            // the multi-list case, rows that are not matchable or not completed never reach the
            // result.
            if (item is Dialogs.IMatchable matchable && matchable.IsCompleted() && !list.Contains(matchable))
            {
                list.Add(matchable);
            }
        }
        UnifiedList = new System.Collections.Generic.List<Dialogs.IPropertyItem>();
        foreach (Dialogs.IMatchable item2 in list)
        {
            System.Collections.Generic.List<Dialogs.IPropertyItemValue> list3 = new System.Collections.Generic.List<Dialogs.IPropertyItemValue>();
            // The foreach casts each row to IPropertyItemValue. A row of another type throws
            // InvalidCastException.
            foreach (Dialogs.IPropertyItemValue item3 in list2)
            {
                if (item3.Equals((object)item2))
                {
                    list3.Add(item3);
                }
            }
            if (list3.Count >= 1)
            {
                // The group holds every row equal to this one across all lists. For
                // DoublePropertyItem, FindFirst turns that group into a single CompositeValue.
                Dialogs.IPropertyItem item4 = item2.FindFirst(list3);
                UnifiedList.Add(item4);
            }
        }
    }

    internal event System.EventHandler<ItemsChangedArgs> changeProperties;

    event System.EventHandler<ItemsChangedArgs> Dialogs.IPropertyEntryList.changeProperties
    {
        add
        {
            lock (eventLock)
            {
                changeProperties += value;
            }
        }
        remove
        {
            lock (eventLock)
            {
                changeProperties -= value;
            }
        }
    }

    void Dialogs.IResettable.Reset()
    {
        RefreshItems();
    }

    /// <summary>
    /// Only rows that implement IResettable are reset. Others are left as they are.
    /// </summary>
    internal void RefreshItems()
    {
        foreach (Dialogs.IPropertyItem unifiedOverride in UnifiedList)
        {
            Dialogs.IResettable resettable = unifiedOverride as Dialogs.IResettable;
            if (resettable != null)
            {
                resettable.Reset();
            }
        }
    }

    System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> Dialogs.IPropertyEntryList.GetProperties()
    {
        // The live list is returned rather than a copy.
        return UnifiedList;
    }
}
