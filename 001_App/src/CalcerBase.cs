using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// Base of the model's calculated objects (sections, loads, report blocks, settings ...): a
/// calculation host owned by a node of the model, belonging to the model's command object
/// (AnnotationToolCommand) and inheriting the values of the parent hosts it is given. Its property
/// items (the rows a property grid shows) are gathered by the registration hooks below, which the
/// subclasses override under the names their files give them; GetProperties runs them all into one
/// dictionary (key to item), the Add... helpers filling it.
/// </summary>
[Serializable]
internal class CalcerBase : CalcerKeys2
{
    #region Keys and shared caches

    internal static readonly CalcerKey Version2 = Key2("Version2", typeof(object));
    internal static readonly CalcerKey ShowOptions = Key2("ShowOptions", typeof(bool));
    internal static readonly CalcerKey ResultsKey = Key2("ResultsKey", typeof(object));
    internal static readonly CalcerKey DefaultKey = Key2("DefaultKey", typeof(object));
    internal static readonly CalcerKey ContentInfo = Key2("ContentInfo", typeof(object));
    internal static readonly CalcerKey MODEL_IN_TRANSLATION = Key2("MODEL_IN_TRANSLATION", typeof(bool));
    internal static readonly CalcerKey OwnerKey = Key2("OwnerKey", typeof(object));
    internal static readonly CalcerKey PointsDefinition = Key2("PointsDefinition", typeof(object));
    internal static readonly CalcerKey aqow = Key2("aqow", typeof(object));
    internal static readonly CalcerKey aqov = Key2("aqov", typeof(object));
    internal static readonly CalcerKey VisibilityKey = Key2("VisibilityKey", typeof(bool));
    internal static readonly CalcerKey VersionKey = Key2("VersionKey", typeof(object));
    internal static readonly CalcerKey SymmetricKey = Key2("SymmetricKey", typeof(bool));
    internal static readonly CalcerKey Foundation = Key2("Foundation", typeof(object));
    internal static readonly CalcerKey EnabledKey = Key2("EnabledKey", typeof(bool));

