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
/// and passed on to the nodes depending on this one. Its property items (the rows a property grid
/// shows) are gathered by the registration hooks, which the subclasses override under the names
/// their files give them; GetProperties runs them all into one dictionary (key to item), the Add...
/// helpers filling it.
/// </summary>
[Serializable]
internal partial class CalcerKeys2 : CalcerNode, ICalcerHost, INodeVisitor
{
    internal static readonly CalcerKey ItemCountKey = Key("ItemCount", typeof(string));
    internal static readonly CalcerKey Label2 = Key("Label", typeof(string));
    internal static readonly CalcerKey IndexKey = Key("Index", typeof(int));
    internal static readonly CalcerKey ColorKey = Key("Color", typeof(object));
    internal static readonly CalcerKey DisplayColor = Key("DisplayColor", typeof(object));
    internal static readonly CalcerKey ColorValue = Key("ColorValue", typeof(object));
    internal static readonly CalcerKey LineColorKey = Key("LineColor", typeof(object));
    internal static readonly CalcerKey CommentKey = Key("Comment", typeof(string));
    internal static readonly CalcerKey BaseLinkKey = Key("BaseLink", typeof(object));
    internal static readonly CalcerKey CommandKey = Key("Command", typeof(object));
    internal static readonly CalcerKey ItemLabelKey = Key("ItemLabel", typeof(string));
    // The same second text of a child frame where a summary table copies it (SummaryTable.ApplyLayout).
    internal static CalcerKey LinkKey => ItemLabelKey;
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

    internal void xAnfB4frtUTJDh(CalcerKey key, bool record, object value) => SetCalcerLiteral(key, record, value);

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

    internal void CopyValue(CalcerKey key, CalcerKeys2 target)
    {
        CopyValueTo(key, target);
    }

    internal void BindCalcer(CalcerKey key, CalcerKeys2 target) => CopyValueTo(key, target);

    /// <summary>Gives the target this host's own value of the key (a literal or a calculation; none where this has none).</summary>
    internal void CopyValueTo(CalcerKey key, CalcerKeys2 target)
    {
        if (target != null && !ReferenceEquals(target, this))
        {
            CopyValue(this, target, key);
        }
    }

    internal bool TryGetValueSource(CalcerKey key, out IValueSource value)
    {
        return TryFindValue(key, out value);
    }

    internal bool TryReadValue(CalcerKey key, out IValueSource value)
    {
        return TryFindValue(key, out value);
    }

    internal bool TryFindOwn(CalcerKey key, out IValueSource value)
    {
        value = null;
        return key != null && sources.TryGetValue(key, out value);
    }

