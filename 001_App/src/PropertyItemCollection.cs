using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DaDB.UI.PropertyItemValue;

/// <summary>
/// Merges the rows of several providers into one list, one row per group of matching rows.
/// </summary>
internal sealed class PropertyItemCollection : Dialogs.DUPIL, Dialogs.DUDUI
{
    private System.Collections.Generic.List<Dialogs.DUPI> UnifiedList;

    private object eventLock = new object();

    internal PropertyItemCollection(System.Collections.Generic.IEnumerable<Dialogs.DUPIL> overrideProviders)
    {
        // Count() walks the sequence on each call.
        if (overrideProviders.Count() == 0)
        {
            UnifiedList = new System.Collections.Generic.List<Dialogs.DUPI>();
            return;
        }
        // A single provider's rows are copied as they are, with no matching or filtering.
        if (overrideProviders.Count() == 1)
        {
            UnifiedList = new System.Collections.Generic.List<Dialogs.DUPI>(overrideProviders.First().GetProperties());
            return;
        }
        // Matching starts from the first provider, so its rows come first. With two or more
        // providers, only rows that are IMatchable and completed survive.
        System.Collections.Generic.List<Dialogs.IMatchable> list = new System.Collections.Generic.List<Dialogs.IMatchable>();
        list.AddRange(overrideProviders.First().GetProperties()
            .Where(x => x is Dialogs.IMatchable candidate && candidate.IsCompleted())
            .Cast<Dialogs.IMatchable>());
        System.Collections.Generic.List<Dialogs.DUPI> list2 = new System.Collections.Generic.List<Dialogs.DUPI>();
        foreach (Dialogs.DUPIL overrideProvider in overrideProviders)
        {
            list2.AddRange(overrideProvider.GetProperties());
        }
        // Rows found only in later providers are appended in order. Contains uses Equals, so a row
        // equal to one already listed is skipped.
        foreach (Dialogs.DUPI item in list2)
        {
            if (item is Dialogs.IMatchable matchable && matchable.IsCompleted() && !list.Contains(matchable))
            {
                list.Add(matchable);
            }
        }
        UnifiedList = new System.Collections.Generic.List<Dialogs.DUPI>();
        foreach (Dialogs.IMatchable item2 in list)
        {
            System.Collections.Generic.List<Dialogs.DUPIV> list3 = new System.Collections.Generic.List<Dialogs.DUPIV>();
            // The foreach casts each row to DUPIV. A row of another type throws
            // InvalidCastException.
            foreach (Dialogs.DUPIV item3 in list2)
            {
                if (item3.Equals((object)item2))
                {
                    list3.Add(item3);
                }
            }
            if (list3.Count >= 1)
            {
                // The merged row replaces the whole group of equal rows.
                Dialogs.DUPI item4 = item2.FindFirst((System.Collections.Generic.IEnumerable<Dialogs.DUPI>)list3);
                UnifiedList.Add(item4);
            }
        }
    }

    internal event System.EventHandler<ItemsChangedArgs> changeProperties;

    event System.EventHandler<ItemsChangedArgs> Dialogs.DUPIL.changeProperties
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

    void Dialogs.DUDUI.Reset()
    {
        RefreshItems();
    }

    /// <summary>
    /// Only rows that implement DUDUI are reset. Others are left as they are.
    /// </summary>
    internal void RefreshItems()
    {
        foreach (Dialogs.DUPI unifiedOverride in UnifiedList)
        {
            Dialogs.DUDUI resettable = unifiedOverride as Dialogs.DUDUI;
            if (resettable != null)
            {
                resettable.Reset();
            }
        }
    }

    System.Collections.Generic.IEnumerable<Dialogs.DUPI> Dialogs.DUPIL.GetProperties()
    {
        return UnifiedList;
    }
}
