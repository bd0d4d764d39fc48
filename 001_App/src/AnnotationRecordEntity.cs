/// <summary>
/// Wraps an AnnotationToolCommand as a row entity made of calc properties, seeds those properties
/// from the command, and exposes one column for each. The constructor passes the command's allies
/// to the base as its context, keeps the command, and then writes starting literals: the command's
/// record set, the first building whose primary item is Finished (used for both status and time), a
/// count of 3, decoded text for name and label, and a false enabled flag. RegisterColumns later
/// builds the columns through the Create methods. Three of those methods offer choices filtered
/// from a freshly built calc list. The nested PredicateCache keeps the filter delegates, created
/// lazily and shared by every instance.
/// </summary>
[System.Serializable]
internal sealed class AnnotationRecordEntity : EntityBase {
    /// <summary>
    /// Set only in the constructor. It is kept so the list views can call BuildCalcList each time a
    /// column is created, after construction has finished.
    /// </summary>
    private AnnotationToolCommand command;
    /// <summary>
    /// The base arguments are evaluated before the body runs, so a null source throws while reading
    /// source.allies, before anything is stored.
    /// </summary>
    internal AnnotationRecordEntity(AnnotationToolCommand source)
        : base((ContextProvider)source.allies, new CalcerOptions(), System.Array.Empty<CalcerInterop.ICalcerHost>())
    {
        command = source;
        SetCalcerLiteral(ItemsProperty, false, source.GetRecordSet());
        // Stores the first entry of source.buildings whose primary item is Finished, or null if no
        // entry matches. The filter delegate is created on first use and cached in the static
        // field through the ?? assignment. IsCompleted has no null check, so a null entry reached
        // before a match throws here.
        SetCalcerLiteral(StatusProperty, false, System.Linq.Enumerable.FirstOrDefault<ConvertedValue>(System.Linq.Enumerable.Where<ConvertedValue>((System.Collections.Generic.IEnumerable<ConvertedValue>)source.buildings, AnnotationRecordEntity.PredicateCache.ActiveItemFilter ?? (AnnotationRecordEntity.PredicateCache.ActiveItemFilter = new System.Func<ConvertedValue, bool>(AnnotationRecordEntity.PredicateCache.Instance.IsCompleted)))));
        // IsClosed runs the same test as IsCompleted, so Time starts with the same building as
        // Status.
        SetCalcerLiteral(TimeProperty, false, System.Linq.Enumerable.FirstOrDefault<ConvertedValue>(System.Linq.Enumerable.Where<ConvertedValue>((System.Collections.Generic.IEnumerable<ConvertedValue>)source.buildings, AnnotationRecordEntity.PredicateCache.ClosedItemFilter ?? (AnnotationRecordEntity.PredicateCache.ClosedItemFilter = new System.Func<ConvertedValue, bool>(AnnotationRecordEntity.PredicateCache.Instance.IsClosed)))));
        // Boxed as a double because CountProperty is shown through a DoublePropertyItem column.
        SetCalcerLiteral(CountProperty, false, (object)3d);
        // Name and Label start with the same decoded text.
        SetCalcerLiteral(NameProperty, false, StringDecoder.GetString(994749543));
        SetCalcerLiteral(LabelProperty, false, StringDecoder.GetString(994749543));
        SetCalcerLiteral(EnabledProperty, false, (object)false);
    }
    /// <summary>
    /// Items is typed ConvertedValue, while Status and Time below are typed OperatorKind. These
    /// descriptors use resource category 11.
    /// </summary>
    internal static readonly CalcerProperty ItemsProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749563)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ConvertedValue), null, false, false);
    internal static readonly CalcerProperty StatusProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749484)), StringDecoder.GetString(994749633), StringDecoder.GetString(994749664), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(OperatorKind), null, false, false);
    internal static readonly CalcerProperty TimeProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749585)), StringDecoder.GetString(994750282), StringDecoder.GetString(994750304), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(OperatorKind), null, false, false);
    internal static readonly CalcerProperty NameProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994750225)), StringDecoder.GetString(994831115), StringDecoder.GetString(994769512), StringDecoder.GetString(994750410), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    internal static readonly CalcerProperty LabelProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994750421)), StringDecoder.GetString(994832893), StringDecoder.GetString(994749168), StringDecoder.GetString(994750410), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    /// <summary>
    /// Unlike its siblings, Count is a TypedValueNode built from AnnotationToolCommand.Standard,
    /// and its resource key uses category 12.
    /// </summary>
    internal static readonly TypedValueNode CountProperty = new TypedValueNode(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994750350)), StringDecoder.GetString(994763993), StringDecoder.GetString(994750371), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly CalcerProperty EnabledProperty = new CalcerProperty(typeof(AnnotationRecordEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994750022)), StringDecoder.GetString(994749840), StringDecoder.GetString(994749884), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);
    /// <summary>
    /// The base slots are registered first, then each column is added in this fixed order, with
    /// Count last even though its literal is set fourth.
    /// </summary>
    protected override void RegisterColumns(System.Collections.Generic.Dictionary<object, CalcerInterop.IPropertyItem> slots)
    {
        base.RegisterColumns(slots);
        AddColumn(CreateItemsView());
        AddColumn(CreateStatusView());
        AddColumn(CreateTimeView());
        AddColumn(CreateNameColumn());
        AddColumn(CreateLabelColumn());
        AddColumn(CreateEnabledColumn());
        AddColumn(CreateCountColumn());
    }
    /// <summary>
    /// The Items, Status and Time views pass the same arguments except for the property and the
    /// filter applied to BuildCalcList.
    /// </summary>
    internal CalcItem<ConvertedValue> CreateItemsView()
    {
        // BuildCalcList is called again each time the view is created, and only ConcreteMaterial
        // entries are offered as items.
        return CalcItem<ConvertedValue>.GetOrCreate(false, ItemsProperty, ItemsProperty, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>((System.Collections.Generic.IEnumerable<ConvertedValue>)command.BuildCalcList(), AnnotationRecordEntity.PredicateCache.TypedItemFilter ?? (AnnotationRecordEntity.PredicateCache.TypedItemFilter = new System.Func<ConvertedValue, bool>(AnnotationRecordEntity.PredicateCache.Instance.IsHeaderRecord))), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null
        );
    }
    /// <summary>
    /// The choices are BuildCalcList entries whose primary item is Finished, with null entries
    /// skipped. The starting value comes from source.buildings instead, so it can differ from every
    /// choice offered.
    /// </summary>
    internal CalcItem<OperatorKind> CreateStatusView()
    {
        return CalcItem<OperatorKind>.GetOrCreate(false, StatusProperty, StatusProperty, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>((System.Collections.Generic.IEnumerable<ConvertedValue>)command.BuildCalcList(), AnnotationRecordEntity.PredicateCache.StatusItemFilter ?? (AnnotationRecordEntity.PredicateCache.StatusItemFilter = new System.Func<ConvertedValue, bool>(AnnotationRecordEntity.PredicateCache.Instance.IsCompletedOrNull))), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null
        );
    }
    /// <summary>
    /// Its filter has the same outcome as the Status filter, so both views list the same entries.
    /// </summary>
    internal CalcItem<OperatorKind> CreateTimeView()
    {
        return CalcItem<OperatorKind>.GetOrCreate(false, TimeProperty, TimeProperty, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>((System.Collections.Generic.IEnumerable<ConvertedValue>)command.BuildCalcList(), AnnotationRecordEntity.PredicateCache.TimeItemFilter ?? (AnnotationRecordEntity.PredicateCache.TimeItemFilter = new System.Func<ConvertedValue, bool>(AnnotationRecordEntity.PredicateCache.Instance.IsClosedOrNull))), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null
        );
    }
    /// <summary>
    /// A numeric column with no choice list, stretched to fill.
    /// </summary>
    internal DoublePropertyItem CreateCountColumn()
    {
        return DoublePropertyItem.GetOrCreate(CountProperty, CountProperty, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null
        );
    }
    /// <summary>
    /// Name and Label are left-aligned and use ColumnMode.Default, unlike the stretched columns.
    /// </summary>
    internal AlignmentProperty CreateNameColumn()
    {
        return AlignmentProperty.GetOrCreate(NameProperty, NameProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left
        );
    }
    internal AlignmentProperty CreateLabelColumn()
    {
        return AlignmentProperty.GetOrCreate(LabelProperty, LabelProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Enabled holds a bool but is shown through AlignmentProperty like the text columns, with
    /// Stretch mode and two extra flags set to true.
    /// </summary>
    internal AlignmentProperty CreateEnabledColumn()
    {
        return AlignmentProperty.GetOrCreate(EnabledProperty, EnabledProperty, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Instance is the single target for every cached delegate. The static filter fields start null
    /// and are filled on first use without locking, so the last assignment made is the one that
    /// stays.
    /// </summary>
    [System.Serializable]
    private sealed class PredicateCache {
        public static System.Func<ConvertedValue, bool> ActiveItemFilter;
        public static System.Func<ConvertedValue, bool> ClosedItemFilter;
        public static System.Func<ConvertedValue, bool> TypedItemFilter;
        public static System.Func<ConvertedValue, bool> StatusItemFilter;
        public static System.Func<ConvertedValue, bool> TimeItemFilter;
        public static readonly AnnotationRecordEntity.PredicateCache Instance = new AnnotationRecordEntity.PredicateCache();
        public PredicateCache()
        {
        }
        /// <summary>
        /// Throws if value is null, because GetPrimaryItem is called directly on it.
        /// </summary>
        internal bool IsCompleted(ConvertedValue value)
        {
            return value.GetPrimaryItem() == CalcerTypeCodeValue.Finished;
        }
        /// <summary>
        /// Its body is identical to IsCompleted.
        /// </summary>
        internal bool IsClosed(ConvertedValue value)
        {
            return value.GetPrimaryItem() == CalcerTypeCodeValue.Finished;
        }
        /// <summary>
        /// A plain type test: null and any other ConvertedValue subtype give false, so only
        /// ConcreteMaterial entries become Items choices.
        /// </summary>
        internal bool IsHeaderRecord(ConvertedValue value)
        {
            return value is ConcreteMaterial;
        }
        /// <summary>
        /// Null entries return false instead of throwing; otherwise the Finished test matches
        /// IsCompleted.
        /// </summary>
        internal bool IsCompletedOrNull(ConvertedValue value)
        {
            if (value != null) {
                ConvertedValue e = value;
                return e.GetPrimaryItem() == CalcerTypeCodeValue.Finished;
            }
            return false;
        }
        /// <summary>
        /// The same null-guarded Finished test as IsCompletedOrNull, which the Time view uses.
        /// </summary>
        internal bool IsClosedOrNull(ConvertedValue value)
        {
            if (value != null) {
                ConvertedValue e = value;
                return e.GetPrimaryItem() == CalcerTypeCodeValue.Finished;
            }
            return false;
        }
    }
}
