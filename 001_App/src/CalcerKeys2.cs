using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A calculation host: holds one value source per key for this object (a literal, a path through
/// other hosts' keys, or a registered calculation), and reads a key's value by evaluating its
/// source against this host, so a calculated value is always computed from its current inputs.
/// A key with no source here is looked up in the parent hosts given at construction, and lastly
/// falls back to the key's default. Every set is recorded in the context's history (when asked to)
/// and passed on to the nodes depending on this one.
/// </summary>
[Serializable]
internal class CalcerKeys2 : CalcerNode, ICalcerHost
{
    internal static readonly CalcerKey ItemCountKey = Key("ItemCount", typeof(string));
    internal static readonly CalcerKey Label2 = Key("Label", typeof(string));
    internal static readonly CalcerKey IndexKey = Key("Index", typeof(int));
    internal static readonly CalcerKey ColorKey = Key("Color", typeof(object));
    internal static readonly CalcerKey DisplayColor = Key("DisplayColor", typeof(object));
    internal static readonly CalcerKey ColorValue = Key("ColorValue", typeof(object));
    internal static readonly CalcerKey atjg = Key("LineColor", typeof(object));
    internal static readonly CalcerKey CommentKey = Key("Comment", typeof(string));
    internal static readonly CalcerKey BaseLinkKey = Key("BaseLink", typeof(object));
    internal static readonly CalcerKey LinkKey = Key("Link", typeof(object));
    internal static readonly CalcerKey CommandKey = Key("Command", typeof(object));
    internal static readonly CalcerKey ItemLabelKey = Key("ItemLabel", typeof(string));
    internal static readonly CalcerKey LayerKey = Key("Layer", typeof(object));
    internal static readonly CalcerKey ModelPathKey = Key("ModelPath", typeof(string));
    internal static readonly CalcerKey TagKey = Key("Tag", typeof(object));
    internal static readonly CalcerKey tagType = Key("TagType", typeof(object));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(CalcerKeys2), name, valueType);
    }

    private readonly Dictionary<CalcerKey, IValueSource> sources = new Dictionary<CalcerKey, IValueSource>();
    private readonly ICalcerHost[] parents;

    protected List<FilterContext> LeafItems = new List<FilterContext>();

    [NonSerialized]
    protected Dictionary<CalcerKey, AlignmentProperty> PropertiesByCalcer = new Dictionary<CalcerKey, AlignmentProperty>();

    [NonSerialized]
    protected Dictionary<int, AlignmentProperty> PropertiesByNodeId = new Dictionary<int, AlignmentProperty>();

    [field: NonSerialized]
    public event EventHandler<PropertyChangeArgs> changeProperties;

    internal CalcerKeys2(CalcerNode owner, CalcerContext context, params ICalcerHost[] parents) : base(owner, context)
    {
        this.parents = parents ?? Array.Empty<ICalcerHost>();
    }

    internal CalcerKeys2(CalcerNode owner, params ICalcerHost[] parents) : this(owner, owner?.GetContext(), parents)
    {
    }

    /// <summary>The hosts a key without a source here is looked up in, in order.</summary>
    internal IEnumerable<ICalcerHost> GetParentHosts()
    {
        return parents.Where(h => h != null);
    }

    #region Sources

    /// <summary>
    /// Puts a source under a key. With record set, the change is a step of the context's history
    /// and can be undone; without it (construction, defaults) it is not.
    /// </summary>
    internal void SetSource(CalcerKey key, bool record, IValueSource source)
    {
        if (key == null || Verified)
        {
            return;
        }
        sources.TryGetValue(key, out IValueSource old);
        if (ReferenceEquals(old, source))
        {
            return;
        }
        Put(key, source);
        if (record)
        {
            GetContext().Record(() => Put(key, old), () => Put(key, source));
        }
    }

    private void Put(CalcerKey key, IValueSource source)
    {
        if (source == null)
        {
            sources.Remove(key);
        }
        else
        {
            sources[key] = source;
        }
        OnValueChanged(key);
    }

    /// <summary>Tells the views and the dependent nodes that the value under the key changed.</summary>
    protected virtual void OnValueChanged(CalcerKey key)
    {
        changeProperties?.Invoke(this, null);
        Recalculate();
    }

    internal void RaisePropertiesChanged()
    {
        changeProperties?.Invoke(this, null);
    }

    /// <summary>Stores a plain value under the key.</summary>
    internal void SetCalcerLiteral(CalcerKey key, bool record, object value)
    {
        SetSource(key, record, new ConstantValueSource(value));
    }

    /// <summary>
    /// Makes the key read its value through a path of keys: the first key's value on this host is
    /// the host the second key is read on, and so on.
    /// </summary>
    internal void SetCalcerPath(CalcerKey key, bool record, string name, CalcerKey[] path)
    {
        SetSource(key, record, new ValueBase(this, key, name, path));
    }

    internal void SetCalcerLink(CalcerKey key, bool record, string name, CalcerKey[] path)
    {
        SetCalcerPath(key, record, name, path);
    }

    /// <summary>Makes the key computed by a calculation reading the keys given.</summary>
    internal void SetCalcer(CalcerKey key, bool record, string name, FilterContext calculation, CalcerKey[] inputs)
    {
        if (calculation == null)
        {
            SetSource(key, record, null);
            return;
        }
        SetSource(key, record, new RegisteredValue(this, key, name, calculation, inputs ?? Array.Empty<CalcerKey>()));
    }

    /// <summary>Removes this host's own source of the key, so the key reads its inherited or default value.</summary>
    internal void ClearCalcer(CalcerKey key, bool record)
    {
        SetSource(key, record, null);
    }

    /// <summary>Own sources first, then the parent hosts in order.</summary>
    internal virtual bool TryFindValue(CalcerKey key, out IValueSource value)
    {
        if (key != null && sources.TryGetValue(key, out value))
        {
            return true;
        }
        foreach (ICalcerHost parent in GetParentHosts())
        {
            if (parent.TryGetSource(key, out value))
            {
                return true;
            }
        }
        value = null;
        return false;
    }

    /// <summary>Gives the target the source's own value of the key (or none, where the source has none).</summary>
    internal void CopyValue(CalcerKeys2 source, CalcerKeys2 target, CalcerKey key)
    {
        source.TryFindOwn(key, out IValueSource value);
        target.SetSource(key, true, value);
    }

    internal bool TryGetValueSource(CalcerKey key, out IValueSource value)
    {
        return TryFindValue(key, out value);
    }

    internal bool __n333b7daca5b8fcc43e020b39(CalcerKey key, out IValueSource value)
    {
        return TryFindValue(key, out value);
    }

    internal bool TryFindOwn(CalcerKey key, out IValueSource value)
    {
        value = null;
        return key != null && sources.TryGetValue(key, out value);
    }

    /// <summary>Only this host's own sources.</summary>
    internal virtual bool ContainsItem(CalcerKey key)
    {
        return TryFindOwn(key, out IValueSource _);
    }

    internal virtual bool HasItem(CalcerKey key)
    {
        return TryFindValue(key, out IValueSource _);
    }

    internal virtual bool ContainsRecursive(ICalcerHost host)
    {
        return ReferenceEquals(this, host) || GetParentHosts().Any(p => p.IsSameHost(host));
    }

    internal IEnumerable<CalcerKey> GetKeys()
    {
        return sources.Keys.ToArray();
    }

    internal virtual bool? GetItemFlag(CalcerKey key)
    {
        return TryFindValue(key, out IValueSource value) ? value.IsReadOnly() : (bool?)null;
    }

    internal virtual FilterContext FindValue(CalcerKey key)
    {
        return TryFindValue(key, out IValueSource value) && value is RegisteredValue registered ? registered.GetParent() : null;
    }

    internal virtual FilterContext FindValueOrNull(CalcerKey key)
    {
        return TryFindOwn(key, out IValueSource value) && value is RegisteredValue registered ? registered.GetParent() : null;
    }

    /// <summary>The calculations of this host (its leaves in the calculation tree).</summary>
    internal virtual IEnumerable<FilterContext> GetAllLeaves()
    {
        return new List<FilterContext>(LeafItems);
    }

    internal IEnumerable<FilterContext> GetChildContexts()
    {
        return GetAllLeaves();
    }

    /// <summary>Rebuilds the property items of this host, per key and per node id.</summary>
    internal virtual void BuildLookup()
    {
        if (PropertiesByCalcer == null)
        {
            PropertiesByCalcer = new Dictionary<CalcerKey, AlignmentProperty>();
        }
        if (PropertiesByNodeId == null)
        {
            PropertiesByNodeId = new Dictionary<int, AlignmentProperty>();
        }
        PropertiesByCalcer.Clear();
        PropertiesByNodeId.Clear();
    }

    #endregion

    /// <summary>
    /// The owner to make a calculation of the key with: a calculation made with it as its owner
    /// becomes the source of the key on this host (recorded in the history when record is set).
    /// </summary>
    internal CalcerNode atkg(CalcerKey key, bool record)
    {
        return new CalcerSlot(this, key, record);
    }

    internal CalcerNode GetLiteral(CalcerKey key, bool record)
    {
        return atkg(key, record);
    }

    internal CalcerNode GetCalcer(CalcerKey key, bool record)
    {
        return atkg(key, record);
    }

    // The same owner under the names the files give it.
    internal CalcerNode GetResultSource(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetSlot(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetRowSource(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetValueSource(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetCalcerNode(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetNode(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode EnsureCalcer(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetOwner(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetCalcers(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetChild(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetSiteHost(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetContextFor(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetOrCreateChild(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode EnsureChild(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetChildNode(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode FindCalcer(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetOrAddChild(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode HasInput(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetRebar(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetMember(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode ForceAdd(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode ResolveKey(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetProperty(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetValueNode(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode CreateOutput(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetItem(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetLayerState(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode FindNode(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetLayer(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetCalcerValue(CalcerKey key, bool record) => atkg(key, record);
    internal CalcerNode GetInput(CalcerKey key, bool record) => atkg(key, record);

    internal bool GetCalcer(CalcerKey key, out IValueSource source)
    {
        return TryFindValue(key, out source);
    }

    [Serializable]
    private sealed class CalcerSlot : CalcerNode
    {
        private readonly CalcerKeys2 host;
        private readonly CalcerKey key;
        private readonly bool record;

        internal CalcerSlot(CalcerKeys2 host, CalcerKey key, bool record) : base(host, host.GetContext())
        {
            this.host = host;
            this.key = key;
            this.record = record;
        }

        protected override void OnChildCreated(CalcerNode child)
        {
            if (child is IValueSource source)
            {
                host.SetSource(key, record, source);
                child.AddDependency(host);
            }
        }
    }

    #region Values

    /// <summary>
    /// Reads the key: its source evaluated against this host, or the key's default when there is
    /// no source or the source cannot give a value.
    /// </summary>
    internal bool TryGetValue2(CalcerKey key, out object value)
    {
        if (TryFindValue(key, out IValueSource source) && source.TryEvaluate(this, out value))
        {
            return true;
        }
        value = key?.DefaultValue;
        return false;
    }

    internal object GetValue(CalcerKey key)
    {
        TryGetValue2(key, out object value);
        return value;
    }

    /// <summary>The value of the key, typed by the caller (dynamic, as the callers convert it).</summary>
    internal dynamic GetCalcerValue(CalcerKey key)
    {
        return GetValue(key);
    }

    internal dynamic GetPropertyValue(CalcerKey key)
    {
        return GetValue(key);
    }

    internal dynamic atkl(CalcerKey key)
    {
        return GetValue(key);
    }

    /// <summary>
    /// Reads a path of keys from the object given: each key's value is the host the next key is
    /// read on; null when a step is not a host.
    /// </summary>
    internal static dynamic ReadPath(object start, CalcerKey[] path)
    {
        object current = start;
        foreach (CalcerKey key in path)
        {
            if (!(current is ICalcerHost step))
            {
                return null;
            }
            step.TryGetValue2(key, out current);
        }
        return current;
    }

    internal dynamic EvaluateQuery(object start, params CalcerKey[] path) => ReadPath(start, path);
    internal dynamic ApplyConversions(object start, params CalcerKey[] path) => ReadPath(start, path);
    internal dynamic GetDesignValue(object start, params CalcerKey[] path) => ReadPath(start, path);
    internal dynamic GetLiteralValue(object start, params CalcerKey[] path) => ReadPath(start, path);

    internal bool IsEmpty(CalcerKey key)
    {
        return !TryFindValue(key, out IValueSource _);
    }

    /// <summary>A key is valid when it has a source here (or inherited) that gives a value.</summary>
    internal bool IsValid(CalcerKey key)
    {
        return TryFindValue(key, out IValueSource source) && source.TryEvaluate(this, out object _);
    }

    internal bool IsEnabled(CalcerKey key)
    {
        return !(TryFindValue(key, out IValueSource source) && source.IsReadOnly());
    }

    internal bool? GetFlag(CalcerKey key)
    {
        return GetItemFlag(key);
    }

    internal FilterContext GetCalcerRef(CalcerKey key)
    {
        return FindValue(key);
    }

    internal FilterContext CreateCalcerRef(CalcerKey key)
    {
        return FindValue(key) ?? key?.GetDependency();
    }

    internal bool IsSameHost(ICalcerHost host)
    {
        return ContainsRecursive(host);
    }

    internal virtual IEnumerable<DUPI> GetProperties()
    {
        return Enumerable.Empty<DUPI>();
    }

    #endregion

    #region ICalcerHost

    object ICalcerHost.GetValue(CalcerKey p0) => GetValue(p0);
    bool ICalcerHost.TryGetValue2(CalcerKey p0, out object p1) => TryGetValue2(p0, out p1);
    bool ICalcerHost.TryGetSource(CalcerKey p0, out IValueSource p1) => TryFindValue(p0, out p1);
    bool ICalcerHost.IsEmpty(CalcerKey p0) => IsEmpty(p0);
    bool ICalcerHost.IsValid(CalcerKey p0) => IsValid(p0);
    bool ICalcerHost.IsEnabled(CalcerKey p0) => IsEnabled(p0);
    bool? ICalcerHost.GetFlag(CalcerKey p0) => GetFlag(p0);
    FilterContext ICalcerHost.GetCalcerRef(CalcerKey p0) => GetCalcerRef(p0);
    FilterContext ICalcerHost.CreateCalcerRef(CalcerKey p0) => CreateCalcerRef(p0);
    void ICalcerHost.SetCalcerLiteral(CalcerKey p0, bool p1, object p2) => SetCalcerLiteral(p0, p1, p2);
    void ICalcerHost.SetCalcer(CalcerKey p0, bool p1, string p2, FilterContext p3, CalcerKey[] p4) => SetCalcer(p0, p1, p2, p3, p4);
    bool ICalcerHost.IsSameHost(ICalcerHost p0) => IsSameHost(p0);
    IEnumerable<DUPI> DUPIL.GetProperties() => GetProperties();

    #endregion
}
