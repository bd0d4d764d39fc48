[System.Serializable]
public sealed partial class ResourceKey : System.IEquatable<ResourceKey>
{
    /// <summary>
    /// The key's identity is level and id together, since Equals and GetHashCode both read only
    /// these two fields. Changing either field through SetLevel or SetId after the key is stored in
    /// a hash-based collection changes its hash code, so the collection can no longer find it.
    /// </summary>
    private byte level;
    private System.Guid id;
    public ResourceKey(byte level, System.Guid id)
    {
        this.level = level
        ;
        this.id = id;
    }
    /// <summary>
    /// idText must be in a format System.Guid.Parse accepts. A malformed string makes Parse throw
    /// FormatException, and a null string throws ArgumentNullException, before the main constructor
    /// runs.
    /// </summary>
    public ResourceKey(byte level, string idText) : this(level, System.Guid.Parse(idText))
    { }
    /// <summary>
    /// Each call draws a fresh random Guid, so two keys built this way with the same level compare
    /// unequal.
    /// </summary>
    public ResourceKey(byte level) : this(level, System.Guid.NewGuid())
    { }
    public byte GetLevel()
    {
    return level;
    }
    public void SetLevel(byte value)
    {
        level = value;
    }
    public System.Guid GetId()
    {
        return id;
    }
    /// <summary>
    /// Returns the Guid itself, the same value as GetId, with no conversion to text.
    /// </summary>
    public System.Guid GetText() => id;
    public void SetId(System.Guid value)
    {
        id = value;
    }
    /// <summary>
    /// Builds a new instance on every call. These instances are distinct objects but compare equal
    /// through Equals and ==, because their level and id match.
    /// </summary>
    public static ResourceKey CreateEmpty()
    {
        return new ResourceKey(0, System.Guid.Empty);
    }
    public override bool Equals(object other)
    {
    // A null argument, or an object that is not a ResourceKey, becomes null through the as cast,
    // and the typed Equals then returns false.
    return Equals(other as ResourceKey);
    }
    public bool Equals(ResourceKey other)
    {
        // This is value equality, so two separate instances with the same level and Guid are
        // equal.
        return other != null && level == other.level && id.Equals(other.id)
        ;
    }
    public override int GetHashCode()
    {
        // Combines the hashes of level and id, so keys that are equal under Equals always produce
        // the same hash code.
        return (-1802571260 + level.GetHashCode()) * -1521134295 + id.GetHashCode();
    }
    public static bool operator==(ResourceKey left, ResourceKey right)
    {
        // EqualityComparer.Default handles null on either side before it calls Equals. Two null
        // references therefore compare equal, and a null operand never throws here.
        return System.Collections.Generic.EqualityComparer<ResourceKey>.Default.Equals(left, right);
    }
    /// <summary>
    /// Defined as the negation of ==, so the two operators cannot disagree.
    /// </summary>
    public static bool operator !=(ResourceKey left, ResourceKey right) => !(left == right);
}

[System.Serializable]
internal partial class ConvertedValue : OperatorKind
{
    /// <summary>
    /// These flags choose which control CreateHeaderControl and CreateValueControl build. When a
    /// flag is false, the method returns a CalcItem list over all values of the type. When it is
    /// true, the method returns a left-aligned AlignmentProperty instead.
    /// </summary>
    private bool headerFixed;
    private bool valueFixed;