    private static CalcerKey Key2(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(CalcerBase), name, valueType);
    }

    /// <summary>Property items made for the hosts, kept weakly so a grid that lets go frees them.</summary>
    internal static readonly Dictionary<object, WeakReference> CaseTextSource = new Dictionary<object, WeakReference>();

    internal static Dictionary<object, WeakReference> PropertyMap => CaseTextSource;

    internal static Dictionary<object, WeakReference> atel => CaseTextSource;

    #endregion

    private readonly AnnotationToolCommand command;

    [NonSerialized]
    private Dictionary<object, DUPI> building;

    internal CalcerBase(CalcerNode owner, AnnotationToolCommand command, params ICalcerHost[] hosts) : base(owner, hosts)
    {
        this.command = command;
    }

    /// <summary>
    /// A copy of the source under a new name: the copy starts with the source's own values (literals,
    /// paths and calculations alike), then reads on independently.
    /// </summary>
    internal CalcerBase(CalcerNode owner, AnnotationToolCommand command, string name, CalcerBase source, params ICalcerHost[] hosts) : this(owner, command, hosts)
    {
        if (source != null)
        {
            foreach (CalcerKey key in source.GetKeys())
            {
                if (source.TryFindOwn(key, out IValueSource value))
                {
                    SetSource(key, false, value);
                }
            }
        }
        if (name != null)
        {
            SetCalcerLiteral(ItemCountKey, false, name);
        }
    }

    #region Model

    internal AnnotationToolCommand GetCommand()
    {
        return command;
    }

    internal AnnotationToolCommand GetToolCommand()
    {
        return command;
    }

    internal AnnotationToolCommand aqox()
    {
        return command;
    }

    internal CalcerNode GetOwner()
    {
        return GetOwnerNode();
    }

    internal CalcerNode GetParent()
    {
        return GetOwnerNode();
    }

    /// <summary>The name of the object: the value of the item-count (name) key.</summary>
    internal string GetName()
    {
        return GetValue(ItemCountKey) as string ?? string.Empty;
    }

    internal string __n8cdb06f69e5e6d68c21a84f8()
    {
        return GetName();
    }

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

    internal CalcerContext atfd()
    {
        return GetContext();
    }

    /// <summary>Tells the views and the dependent nodes that this object's values are to be read again.</summary>
    internal void Invalidate()
    {
        RaisePropertiesChanged();
        Recalculate();
    }

    internal dynamic GetCalcerLiteral(CalcerKey key)
    {
        return GetValue(key);
    }

    internal dynamic GetLiteralValue(CalcerKey key)
    {
        return GetValue(key);
    }

    internal dynamic GetLiteral(CalcerKey key)
    {
        return GetValue(key);
    }

    /// <summary>Tells the views and dependents after the object's children or values were rebuilt.</summary>
    internal void atjw()
    {
        Invalidate();
    }

    /// <summary>The caption the user gave the object, or empty.</summary>
    internal string GetCustomCaption()
    {
        return GetValue(Label2) as string ?? string.Empty;
    }

    internal string GetDisplayName()
    {
        return atkf();
    }

    /// <summary>Gives the target this object's own value of the key, as one change of the history.</summary>
    internal void CopyLiteral(CalcerKeys2 target, CalcerKey key, int changeName)
    {
        CopyValue(this, target, key);
    }

    /// <summary>The caption shown for the object: the user's caption, else the name.</summary>
    internal string atkf()
    {
        string caption = GetCustomCaption();
        return caption.Length == 0 ? GetName() : caption;
    }

    /// <summary>The standard row of the object's name.</summary>
    internal AlignmentProperty __n86c0740e53e46fc064f1f3b0()
    {
        return StandardRow(ItemCountKey);
    }

    /// <summary>The standard row of the object's caption.</summary>
    internal AlignmentProperty __n4e5751d054e65b50b2e6f2b0()
    {
        return StandardRow(Label2);
    }

    /// <summary>The standard row of the object's comment.</summary>
    internal AlignmentProperty __n8de34750f79f951bf404276e()
    {
        return StandardRow(CommentKey);
    }

    private AlignmentProperty StandardRow(CalcerKey key)
    {
        return AlignmentProperty.GetOrCreate(this, key, this, false, true, default(ColumnMode), false, false, false, false, false, GetContext(), CaseTextSource);
    }

    public override string ToString()
    {
        string name = GetName();
        return name.Length == 0 ? base.ToString() : name;
    }

    #endregion

    #region Property items

    /// <summary>
    /// The property items of this object: every registration hook runs into one dictionary, in the
    /// order below; a later item under the same key replaces an earlier one.
    /// </summary>
    internal override IEnumerable<DUPI> GetProperties()
    {
        var items = new Dictionary<object, DUPI>();
        Dictionary<object, DUPI> outer = building;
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
            __n7ad289ca917183da475b037a(items);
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
        }
        finally
        {
            building = outer;
        }
        return items.Values.ToList();
    }

    /// <summary>Adds an item to the dictionary being filled (keyed by the item's key).</summary>
    private void AddToBuilding(DUPI item)
    {
        if (item == null)
        {
            return;
        }
        if (building == null)
        {
            building = new Dictionary<object, DUPI>();
        }
        object key = item is IKeyed keyed && keyed.Key != null ? keyed.Key : item;
        building[key] = item;
    }

    internal void AddItem(DUPI item) => AddToBuilding(item);

    internal void AddColumn(DUPI item) => AddToBuilding(item);

    internal void AddCalcer(DUPI item) => AddToBuilding(item);

    internal void AddProperty(DUPI item) => AddToBuilding(item);

    internal void AddEditor(DUPI item) => AddToBuilding(item);

    internal void AddView(DUPI item) => AddToBuilding(item);

    internal void AddRow(DUPI item) => AddToBuilding(item);

    internal void AddOutput(DUPI item) => AddToBuilding(item);

    internal void AddOutputItem(DUPI item) => AddToBuilding(item);

    internal void AddPart(DUPI item) => AddToBuilding(item);

    internal void AddControl(DUPI item) => AddToBuilding(item);

    internal void AddPropertyItem(DUPI item) => AddToBuilding(item);

    internal void AddComponent(DUPI item) => AddToBuilding(item);

    internal void AddDescriptor(DUPI item) => AddToBuilding(item);

    internal void AddElement(DUPI item) => AddToBuilding(item);

    internal void AddCell(DUPI item) => AddToBuilding(item);

    internal void AddPropier(DUPI item) => AddToBuilding(item);

    internal void atkd(DUPI item) => AddToBuilding(item);

    internal void implant(DUPI item) => AddToBuilding(item);

    // Registration hooks: each subclass fills the dictionary through the one its file names.
    protected virtual void RegisterCalcers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void Populate(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterChildren(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterColumns(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectState(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectDependencies(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterDependencies(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyValues(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void FillValues(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectParameters(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void PopulateParameters(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void PopulateItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterParameters(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterComponents(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterCalculators(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterOutputs(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterParts(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterMembers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterDescriptors(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterHandlers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildDescriptors(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildOutputs(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildGrid(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectOutputItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddRowItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddColumns(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddCalcers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddChildren(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddDefaultElements(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddDefaultProperties(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddDesignMembers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void InitializeCells(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void Initialize(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void LoadState(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void SaveState(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RestoreState(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyState(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyReferences(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CopyTo(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void Register(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void OnBuildComplete(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterProperties(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyOverrides(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void __n7ad289ca917183da475b037a(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterSections(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void InitializeCalcers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyResults(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyMetadata(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void ApplyDesignLoads(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddEntries(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterNodes(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterLayers(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void RegisterFields(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void PopulateEntries(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void PopulateContents(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void InitializeColumns(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void FillProperties(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void FillDataMap(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectParts(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void CollectFieldMetadata(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildSections(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildNodes(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void BuildItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddSections(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddRows(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddPlotItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddParagraphChildren(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddDetailItems(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddDependencies(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddComponents(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddCells(Dictionary<object, DUPI> items)
    {
    }

    protected virtual void AddCalcItems(Dictionary<object, DUPI> items)
    {
    }

    #endregion

    #region Hooks the subclasses override

    public virtual bool IsAvailable()
    {
        return false;
    }

    public virtual bool IsGroup()
    {
        return false;
    }

    public virtual bool IsCalculated()
    {
        return false;
    }

    public virtual bool IsExpandable()
    {
        return false;
    }

    public virtual bool CanEdit()
    {
        return false;
    }

    public virtual bool IsPersistent()
    {
        return false;
    }

    public virtual bool IsCalcEnabled()
    {
        return false;
    }

    public virtual bool IsSupported()
    {
        return false;
    }

    public virtual bool IsContainer()
    {
        return false;
    }

    public virtual bool IsGrouped()
    {
        return false;
    }

    public virtual bool CanRender()
    {
        return false;
    }

    public virtual bool IsRequired()
    {
        return false;
    }

    internal virtual bool IsTransient()
    {
        return false;
    }

    internal virtual bool IsOutputEnabled()
    {
        return false;
    }

    internal virtual bool IsCacheable()
    {
        return false;
    }

    internal virtual bool IsTerminal()
    {
        return false;
    }

    internal virtual bool CanClose()
    {
        return false;
    }

    internal virtual void EnsureDefaults()
    {
    }

    internal virtual void RefreshLiterals()
    {
    }

    internal virtual void ResetState()
    {
    }

    internal virtual void RefreshCalcers()
    {
    }

    internal virtual void InitializeLiterals()
    {
    }

    internal virtual void ResetDefaults()
    {
    }

    internal virtual void ResetLiterals()
    {
    }

    internal virtual void RefreshState()
    {
    }

    internal virtual void Duplicate()
    {
    }

    internal virtual void ComputeValues()
    {
    }

    internal virtual void RefreshDirtyState()
    {
    }

    internal virtual void ResetCalcerLiterals()
    {
    }

    internal virtual void ApplyDefaults()
    {
    }

    internal virtual void LoadState(BuildOptions options)
    {
    }

    internal virtual void Validate(BuildOptions options)
    {
    }

    internal virtual void InitializeFieldState(BuildOptions options)
    {
    }

    internal virtual void WriteState(BuildOptions options)
    {
    }

    internal virtual void LoadChildren(BuildOptions options)
    {
    }

    internal virtual void ApplyVisitor(BuildOptions options)
    {
    }

    internal virtual void AppendChild(BuildOptions options)
    {
    }

    internal virtual void ApplyDefaults(BuildOptions options)
    {
    }

    internal virtual void InitializeLayout(BuildOptions options)
    {
    }

    internal virtual void AppendColumns(BuildOptions options)
    {
    }

    internal virtual void ValidateBase(BuildOptions options)
    {
    }

    internal virtual void RegisterState(BuildOptions options)
    {
    }

    internal virtual void ContributeBlocks(BuildOptions options)
    {
    }

    internal virtual void Apply(BuildOptions options)
    {
    }

    internal virtual void Visit(BuildOptions options)
    {
    }

    internal virtual void Leave(BuildOptions options)
    {
    }

    internal virtual void OnCreate(BuildOptions options)
    {
    }

    internal virtual void WriteAttributes(BuildOptions options)
    {
    }

    internal virtual void UpdateValues(BuildOptions options)
    {
    }

    internal virtual void Initialize(BuildOptions options)
    {
    }

    internal virtual void __nf478ca82f8ffd1a437ffbea0(CSiAPIv1.cSapModel model, PausableWorker worker, int index)
    {
    }

    internal virtual void ApplyToModel(CSiAPIv1.cSapModel model, PausableWorker worker, int index)
    {
    }

    internal virtual void Execute(CSiAPIv1.cSapModel model, PausableWorker worker, int index)
    {
    }

    internal virtual void CollectResults(PrilaFens.DB_SettingsData.DBFile_Solid file)
    {
    }

    internal virtual void WriteData(PrilaFens.DB_SettingsData.DBFile_Solid file)
    {
    }

    internal virtual void ExportToSolidFile(PrilaFens.DB_SettingsData.DBFile_Solid file)
    {
    }

    internal virtual IEnumerable<object> GetChildren()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetChildObjects()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetEndpoints()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetChildren2()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetChildren3()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetChildren4()
    {
        return Enumerable.Empty<object>();
    }

    internal virtual IEnumerable<object> GetNodes()
    {
        return Enumerable.Empty<object>();
    }

    public virtual int CompareTo(object other)
    {
        return string.CompareOrdinal(ToString(), other?.ToString());
    }

    #endregion
}
