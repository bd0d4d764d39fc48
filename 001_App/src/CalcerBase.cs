using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// Base of the model's calculated objects (sections, loads, report blocks, settings ...): a
/// calculation host owned by a node of the model, belonging to the model's command object
/// (AnnotationToolCommand) and inheriting the values of the parent hosts it is given.
/// </summary>
[Serializable]
internal partial class CalcerBase : CalcerKeys2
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
    internal static readonly CalcerKey DisplayTextKey = Key2("aqow", typeof(object));
    internal static readonly CalcerKey aqov = Key2("aqov", typeof(object));
    internal static readonly CalcerKey VisibilityKey = Key2("VisibilityKey", typeof(bool));
    internal static readonly CalcerKey VersionKey = Key2("VersionKey", typeof(object));
    internal static readonly CalcerKey SymmetricKey = Key2("SymmetricKey", typeof(bool));
    internal static readonly CalcerKey Foundation = Key2("Foundation", typeof(object));
    internal static readonly CalcerKey EnabledKey = Key2("EnabledKey", typeof(bool));
    internal static readonly CalcerKey TitleKey = Key2("TitleKey", typeof(string));
    internal static readonly CalcerKey ValueKey = Key2("ValueKey", typeof(object));

    private static CalcerKey Key2(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(CalcerBase), name, valueType);
    }

    #endregion

    private readonly AnnotationToolCommand command;

    private static int serialCounter = int.MinValue;

    /// <summary>
    /// The object's serial: one more than the last object's, counted from int.MinValue; the
    /// objects' ToString prints it as (serial - int.MinValue).
    /// </summary>
    internal readonly int SerialNumber = System.Threading.Interlocked.Increment(ref serialCounter);

    internal int EncodedId => SerialNumber;
    internal int Ordinal => SerialNumber;
    internal int instanceNumber => SerialNumber;

    internal CalcerBase(CalcerNode owner, AnnotationToolCommand command, params ICalcerHost[] hosts) : base(owner, hosts)
    {
        this.command = command;
    }

    /// <summary>A named object (the name is the value of the item-count key).</summary>
    internal CalcerBase(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : this(owner, command, hosts)
    {
        if (name != null)
        {
            SetCalcerLiteral(ItemCountKey, false, name);
        }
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

    internal AnnotationToolCommand GetOwnerCommand()
    {
        return command;
    }

    internal AnnotationToolCommand GetModel()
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

    internal string ReadName()
    {
        return GetName();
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

    /// <summary>The caption the user gave the object, or empty.</summary>
    internal string GetCustomCaption()
    {
        return GetValue(Label2) as string ?? string.Empty;
    }

    internal string GetDisplayName()
    {
        return GetCaptionOrName();
    }

    /// <summary>Gives the target this object's own value of the key, as one change of the history.</summary>
    internal void CopyLiteral(CalcerKeys2 target, CalcerKey key, int changeName = 0)
    {
        CopyValue(this, target, key);
    }

    /// <summary>The same copy with the key first (the order some files give it).</summary>
    internal void CopyLiteral(CalcerKey key, CalcerKeys2 target)
    {
        CopyValue(this, target, key);
    }

    /// <summary>The caption shown for the object: the user's caption, else the name.</summary>
    internal string GetCaptionOrName()
    {
        string caption = GetCustomCaption();
        return caption.Length == 0 ? GetName() : caption;
    }

    /// <summary>The standard row of the object's name.</summary>
    internal AlignmentProperty NameRow()
    {
        return StandardRow(ItemCountKey);
    }

    /// <summary>The standard row of the object's caption.</summary>
    internal AlignmentProperty CaptionRow()
    {
        return StandardRow(Label2);
    }

    /// <summary>The standard row of the object's comment.</summary>
    internal AlignmentProperty CommentRow()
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


    #region Hooks the subclasses override

    public virtual bool IsAvailable() => false;
    public virtual bool IsGroup() => false;
    public virtual bool IsCalculated() => false;

    internal virtual bool HasDesignData => false;
    public virtual bool IsExpandable() => false;
    public virtual bool CanEdit() => false;
    public virtual bool IsPersistent() => false;
    public virtual bool IsCalcEnabled() => false;
    public virtual bool IsSupported() => false;
    public virtual bool IsContainer() => false;
    public virtual bool IsGrouped() => false;
    public virtual bool CanRender() => false;
    public virtual bool IsRequired() => false;
    internal virtual bool IsTransient() => false;
    internal virtual bool IsOutputEnabled() => false;
    internal virtual bool IsCacheable() => false;
    internal virtual bool IsTerminal() => false;
    internal virtual bool CanClose() => false;
    internal virtual void EnsureDefaults() { }
    internal virtual void RefreshLiterals() { }
    internal virtual void ResetState() { }
    internal virtual void RefreshCalcers() { }
    internal virtual void InitializeLiterals() { }
    internal virtual void ResetDefaults() { }
    internal virtual void ResetLiterals() { }
    internal virtual void RefreshState() { }
    internal virtual void Duplicate() { }
    internal virtual void ComputeValues() { }
    internal virtual void RefreshDirtyState() { }
    internal virtual void ResetCalcerLiterals() { }
    internal virtual void ApplyDefaults() { }
    internal virtual void LoadState(BuildOptions options) { }
    internal virtual void Validate(BuildOptions options) { }
    internal virtual void InitializeFieldState(BuildOptions options) { }
    internal virtual void WriteState(BuildOptions options) { }
    internal virtual void LoadChildren(BuildOptions options) { }
    internal virtual void ApplyVisitor(BuildOptions options) { }
    internal virtual void AppendChild(BuildOptions options) { }
    internal virtual void ApplyDefaults(BuildOptions options) { }
    internal virtual void InitializeLayout(BuildOptions options) { }
    internal virtual void AppendColumns(BuildOptions options) { }
    internal virtual void ValidateBase(BuildOptions options) { }
    internal virtual void RegisterState(BuildOptions options) { }
    internal virtual void ContributeBlocks(BuildOptions options) { }
    internal virtual void Apply(BuildOptions options) { }
    internal virtual void OnCreate(BuildOptions options) { }
    internal virtual void WriteAttributes(BuildOptions options) { }
    internal virtual void UpdateValues(BuildOptions options) { }
    internal virtual void Initialize(BuildOptions options) { }
    internal virtual void ApplyState(BuildOptions options) { }
    internal virtual void WriteToModel(CSiAPIv1.cSapModel model, PausableWorker worker, int index) { }
    internal virtual void ApplyToModel(CSiAPIv1.cSapModel model, PausableWorker worker, int index) { }
    internal virtual void Execute(CSiAPIv1.cSapModel model, PausableWorker worker, int index) { }
    internal virtual void CollectResults(PrilaFens.DB_SettingsData.DBFile_Solid file) { }
    internal virtual void WriteData(PrilaFens.DB_SettingsData.DBFile_Solid file) { }
    internal virtual void ExportToSolidFile(PrilaFens.DB_SettingsData.DBFile_Solid file) { }
    internal virtual IEnumerable<object> GetChildren() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetChildObjects() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetEndpoints() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetChildren2() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetChildren3() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetChildren4() => Enumerable.Empty<object>();
    internal virtual IEnumerable<object> GetNodes() => Enumerable.Empty<object>();
    public virtual int CompareTo(object other)
    {
        return string.CompareOrdinal(ToString(), other?.ToString());
    }

    #endregion
}
