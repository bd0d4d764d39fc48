/*
 * Presents an item source as an editable, bindable list that keeps its own ObservableCollection
 * copy of the items. The copy is ordered by a comparer, a name selector or a value selector, tried
 * in that order, or kept in source order when none is set. Source events are subscribed weakly; a
 * source change resynchronises the copy, and a sub-item change re-sorts it; both then raise a
 * single Reset. Every edit asks the source first and touches the copy only when the source
 * accepts. GetOrCreate hands out one instance per source through a cache of weak references, and
 * enumeration always resynchronises before yielding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

internal sealed class SortedObservableList<T0> : BindableBase, Dialogs.IEditableCollection, IEnumerable<T0>, Dialogs.IUIList, IList<T0>, IList, INotifyCollectionChanged
{
    /// <summary>
    /// Reported through the editable-collection interface; see HasItems below.
    /// </summary>
    protected readonly bool canEdit;
    protected readonly ViewMode itemOwner;
    protected readonly IEnumerable<ItemCommand> itemRules;
    private readonly IItemSource<T0> source;
    private readonly ObservableCollection<T0> items;
    /// <summary>
    /// At most one ordering is applied. The constructor and OnSubsChanged check comparer, then
    /// nameSelector, then valueSelector.
    /// </summary>
    protected Func<T0, string> nameSelector;
    protected Func<T0, double> valueSelector;
    protected NaturalOrderComparer<T0> comparer;

    internal SortedObservableList(IItemSource<T0> source, bool watchSubChanges, object owner, CalcerDescriptor descriptor, bool isReadOnly, bool canEdit, ViewMode itemOwner, IEnumerable<ItemCommand> itemRules, Func<T0, string> nameSelector = null, Func<T0, double> valueSelector = null, NaturalOrderComparer<T0> comparer = null)
        : base(owner, descriptor, null, string.Empty, typeof(IEnumerable<T0>), isReadOnly, ButtonStyle.List)
    {
        // Instance is set to this object; Equals compares GetInstance() of both lists by
        // reference.
        Instance = this;
        this.nameSelector = nameSelector;
        this.valueSelector = valueSelector;
        this.comparer = comparer;
        this.itemOwner = itemOwner;
        this.canEdit = canEdit;
        // A null rule set becomes an empty array, so GetCommands never returns null.
        if (itemRules == null)
        {
            this.itemRules = new ItemCommand[0];
        }
        else
        {
            this.itemRules = itemRules;
        }
        this.source = source;
        if (nameSelector == null && valueSelector == null && comparer == null)
        {
            items = new ObservableCollection<T0>(source);
        }
        else if (comparer != null)
        {
            items = new ObservableCollection<T0>(source.OrderBy(v => v, comparer));
        }
        else if (nameSelector != null)
        {
            items = new ObservableCollection<T0>(source.OrderBy(nameSelector));
        }
        else
        {
            items = new ObservableCollection<T0>(source.OrderBy(valueSelector));
        }
        // Weak subscriptions, so the source's event does not keep this list alive; the event names
        // come from decoded strings. The sub-change handler is attached only when watchSubChanges
        // is set.
        WeakEventManager<CalcerNode, EventArgs>.AddHandler(source, StringDecoder.GetString(994827604), OnSourceChanged);
        if (watchSubChanges)
        {
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(source, StringDecoder.GetString(994827617), OnSubsChanged);
        }
    }

    /// <summary>
    /// HasItems answers with the editability flag, not with whether any items exist.
    /// </summary>
    bool Dialogs.IEditableCollection.HasItems()
    {
        return GetCanEdit();
    }

    ViewMode Dialogs.IEditableCollection.GetSource()
    {
        return GetOwner();
    }

    IEnumerable<ItemCommand> Dialogs.IEditableCollection.GetCommands()
    {
        return GetItemRules();
    }

    IEnumerable Dialogs.IEditableCollection.GetEnumerable()
    {
        return GetEnumerableSelf();
    }

    /// <summary>
    /// On a cache hit for this source, the stored list is returned and every other argument is
    /// ignored. A dead weak reference, a missing entry, or forceNew builds a new list, passes
    /// descriptor.Title as owner, and overwrites the cache entry.
    /// </summary>
    internal static SortedObservableList<T0> GetOrCreate(CalcerDescriptor descriptor, IItemSource<T0> source, bool watchSubChanges, Dictionary<object, WeakReference> cache, bool isReadOnly, bool canEdit, ViewMode itemOwner, IEnumerable<ItemCommand> itemRules, Func<T0, string> nameSelector = null, Func<T0, double> valueSelector = null, NaturalOrderComparer<T0> comparer = null, bool forceNew = false)
    {
        WeakReference reference;
        if (!forceNew && cache.TryGetValue(source, out reference) && reference.Target != null)
        {
            return (SortedObservableList<T0>)reference.Target;
        }
        SortedObservableList<T0> list = new SortedObservableList<T0>(source, watchSubChanges, descriptor.Title, descriptor, isReadOnly, canEdit, itemOwner, itemRules, nameSelector, valueSelector, comparer);
        cache[source] = new WeakReference(list, false);
        return list;
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public event EventHandler<EventArgs> onChangeThis_UIList;

    public event EventHandler<EventArgs> onChangeSubsOrUseds_UIList;

    /// <summary>
    /// A source change adds and removes items first, then tells bound views to reload everything
    /// with Reset.
    /// </summary>
    private void OnSourceChanged(object sender, EventArgs e)
    {
        Synchronize();
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        onChangeThis_UIList?.Invoke(sender, e);
    }

    /// <summary>
    /// Only the existing items are reordered; nothing is added or removed. With no ordering set,
    /// the items stay as they are but Reset is still raised.
    /// </summary>
    private void OnSubsChanged(object sender, EventArgs e)
    {
        if (comparer != null)
        {
            T0[] sorted = items.OrderBy(s => s, comparer).ToArray();
            items.Clear();
            foreach (T0 item in sorted)
            {
                items.Add(item);
            }
        }
        else if (nameSelector != null)
        {
            T0[] sorted = items.OrderBy(nameSelector).ToArray();
            items.Clear();
            foreach (T0 item in sorted)
            {
                items.Add(item);
            }
        }
        else if (valueSelector != null)
        {
            T0[] sorted = items.OrderBy(valueSelector).ToArray();
            items.Clear();
            foreach (T0 item in sorted)
            {
                items.Add(item);
            }
        }
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        onChangeSubsOrUseds_UIList?.Invoke(sender, e);
    }

    /// <summary>
    /// Removals are collected first and applied after the additions, so items is not modified while
    /// it is being enumerated. New source items are appended at the end. Example: copy [A,B],
    /// source [B,C] gives removed [A], then [A,B,C], then [B,C]. Afterwards only nameSelector or
    /// valueSelector ordering is reapplied.
    /// </summary>
    private void Synchronize()
    {
        List<T0> removed = new List<T0>();
        foreach (T0 item in items)
        {
            if (!source.ContainsItem(item))
            {
                removed.Add(item);
            }
        }
        foreach (T0 item in source)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }
        foreach (T0 item in removed)
        {
            items.Remove(item);
        }
        if (nameSelector != null)
        {
            T0[] sorted = items.OrderBy(nameSelector).ToArray();
            items.Clear();
            foreach (T0 item in sorted)
            {
                items.Add(item);
            }
        }
        else if (valueSelector != null)
        {
            T0[] sorted = items.OrderBy(valueSelector).ToArray();
            items.Clear();
            foreach (T0 item in sorted)
            {
                items.Add(item);
            }
        }
    }

    /// <summary>
    /// Every enumeration resynchronises first, so a foreach always sees the source's current
    /// membership.
    /// </summary>
    public IEnumerator<T0> GetEnumerator()
    {
        Synchronize();
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        Synchronize();
        return items.GetEnumerator();
    }

    public IEnumerable SyncedItems()
    {
        Synchronize();
        return items;
    }

    public override bool Equals(object obj)
    {
        SortedObservableList<T0> other = obj as SortedObservableList<T0>;
        return other != null && ReferenceEquals(GetInstance(), other.GetInstance());
    }

    /// <summary>
    /// Count reads the copy without synchronising, so it reflects the last sync or edit.
    /// </summary>
    public int Count
    {
        get { return items.Count; }
    }

    public T0 this[int index]
    {
        get { return items[index]; }
        // An index at or past Count, or a value equal to the current one, is ignored. Otherwise
        // the replacement is a remove followed by an add on a CalcerList source. If the source is
        // not a CalcerList or either step fails, the history is rolled back to the position
        // recorded before the attempt.
        set
        {
            if (index >= items.Count)
            {
                return;
            }
            T0 current = items[index];
            if (current.Equals(value))
            {
                return;
            }
            int position = source.GetHistory().GetPosition();
            CalcerList<T0> list = source as CalcerList<T0>;
            if (list != null && list.DoRemoveValue(current) && list.DoAddValue(value))
            {
                items[index] = value;
                return;
            }
            source.GetHistory().RollbackTo(position);
        }
    }

    public int IndexOf(T0 item)
    {
        return items.IndexOf(item);
    }

    /// <summary>
    /// An item the source already holds is ignored. Otherwise the item goes in at the given index,
    /// which may not match the sort order until the next resort.
    /// </summary>
    public void Insert(int index, T0 item)
    {
        if (source.ContainsItem(item))
        {
            return;
        }
        CalcerList<T0> list = source as CalcerList<T0>;
        if (list != null && list.DoAddValue(item))
        {
            items.Insert(index, item);
        }
    }

    /// <summary>
    /// Removal goes through the source itself, not only through CalcerList, and the copy changes
    /// only when the source confirms.
    /// </summary>
    public void RemoveAt(int index)
    {
        if (index < items.Count)
        {
            T0 item = items[index];
            if (source.DoRemoveValue(item))
            {
                items.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Duplicates are checked against the local copy, not the source, and only a CalcerList source
    /// can accept the add.
    /// </summary>
    public void Add(T0 item)
    {
        if (items.Contains(item))
        {
            return;
        }
        CalcerList<T0> list = source as CalcerList<T0>;
        if (list != null && list.DoAddValue(item))
        {
            items.Add(item);
        }
    }

    /// <summary>
    /// The copy is cleared only if the source reports that it cleared.
    /// </summary>
    public void Clear()
    {
        if (source.DoClear())
        {
            items.Clear();
        }
    }

    public bool Contains(T0 item)
    {
        return items.Contains(item);
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
    }

    /// <summary>
    /// Returns the source's answer. The copy is updated only on success.
    /// </summary>
    public bool Remove(T0 item)
    {
        if (source.DoRemoveValue(item))
        {
            items.Remove(item);
            return true;
        }
        return false;
    }

    public bool IsFixedSize
    {
        get { return false; }
    }

    /// <summary>
    /// The inner collection serves as the synchronisation object.
    /// </summary>
    public object SyncRoot
    {
        get { return items; }
    }

    public bool IsSynchronized
    {
        get { return false; }
    }

    internal ViewMode GetOwner()
    {
        return itemOwner;
    }

    internal bool GetCanEdit()
    {
        return canEdit;
    }

    internal IEnumerable<ItemCommand> GetItemRules()
    {
        return itemRules;
    }

    internal IEnumerable GetEnumerableSelf()
    {
        return this;
    }

    object IList.this[int index]
    {
        get { return items[index]; }
        // A value that is not a T0 is ignored silently; a T0 goes through the typed setter with
        // its rollback.
        set
        {
            if (value is T0)
            {
                T0 item = (T0)value;
                this[index] = item;
            }
        }
    }

    /// <summary>
    /// Returns the existing index for a duplicate, the new last index after a successful add, and
    /// -1 for a wrong type or a rejected add.
    /// </summary>
    public int Add(object value)
    {
        if (value is T0)
        {
            T0 item = (T0)value;
            if (items.Contains(item))
            {
                return items.IndexOf(item);
            }
            CalcerList<T0> list = source as CalcerList<T0>;
            if (list != null && list.DoAddValue(item))
            {
                items.Add(item);
                return items.Count - 1;
            }
        }
        return -1;
    }

    public bool Contains(object value)
    {
        if (value is T0)
        {
            T0 item = (T0)value;
            return items.Contains(item);
        }
        return false;
    }

    public int IndexOf(object value)
    {
        if (value is T0)
        {
            T0 item = (T0)value;
            return items.IndexOf(item);
        }
        return -1;
    }

    /// <summary>
    /// Same rules as the typed Insert; a value that is not a T0 is ignored.
    /// </summary>
    public void Insert(int index, object value)
    {
        if (value is T0)
        {
            T0 item = (T0)value;
            if (source.ContainsItem(item))
            {
                return;
            }
            CalcerList<T0> list = source as CalcerList<T0>;
            if (list != null && list.DoAddValue(item))
            {
                items.Insert(index, item);
            }
        }
    }

    /// <summary>
    /// A value that is not a T0 is ignored; otherwise the source must confirm before the copy loses
    /// the item.
    /// </summary>
    public void Remove(object value)
    {
        if (value is T0)
        {
            T0 item = (T0)value;
            if (source.DoRemoveValue(item))
            {
                items.Remove(item);
            }
        }
    }

    public void CopyTo(Array array, int index)
    {
    }
}
