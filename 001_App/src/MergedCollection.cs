/*
 * Merges several source sequences into one observable list that can be sorted by a string or a
 * number key and that can be shared through a cache of weak references. The constructor flattens
 * and sorts the sources, then listens to any source that is a CalcerNode. A change event from such
 * a source triggers Synchronize, which adds new items, drops vanished ones and re-sorts, then
 * raises a Reset notification. Every enumeration also calls Synchronize first, so readers see the
 * sources' current contents even if no event fired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Dialogs;

internal sealed class MergedCollection<T0> : BindableBase, IObservableUIList, IEditableCollection, IEnumerable<T0>, INotifyCollectionChanged
{
    public event EventHandler<EventArgs> onChangeThis_UIList;
    public event EventHandler<EventArgs> onChangeSubsOrUseds_UIList;

    /// <summary>
    /// The original source sequences are kept, not copied, so Synchronize can re-read them each
    /// time.
    /// </summary>
    private readonly IEnumerable<T0>[] __vectors;
    private readonly ObservableCollection<T0> ___items;
    protected Func<T0, string> stringKeySelector;
    protected Func<T0, double> numberKeySelector;
    protected readonly IEnumerable<ItemCommand> extraItems;

    internal MergedCollection(
        bool reactTo,
        object title,
        CalcerDescriptor __parent,
        IEnumerable<ItemCommand> __heir_ = null,
        Func<T0, string> __sortByStr = null,
        Func<T0, double> __sortByDbl = null,
        params IEnumerable<T0>[] __vectors
        ) : base(
            title,
            __parent,
            null,
            String.Empty,
            typeof(IEnumerable<T0>),
            true,
            ButtonStyle.List)
    {
        Instance = this;
        this.__vectors = __vectors;
        stringKeySelector = __sortByStr;
        numberKeySelector = __sortByDbl;

        if (__heir_ == null)
        {
            extraItems = new ItemCommand[] { };
        }
        else
        {
            extraItems = __heir_;
        }

        // When both selectors are given, the string key wins; the number key is used only when no
        // string key is supplied.
        if (__sortByStr == null && __sortByDbl == null)
        {
            ___items = new ObservableCollection<T0>(__vectors.SelectMany(v => v));
        }
        else if (__sortByStr != null)
        {
            ___items = new(__vectors.SelectMany(v => v).OrderBy(__sortByStr));
        }
        else
        {
            ___items = new(__vectors.SelectMany(v => v).OrderBy(__sortByDbl));
        }

        foreach (var v in __vectors)
        {
            // Sources that are not CalcerNode raise no events here, so their changes are picked up
            // only when the collection is next enumerated.
            if (!(v is CalcerNode v_cc))
            {
                continue;
            }

            // The weak event manager keeps the sources from holding this collection alive, which
            // lets the cache's weak references expire.
            WeakEventManager<CalcerNode, EventArgs>
                .AddHandler(
                    v_cc,
                    nameof(CalcerNode.onChange),
                    OnSourcesChanged);
            // Re-sorting on onChange2 is optional; without reactTo, order is refreshed only by
            // onChange or enumeration.
            if (reactTo)
            {
                WeakEventManager<CalcerNode, EventArgs>
                    .AddHandler(
                        v_cc,
                        nameof(CalcerNode.onChange2),
                        OnSourcesResorted);
            }
        }
    }

    internal static MergedCollection<T0> Create(
        CalcerDescriptor model1,
        bool reactTo,
        Dictionary<object, WeakReference> cache,
        bool bypassCache,
        IEnumerable<ItemCommand> commands,
        Func<T0, string> func,
        Func<T0, double> func2,
        IEnumerable<T0>[] v_arr
        )
    {
        // The key compares the source sequences in order, element by element, so the same sources
        // passed in a different order give a separate cache entry.
        SourceKey key = new(v_arr);

        // A cached collection is reused only while its weak target is still alive; bypassCache
        // skips the lookup but still replaces the entry below.
        if (!bypassCache &&
            cache.TryGetValue(key, out var existing) &&
            existing.Target != null)
        {
            return (MergedCollection<T0>)existing.Target;
        }

        MergedCollection<T0> res = new MergedCollection<T0>(
            reactTo,
            model1.Title,
            model1,
            commands,
            func,
            func2,
            v_arr);

        cache[key] = new WeakReference(res, false);

        return res;
    }

    bool IEditableCollection.HasItems() => false;
    ViewMode IEditableCollection.GetSource() => default(ViewMode);
    IEnumerable<ItemCommand> IEditableCollection.GetCommands() => GetExtraItems();
    IEnumerable IEditableCollection.GetEnumerable() => this;
    internal IEnumerable<ItemCommand> GetExtraItems() => extraItems;

    /// <summary>
    /// Raises all three notifications and passes on the source's sender rather than this
    /// collection.
    /// </summary>
    private void OnSourcesChanged(object _, EventArgs e)
    {
        Synchronize();

        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        onChangeThis_UIList?.Invoke(_, e);
        onChangeSubsOrUseds_UIList?.Invoke(_, e);
    }

    private void OnSourcesResorted(object _, EventArgs e)
    {
        // ToArray is needed before Clear because OrderBy reads ___items lazily and would otherwise
        // see the emptied list.
        if (stringKeySelector != null)
        {
            var sorted = ___items
                .OrderBy(stringKeySelector)
                .ToArray();
            ___items.Clear();
            foreach (var j in sorted)
            {
                ___items.Add(j);
            }
        }
        else if (numberKeySelector != null)
        {
            var sorted = ___items.OrderBy(numberKeySelector).ToArray();
            ___items.Clear();
            foreach (var j in sorted)
            {
                ___items.Add(j);
            }
        }
        else
        {
            // must not be sorted, can leave order alone
        }

        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        // Unlike a content change, a re-sort does not raise onChangeThis_UIList.
        onChangeSubsOrUseds_UIList?.Invoke(_, e);
    }

    private void Synchronize()
    {
        List<T0> removed = new();

        var everyone = __vectors
            .SelectMany(v => v)
            .ToArray();

        // step 1 removal

        foreach (var item in ___items)
        {
            // Items to drop are gathered first, since ___items cannot be modified while it is
            // being enumerated.
            if (!everyone.Contains(item))
            {
                removed.Add(item);
            }
        }

        // Contains is checked after each add, so an item that appears twice across the sources is
        // added only once here.
        foreach (var item in everyone)
        {
            if (!___items.Contains(item))
            {
                ___items.Add(item);
            }
        }

        foreach (var item in removed)
        {
            ___items.Remove(item);
        }

        // step 2 sorting

        if (stringKeySelector != null)
        {
            var q = ___items
                .OrderBy(stringKeySelector)
                .ToArray();
            ___items.Clear();
            foreach (var entry in q)
            {
                ___items.Add(entry);
            }
        }
        else if (numberKeySelector != null)
        {
            var q = ___items.OrderBy(numberKeySelector).ToArray();
            ___items.Clear();
            foreach (var entry in q)
            {
                ___items.Add(entry);
            }
        }
        else
        {
            // must not be sorted, can leave order alone
        }
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// Calling Synchronize here makes every enumeration reflect the current sources, at the cost of
    /// a full merge and sort each time.
    /// </summary>
    public IEnumerator<T0> GetEnumerator()
    {
        Synchronize();

        return ___items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        Synchronize();
        
        return ___items.GetEnumerator();
    }

    public IEnumerable GetItems()
    {
        Synchronize();

        return ___items;
    }
    
    public override bool Equals(object obj)
    {
        if (!(obj is MergedCollection<T0> he))
        {
            return false;
        }

        // Two collections are equal when GetInstance on each returns the same reference.
        return ReferenceEquals(GetInstance(), he.GetInstance());
    }

    private sealed class SourceKey
    {
        private IEnumerable<T0>[] _sources;

        internal SourceKey(IEnumerable<T0>[] sources)
        {
            _sources = sources;
        }

        public override bool Equals(object obj)
        {
            return obj is SourceKey other && _sources.SequenceEqual(other._sources);
        }

        /// <summary>
        /// Combines each source's hash as hash*31+h starting at 17, for example hashes 5 and 7 give
        /// (17*31+5)*31+7 = 16499; a null source adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (_sources == null)
            {
                return 0;
            }

            // Unchecked lets the multiplication wrap around instead of throwing on overflow.
            unchecked
            {
                int hash = 17;
                foreach (var source in _sources)
                {
                    hash = hash * 31 + (source?.GetHashCode() ?? 0);
                }
                return hash;
            }
        }
    }
}
