/*
 * Wraps a CalcerHolder's value as a bindable property. It listens through weak events, so the
 * holder does not keep the wrapper alive. GetOrCreate reuses live instances from a cache keyed by
 * holder. Each value write is committed to the holder's database.
 */
using System;
using System.Collections.Generic;
using System.Windows;

internal sealed class WeakValue<T> : BindableBase
{
    private readonly CalcerHolder<T> _holder;

    internal WeakValue(CalcerDescriptor descriptor, CalcerHolder<T> holder, bool isEditable, bool listenToSecondEvent)
        : base(descriptor.Title, descriptor, null, StringDecoder.GetString(994697725), typeof(T), isEditable, ButtonStyle.Secondary)
    {
        _holder = holder;
        Instance = this;
        // The holder must be a DatabaseObject, or the cast throws InvalidCastException. A source
        // event raises a property change for the bound value.
        WeakEventManager<DatabaseObject, EventArgs>.AddHandler((DatabaseObject)holder, StringDecoder.GetString(994827604), OnSourceChanged);
        if (listenToSecondEvent)
        {
            WeakEventManager<DatabaseObject, EventArgs>.AddHandler((DatabaseObject)holder, StringDecoder.GetString(994827617), OnSourceChanged);
        }
    }

    internal static WeakValue<T> GetOrCreate(CalcerDescriptor descriptor, CalcerHolder<T> holder, bool isEditable, bool listenToSecondEvent, Dictionary<object, WeakReference> cache, bool isNew)
    {
        // A cached wrapper is reused only when isNew is false and its weak target is still alive.
        // Otherwise a new one replaces the cache entry.
        if (!isNew && cache.TryGetValue(holder, out var reference) && reference.Target != null) return (WeakValue<T>)reference.Target;
        WeakValue<T> value = new WeakValue<T>(descriptor, holder, isEditable, listenToSecondEvent);
        cache[holder] = new WeakReference(value, false);
        return value;
    }

    public T Value
    {
        get => _holder.GetValue();
        set
        {
            // On a read-only database, the write is dropped without notice.
            if (_holder.GetDatabase().IsReadOnly()) return;

            _holder.SetValue(value);
            _holder.GetDatabase().CommitChange(StringDecoder.GetString(994805923) + GetKey());
            _holder.GetDatabase().EndEdit();
        }
    }

    private void OnSourceChanged(object sender, EventArgs args)
    {
        RaisePropertyChanged(StringDecoder.GetString(994697725));
    }

    /// <summary>
    /// Two wrappers are equal when they share the same holder by default equality.
    /// </summary>
    public override bool Equals(object obj) => obj is WeakValue<T> other && EqualityComparer<object>.Default.Equals(_holder, other._holder);
}