    /// <summary>Whether this host holds a plain value (not a calculation) for the key itself.</summary>
    internal bool HasCalcerLiteral(CalcerKey key)
    {
        return TryFindOwn(key, out IValueSource source) && !source.IsReadOnly();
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
    internal CalcerNode CreateCalcerSlot(CalcerKey key, bool record)
    {
        return new CalcerSlot(this, key, record);
    }

    internal CalcerNode GetLiteral(CalcerKey key, bool record)
    {
        return CreateCalcerSlot(key, record);
    }

    internal CalcerNode GetCalcer(CalcerKey key, bool record)
    {
        return CreateCalcerSlot(key, record);
    }

    // The same owner under the names the files give it.
    internal CalcerNode GetResultSource(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetSlot(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetRowSource(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetValueSource(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetCalcerNode(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetNode(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode EnsureCalcer(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetOwner(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetCalcers(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetChild(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetSiteHost(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetContextFor(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetOrCreateChild(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode EnsureChild(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetChildNode(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode FindCalcer(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetOrAddChild(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode HasInput(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetRebar(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetMember(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode ForceAdd(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode ResolveKey(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetProperty(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetValueNode(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode CreateOutput(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetItem(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetLayerState(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode FindNode(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetLayer(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetCalcerValue(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetInput(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode GetItems(CalcerKey key, bool record) => CreateCalcerSlot(key, record);
    internal CalcerNode CreateLabel(CalcerKey key, bool record) => CreateCalcerSlot(key, record);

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

    internal dynamic GetValue(CalcerKey key)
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

    /// <summary>The value of the key (the flag is the one the callers pass along; reading records nothing).</summary>
    internal dynamic GetValue(CalcerKey key, bool flag)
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

    #endregion

    #region Property item caches and context

    /// <summary>Property items made for the hosts, kept weakly so a grid that lets go frees them.</summary>
    internal static readonly Dictionary<object, WeakReference> CaseTextSource = new Dictionary<object, WeakReference>();

    internal static Dictionary<object, WeakReference> PropertyMap => CaseTextSource;

    internal static Dictionary<object, WeakReference> CaseTexts => CaseTextSource;

    internal static Dictionary<object, WeakReference> CalcerMap => CaseTextSource;

    internal static Dictionary<object, WeakReference> CalcerValues => CaseTextSource;

    internal static Dictionary<object, WeakReference> ColumnLookup => CaseTextSource;

    internal static Dictionary<object, WeakReference> EditorMap => CaseTextSource;

    internal static Dictionary<object, WeakReference> ValueCache => CaseTextSource;

    internal static Dictionary<object, WeakReference> ValueLabels => CaseTextSource;

    internal static Dictionary<object, WeakReference> CaseText => CaseTextSource;

    internal static Dictionary<object, WeakReference> TextSource => CaseTextSource;

    internal static Dictionary<object, WeakReference> ItemTable => CaseTextSource;

    internal static Dictionary<object, WeakReference> StateItems => CaseTextSource;

    [NonSerialized]
    private Dictionary<object, IPropertyItem> building;

    /// <summary>The editing context the property items of this object record their edits in.</summary>
    internal CalcerContext GetPropertyContext()
    {
        return GetContext();
    }

    internal CalcerContext GetDisplayOptions()
    {
        return GetContext();
    }

    internal CalcerContext NumericalParameter()
    {
        return GetContext();
    }

    internal CalcerContext GetEditContext()
    {
        return GetContext();
    }

    internal CalcerContext GetBindingInfo()
    {
        return GetContext();
    }

    internal CalcerContext GetScope()
    {
        return GetContext();
    }

    internal CalcerContext GetOwnerGroup()
    {
        return GetContext();
    }

    internal CalcerContext GetDocument()
    {
        return GetContext();
    }

    #endregion

    #region Property items

    /// <summary>
    /// The property items of this object: every registration hook runs into one dictionary, in the
    /// order below; a later item under the same key replaces an earlier one.
    /// </summary>
    internal virtual IEnumerable<IPropertyItem> GetProperties()
    {
        var items = new Dictionary<object, IPropertyItem>();
        Dictionary<object, IPropertyItem> outer = building;
        building = items;
        try
        {
            RegisterCalcers(items);
            Populate(items);
            RegisterChildren(items);
            RegisterItems(items);
            RegisterColumns(items);
            CollectState(items);
            CollectDependencies(items);
            RegisterDependencies(items);
            ApplyValues(items);
            FillValues(items);
            CollectItems(items);
            CollectParameters(items);
            PopulateParameters(items);
            PopulateItems(items);
            RegisterParameters(items);
            RegisterComponents(items);
            RegisterCalculators(items);
            RegisterOutputs(items);
            RegisterParts(items);
            RegisterMembers(items);
            RegisterDescriptors(items);
            RegisterHandlers(items);
            BuildDescriptors(items);
            BuildOutputs(items);
            BuildGrid(items);
            CollectOutputItems(items);
            AddRowItems(items);
            AddColumns(items);
            AddCalcers(items);
            AddChildren(items);
            AddDefaultElements(items);
            AddDefaultProperties(items);
            AddDesignMembers(items);
            InitializeCells(items);
            Initialize(items);
            LoadState(items);
            SaveState(items);
            RestoreState(items);
            ApplyState(items);
            ApplyReferences(items);
            CopyTo(items);
            Register(items);
            OnBuildComplete(items);
            RegisterProperties(items);
            ApplyOverrides(items);
            AddPropertyRows(items);
            RegisterSections(items);
            InitializeCalcers(items);
            ApplyResults(items);
            ApplyMetadata(items);
            ApplyDesignLoads(items);
            AddEntries(items);
            RegisterNodes(items);
            RegisterLayers(items);
            RegisterFields(items);
            PopulateEntries(items);
            PopulateContents(items);
            InitializeColumns(items);
            FillProperties(items);
            FillDataMap(items);
            CollectParts(items);
            CollectFieldMetadata(items);
            BuildSections(items);
            BuildNodes(items);
            BuildItems(items);
            AddSections(items);
            AddRows(items);
            AddPlotItems(items);
            AddParagraphChildren(items);
            AddDetailItems(items);
            AddDependencies(items);
            AddComponents(items);
            AddCells(items);
            AddCalcItems(items);
            RegisterElements(items);
        }
        finally
        {
            building = outer;
        }
        return items.Values.ToList();
    }

    /// <summary>Adds an item to the dictionary being filled (keyed by the item's key).</summary>
    private void AddToBuilding(IPropertyItem item)
    {
        if (item == null)
        {
            return;
        }
        if (building == null)
        {
            building = new Dictionary<object, IPropertyItem>();
        }
        object key = item is IKeyed keyed && keyed.Key != null ? keyed.Key : item;
        building[key] = item;
    }

    internal void AddItem(IPropertyItem item) => AddToBuilding(item);

    internal void AddColumn(IPropertyItem item) => AddToBuilding(item);

    internal void AddCalcer(IPropertyItem item) => AddToBuilding(item);

    internal void AddProperty(IPropertyItem item) => AddToBuilding(item);

    internal void AddEditor(IPropertyItem item) => AddToBuilding(item);

    internal void AddView(IPropertyItem item) => AddToBuilding(item);

    internal void AddRow(IPropertyItem item) => AddToBuilding(item);

    internal void AddOutput(IPropertyItem item) => AddToBuilding(item);

    internal void AddOutputItem(IPropertyItem item) => AddToBuilding(item);

    internal void AddPart(IPropertyItem item) => AddToBuilding(item);

    internal void AddControl(IPropertyItem item) => AddToBuilding(item);

    internal void AddPropertyItem(IPropertyItem item) => AddToBuilding(item);

    internal void AddComponent(IPropertyItem item) => AddToBuilding(item);

    internal void AddDescriptor(IPropertyItem item) => AddToBuilding(item);

    internal void AddElement(IPropertyItem item) => AddToBuilding(item);

    internal void AddCell(IPropertyItem item) => AddToBuilding(item);

    internal void AddPropier(IPropertyItem item) => AddToBuilding(item);

    internal void implant(IPropertyItem item) => AddToBuilding(item);

    internal void AddInput(IPropertyItem item) => AddToBuilding(item);

    internal void AssignInput(IPropertyItem item) => AddToBuilding(item);

    internal void AddChild(IPropertyItem item) => AddToBuilding(item);

    internal void Add(IPropertyItem item) => AddToBuilding(item);

    internal void AddEntry(IPropertyItem item) => AddToBuilding(item);

    internal void AddField(IPropertyItem item) => AddToBuilding(item);

    internal void AddMember(IPropertyItem item) => AddToBuilding(item);

    internal void AddNode(IPropertyItem item) => AddToBuilding(item);

    internal void AddFactory(IPropertyItem item) => AddToBuilding(item);

    internal void ApplyAlignment(IPropertyItem item) => AddToBuilding(item);

    // Registration hooks: each subclass fills the dictionary through the one its file names.
    protected virtual void RegisterCalcers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void Populate(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterChildren(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterColumns(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectState(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectDependencies(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterDependencies(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyValues(Dictionary<object, IPropertyItem> items) { }
    protected virtual void FillValues(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectParameters(Dictionary<object, IPropertyItem> items) { }
    protected virtual void PopulateParameters(Dictionary<object, IPropertyItem> items) { }
    protected virtual void PopulateItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterParameters(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterComponents(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterCalculators(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterOutputs(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterParts(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterMembers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterDescriptors(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterHandlers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildDescriptors(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildOutputs(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildGrid(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectOutputItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddRowItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddColumns(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddCalcers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddChildren(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddDefaultElements(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddDefaultProperties(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddDesignMembers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void InitializeCells(Dictionary<object, IPropertyItem> items) { }
    protected virtual void Initialize(Dictionary<object, IPropertyItem> items) { }
    protected virtual void LoadState(Dictionary<object, IPropertyItem> items) { }
    protected virtual void SaveState(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RestoreState(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyState(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyReferences(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CopyTo(Dictionary<object, IPropertyItem> items) { }
    protected virtual void Register(Dictionary<object, IPropertyItem> items) { }
    protected virtual void OnBuildComplete(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterProperties(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyOverrides(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddPropertyRows(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterSections(Dictionary<object, IPropertyItem> items) { }
    protected virtual void InitializeCalcers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyResults(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyMetadata(Dictionary<object, IPropertyItem> items) { }
    protected virtual void ApplyDesignLoads(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddEntries(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterNodes(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterLayers(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterFields(Dictionary<object, IPropertyItem> items) { }
    protected virtual void PopulateEntries(Dictionary<object, IPropertyItem> items) { }
    protected virtual void PopulateContents(Dictionary<object, IPropertyItem> items) { }
    protected virtual void InitializeColumns(Dictionary<object, IPropertyItem> items) { }
    protected virtual void FillProperties(Dictionary<object, IPropertyItem> items) { }
    protected virtual void FillDataMap(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectParts(Dictionary<object, IPropertyItem> items) { }
    protected virtual void CollectFieldMetadata(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildSections(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildNodes(Dictionary<object, IPropertyItem> items) { }
    protected virtual void BuildItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddSections(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddRows(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddPlotItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddParagraphChildren(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddDetailItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddDependencies(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddComponents(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddCells(Dictionary<object, IPropertyItem> items) { }
    protected virtual void AddCalcItems(Dictionary<object, IPropertyItem> items) { }
    protected virtual void RegisterElements(Dictionary<object, IPropertyItem> items) { }
    #endregion

    /// <summary>Called when a build pass reaches the object.</summary>
    internal virtual void Visit(BuildOptions options) { }

    /// <summary>Called when a build pass is done with the object.</summary>
    internal virtual void Leave(BuildOptions options) { }

    void INodeVisitor.Visit(BuildOptions options) => Visit(options);
    void INodeVisitor.Leave(BuildOptions options) => Leave(options);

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
    IEnumerable<IPropertyItem> IPropertyEntryList.GetProperties() => GetProperties();

    #endregion
}
