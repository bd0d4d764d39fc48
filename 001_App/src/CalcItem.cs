using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A property item whose value is chosen from a list of T (a combo box row of the property grid):
/// it reads and writes the key on its host like any property item, and offers the choices given.
/// Items are cached weakly per owner, key and host, so asking again for the same row gives the
/// same item while a grid still holds it.
/// </summary>
internal class CalcItem<T> : AlignmentProperty
{
    private static readonly CalcerKey NoKey = CalcerKey.Framework(typeof(CalcItem<T>), "Value", typeof(T));

    private readonly IEnumerable choices;
    private readonly bool allowNull;
    private readonly string format;

    protected CalcItem()
        : base(null, NoKey, null, false, false, default(ColumnMode), false, false, false, false, false, null, new Dictionary<object, WeakReference>(), default(ButtonStyle))
    {
        choices = Array.Empty<T>();
    }

    protected CalcItem(object owner, CalcerKey key, ICalcerHost host, bool isReadOnly, bool readOnly, IEnumerable choices, ColumnMode mode, bool enabled, bool loader, bool r, bool s, bool t, CalcerContext editingManager, Dictionary<object, WeakReference> cache, bool allowNull, string format, ButtonStyle buttonStyle, CalcerDescriptor descriptor, bool forceCreateNew, ICalcResolver resolver)
        : base(owner, key, host, isReadOnly, readOnly, mode, enabled, loader, r, s, t, editingManager, cache, buttonStyle, descriptor, resolver, forceCreateNew)
    {
        this.choices = choices ?? Array.Empty<T>();
        this.allowNull = allowNull;
        this.format = format;
    }

    /// <summary>
    /// The cached item for owner, key and host while one is alive; otherwise a new one, cached
    /// weakly (unless forceCreateNew, which neither reads nor writes the cache).
    /// </summary>
    internal static CalcItem<T> GetOrCreate(bool forceCreateNew, object owner, CalcerKey key, CalcerKeys2 host, bool isReadOnly, bool readOnly, IEnumerable choices, ColumnMode mode, bool enabled, bool loader, bool r, bool s, bool t, CalcerContext editingManager, Dictionary<object, WeakReference> cache, bool allowNull, string format, ButtonStyle buttonStyle = default(ButtonStyle), CalcerDescriptor descriptor = null, bool option = false, ICalcResolver resolver = null)
    {
        var cacheKey = (typeof(CalcItem<T>), owner, key, host);
        if (!forceCreateNew && cache != null && cache.TryGetValue(cacheKey, out WeakReference reference) && reference.Target is CalcItem<T> cached)
        {
            return cached;
        }
        var item = new CalcItem<T>(owner, key, host, isReadOnly, readOnly, choices, mode, enabled, loader, r, s, t, editingManager, cache, allowNull, format, buttonStyle, descriptor, forceCreateNew, resolver);
        if (!forceCreateNew && cache != null)
        {
            cache[cacheKey] = new WeakReference(item);
        }
        return item;
    }

    /// <summary>A new item each time (the cache is left alone).</summary>
    internal static CalcItem<T> CreateItem(bool forceCreateNew, object owner, CalcerKey key, CalcerKeys2 host, bool isReadOnly, bool readOnly, IEnumerable choices, ColumnMode mode, bool enabled, bool loader, bool r, bool s, bool t, CalcerContext editingManager, Dictionary<object, WeakReference> cache, bool allowNull, string format, ButtonStyle buttonStyle = default(ButtonStyle), CalcerDescriptor descriptor = null, bool option = false, ICalcResolver resolver = null)
    {
        return new CalcItem<T>(owner, key, host, isReadOnly, readOnly, choices, mode, enabled, loader, r, s, t, editingManager, cache, allowNull, format, buttonStyle, descriptor, true, resolver);
    }

    /// <summary>The values offered, in the order given (null first where a null choice is allowed).</summary>
    internal IList GetChoices()
    {
        var list = new List<object>();
        if (allowNull)
        {
            list.Add(null);
        }
        foreach (object choice in choices)
        {
            list.Add(choice);
        }
        return list;
    }

    internal string GetFormat()
    {
        return format;
    }

    /// <summary>The host's value as it is stored (no conversion).</summary>
    internal object GetRawValue()
    {
        return GetDataSource()?.GetValue(GetDataKey());
    }

    /// <summary>The value with the list it is chosen from.</summary>
    internal ValueTuple<object, IList> ValueAndList => (Value, GetChoices());

    /// <summary>The first element of the value when it is a list, else the value.</summary>
    internal virtual object FirstValue
    {
        get
        {
            object value = GetRawValue();
            if (value is IEnumerable<T> sequence && !(value is string))
            {
                return sequence.Cast<object>().FirstOrDefault();
            }
            return value;
        }
    }

    /// <summary>True when the value holds several items (a list) rather than one.</summary>
    internal bool IsArray()
    {
        object value = GetRawValue();
        return value is IEnumerable && !(value is string);
    }

    internal int Length => GetRawValue() is ICollection collection ? collection.Count : 0;

    /// <summary>While silent, a write changes the value but records no stop point.</summary>
    internal void SetSilent(bool silent)
    {
        SetIsBusy(silent);
    }

    /// <summary>Valid when the value is one of the choices (or null where null is allowed).</summary>
    internal virtual bool AllValid()
    {
        object value = GetRawValue();
        if (value == null)
        {
            return allowNull;
        }
        foreach (object choice in choices)
        {
            if (Equals(choice, value))
            {
                return true;
            }
        }
        return !choices.Cast<object>().Any();
    }

    internal virtual int SortOrder()
    {
        return GetPosition();
    }

    internal virtual string DisplayName()
    {
        return GetDataKey()?.GetDisplayName() ?? string.Empty;
    }

    internal virtual string Tooltip()
    {
        return GetDataKey()?.GetDescriptor()?.Description ?? string.Empty;
    }

    internal virtual string Category()
    {
        return GetDataKey()?.GetDescriptor()?.GetCategory() ?? string.Empty;
    }
}