    /// <summary>
    /// These static column nodes are shared by every instance. The constructor stores an instance's
    /// values against them through SetCalcerLiteral, and GetValue reads them back. HeaderColumn
    /// holds a CalcerTypeCode, and ValueColumn holds a CalcerUnitSystem.
    /// </summary>
    internal static readonly ObjectValueNode HeaderColumn = new ObjectValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995075542)), StringDecoder.GetString(995075467), string.Empty, StringDecoder.GetString(995075479))
    ,typeof(CalcerTypeCode)
    ,null,false,false)
    ;

    internal static readonly ObjectValueNode ValueColumn = new ObjectValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995075508)), StringDecoder.GetString(995075177), string.Empty, StringDecoder.GetString(995075479))
    ,typeof(CalcerUnitSystem)
    ,null,false,false)
    ;

    /// <summary>
    /// StatusColumn, ActionColumn, NoteColumn and FooterColumn are typed columns, each bound to an
    /// AnnotationToolCommand. FooterColumn uses Standard1, the same command as StatusColumn.
    /// </summary>
    internal static readonly TypedValueNode StatusColumn = new TypedValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075086)), StringDecoder.GetString(995075107), string.Empty, StringDecoder.GetString(995075479)), AnnotationToolCommand.Standard1
    ,null,null)
    ;
    internal static readonly TypedValueNode ActionColumn = new TypedValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075271)), StringDecoder.GetString(995075320), string.Empty, StringDecoder.GetString(995075479)), AnnotationToolCommand.Standard2
    ,null,null)
    ;
    internal static readonly TypedValueNode NoteColumn = new TypedValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075206)), StringDecoder.GetString(994754268), string.Empty, StringDecoder.GetString(995075479)), AnnotationToolCommand.Standard3
    ,null,null)
    ;
    internal static readonly TypedValueNode FooterColumn = new TypedValueNode(typeof(ConvertedValue), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075259)), StringDecoder.GetString(995075948), string.Empty, StringDecoder.GetString(995075479)), AnnotationToolCommand.Standard1
    ,null,null)
    ;

    /// <summary>
    /// baseValue goes to the base constructor. The header, value, status, action and note columns
    /// each get a literal value. The footer gets no literal; its slot is handed to a
    /// DerivedValueBuilder instead.
    /// </summary>
    internal ConvertedValue(CalcerNode parent, AnnotationToolCommand command, string name, CalcerTypeCode headerValue, CalcerUnitSystem unitSystem, bool headerFixed, bool valueFixed, double baseValue, double statusValue, double actionValue, double noteValue) : base(parent, command, name, baseValue)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995075535));
        this.headerFixed = headerFixed;
        this.valueFixed = valueFixed;

        SetCalcerLiteral(HeaderColumn, false, (object)headerValue);
        SetCalcerLiteral(ValueColumn, false, (object)unitSystem);
        SetCalcerLiteral(StatusColumn, false, (object)statusValue);
        SetCalcerLiteral(ActionColumn, false, (object)actionValue);
        SetCalcerLiteral(NoteColumn, false, (object)noteValue);


        // The builder's constructor is called only for its effect on the footer slot. The new
        // object is not kept in a field.
        new DerivedValueBuilder(GetSlot(FooterColumn, false), FooterColumn);
    }

    /// <summary>
    /// Both fixed flags are taken from the source when it is a ConvertedValue. Otherwise they keep
    /// their default false, so an instance built this way gets editable header and value controls.
    /// </summary>
    internal ConvertedValue(CalcerNode parent, AnnotationToolCommand command, string name, CalcerBase source) : base(parent, command, name, source)
    {
        if(source is ConvertedValue other)
        {
            headerFixed = other.headerFixed;
            valueFixed = other.valueFixed;
        }
    }

    /// <summary>
    /// If the header value is missing or is not a CalcerTypeCode, the as cast yields null and
    /// reading Value throws NullReferenceException.
    /// </summary>
    internal CalcerTypeCodeValue GetPrimaryItem()
    {
        return (GetValue(HeaderColumn) as CalcerTypeCode).Value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsTransient()
    {
        return false;
    }

    /// <summary>
    /// Creates the copy through the copying constructor, so the fixed flags carry over, and names
    /// it after this item plus a suffix. The copy is built before base.Duplicate runs, and the new
    /// object is not returned.
    /// </summary>
    internal override void Duplicate()
    {
        new ConvertedValue(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), (CalcerBase)this);
        base.Duplicate();
    }
    
    
    /// <summary>
    /// The base controls are added first, then the six column controls in the fixed order header,
    /// value, status, action, note, footer.
    /// </summary>
    protected override void CollectDependencies(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> controls)
    {
        base.CollectDependencies(controls);
        AddControl(CreateHeaderControl());
        AddControl(CreateValueControl());
        AddControl(CreateStatusControl());
        AddControl(CreateActionControl());
        AddControl(CreateNoteControl());
        AddControl(CreateFooterControl());
    }

    internal Dialogs.IPropertyItem CreateHeaderControl()
    {
        // In this branch the header is editable as a list over CalcerTypeCode.GetValues(), in
        // column mode 2. The fixed branch below uses column mode 1 instead.
        if(!headerFixed)
            return CalcItem<CalcerTypeCode>.GetOrCreate(false, HeaderColumn, HeaderColumn, this, false, true, CalcerTypeCode.GetValues(), (ColumnMode)2, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);

        return AlignmentProperty.GetOrCreate(HeaderColumn, HeaderColumn, this, false, true, (ColumnMode)1, false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal Dialogs.IPropertyItem CreateValueControl()
    {
        if(!valueFixed)
            return CalcItem<CalcerUnitSystem>.GetOrCreate(false, ValueColumn, ValueColumn, this, false, true, CalcerUnitSystem.GetValues(), (ColumnMode)2, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);
        return AlignmentProperty.GetOrCreate(ValueColumn, ValueColumn, this, false, true, (ColumnMode)1, false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// This method is virtual, unlike the other Create methods. A subclass override therefore
    /// replaces the status control that CollectDependencies adds.
    /// </summary>
    internal virtual Dialogs.IPropertyItem CreateStatusControl()
    {
        return DoublePropertyItem.GetOrCreate(StatusColumn, StatusColumn, this, false, true, (ColumnMode)2, false, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
    }

    internal Dialogs.IPropertyItem CreateActionControl()
    {
        return DoublePropertyItem.GetOrCreate(ActionColumn, ActionColumn, this, false, true, (ColumnMode)2, false, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
    }

    internal Dialogs.IPropertyItem CreateNoteControl()
    {
        return DoublePropertyItem.GetOrCreate(NoteColumn, NoteColumn, this, false, true, (ColumnMode)2, false, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
    }

    internal Dialogs.IPropertyItem CreateFooterControl()
    {
        // The footer control differs from the status, action and note controls in two arguments:
        // the fourth is true and the eighth is false.
        return DoublePropertyItem.GetOrCreate(FooterColumn, FooterColumn, this, true, true, (ColumnMode)2, false, false, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
    }

    /// <summary>
    /// Holds one call site that ConvertToItem creates on first use and then reuses on every later
    /// call.
    /// </summary>
    private static class CallSiteHolder
    {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, CalcerTypeCode>> ConvertSite;
    }

    /// <summary>
    /// GetPrimaryItem uses an as cast, but this method converts the header value through the C#
    /// runtime binder with an explicit conversion to CalcerTypeCode. Any explicit conversion
    /// defined on the value's runtime type therefore applies. A value that cannot convert throws
    /// RuntimeBinderException instead of giving null.
    /// </summary>
    internal CalcerTypeCodeValue ConvertToItem()
    {
        if(CallSiteHolder.ConvertSite == null)
            CallSiteHolder.ConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, CalcerTypeCode>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ConvertExplicit, typeof(CalcerTypeCode), typeof(ConvertedValue)));
        return CallSiteHolder.ConvertSite.Target.Invoke(CallSiteHolder.ConvertSite , GetValue(HeaderColumn)).Value;
    }
}

/// <summary>
/// Sets ShowDetails to true and attaches a CircleFeatureBuilder to PointList at construction.
/// EnsureDefaults later restores the builder and the two summaries when they are absent.
/// </summary>
[System.Serializable]
internal abstract class EvaluatorBase : NamedItem3
{
    /// <summary>
    /// The title column holds a ForceSummary value.
    /// </summary>
    internal static readonly ObjectValueNode TitleColumn = new ObjectValueNode(typeof(EvaluatorBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044731)), StringDecoder.GetString(995053596), StringDecoder.GetString(994768457), StringDecoder.GetString(995053628))
    ,typeof(ForceSummary)
    ,null,false,false)
    ;

    /// <summary>
    /// The dimension is cast to ConvertedValue before the base constructor receives it, and flag
    /// passes through unchanged.
    /// </summary>
    internal EvaluatorBase(CalcerNode parent, AnnotationToolCommand command, string name, Dimension dimension, bool flag) : base(parent, command, (ConvertedValue)dimension, name, flag)
    {
        SetCalcerLiteral(NamedItem3.ShowDetails, false, (object)(bool)true);

        new CircleFeatureBuilder(GetSlot(NamedItem3.PointList, false), NamedItem3.PointList);
    }

    /// <summary>
    /// Adds only the defaults that are missing, so repeated calls keep existing summaries.
    /// base.EnsureDefaults runs last, after these defaults are in place.
    /// </summary>
    internal override void EnsureDefaults()
    {
        if(!HasItem(NamedItem3.MomentSummaryKey))
            SetCalcerLiteral(NamedItem3.MomentSummaryKey, false, new MomentSummary((SectionShape)0));
        if(!HasItem(NamedItem3.DriftSummaryKey))
            SetCalcerLiteral(NamedItem3.DriftSummaryKey, false, new DriftSummary((DesignOption)0));
        // When TryFindValue finds no source at all, no builder is attached here. Only an existing
        // source of another type is replaced by a new CircleFeatureBuilder.
        if(TryFindValue(NamedItem3.PointList, out Dialogs.IValueSource source) && !(source is CircleFeatureBuilder))
            new CircleFeatureBuilder(GetSlot(NamedItem3.PointList, false), NamedItem3.PointList);
        base.EnsureDefaults();
    }
}
