/// <summary>
/// Holds three default values and adds a column for each, plus one for a child binder. The
/// constructor stores a text under ItemCountKey, 1.0 under DefaultWeight and true under IsEnabled,
/// then builds the binder kept in Body. BuildSections adds the title, count and flag columns in
/// that order, then the binder's tree column. The static DefaultWeight and IsEnabled nodes serve
/// both as the keys for the stored defaults and as the keys of their matching columns.
/// </summary>
[System.Serializable]
internal sealed class SummaryCalcer : BaseNode {
    /// <summary>
    /// Assigned in the constructor; BuildSections calls CreateTreeColumn on it, so it must already
    /// be set when sections are built.
    /// </summary>
    internal BinderBase Body;
    internal SummaryCalcer(
        CalcerContext context,
        AnnotationToolCommand command,
        BinderBase binder,
        params Dialogs.ICalcerHost[] hosts) : base(context, command, binder, hosts) {
        // Defaults are stored before the binder is built, so the node's values exist by the time
        // Body is created.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994602711));
        // Stored as a double, which matches the DoublePropertyItem that CreateCountColumn builds
        // for this key.
        SetCalcerLiteral(SummaryCalcer.DefaultWeight, false, 1.0);
        SetCalcerLiteral(SummaryCalcer.IsEnabled, false, true);
        // Any hosts passed to this constructor are not forwarded: the binder gets an empty host
        // array, both option flags false, and a descriptor with no tuple value.
        this.Body = new SerializableBindingNode(this, command, false, false, new CalcerDescriptor(
            new ResourceKey(7, StringDecoder.GetString(994602730)),
            StringDecoder.GetString(994602879),
            StringDecoder.GetString(994635017),
            StringDecoder.GetString(994602655),
            default(System.ValueTuple<bool, byte, byte, byte, byte>?)),
            System.Array.Empty<Dialogs.ICalcerHost>());
    }
    /// <summary>
    /// Static, so every SummaryCalcer shares this one node as the key for its weight default and
    /// its count column.
    /// </summary>
    internal static readonly TypedValueNode DefaultWeight =
        new TypedValueNode(typeof(SummaryCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994603334)), StringDecoder.GetString(994603387), string.Empty, StringDecoder.GetString(994603271), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.DefaultCommand, null, null);
    /// <summary>
    /// Typed as bool, which matches the true default the constructor stores under this key.
    /// </summary>
    internal static readonly ScalarValueNode IsEnabled = new ScalarValueNode(typeof(SummaryCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994603291)), StringDecoder.GetString(994603468), string.Empty, StringDecoder.GetString(994603271), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    /// <summary>
    /// No hosts are passed, so the params array on the constructor is empty.
    /// </summary>
    internal static BaseNode Create(CalcerContext context, AnnotationToolCommand command, BinderBase binder) {
        return new SummaryCalcer(context, command, binder);
    }
    /// <summary>
    /// The order of the AddItem calls sets the column order.
    /// </summary>
    protected override void BuildSections(
        System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items) {
        this.AddItem(this.CreateTitleColumn());
        this.AddItem(this.CreateCountColumn());
        this.AddItem(this.CreateFlagColumn());
        this.AddItem(this.Body.CreateTreeColumn());
    }

    /// <summary>
    /// ItemCountKey is passed as both key arguments; this is the only column using Stretch mode.
    /// </summary>
    internal AlignmentProperty CreateTitleColumn() {
        return AlignmentProperty.GetOrCreate(
            CalcerKeys2.ItemCountKey, 
            CalcerKeys2.ItemCountKey, 
            this, 
            false, 
            true, 
            ColumnMode.Stretch, 
            false, 
            false, 
            false, 
            false, 
            false, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.None, 
            null, 
            false, 
            null, 
            false, 
            System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Uses DefaultWeight as both keys, in Compact mode.
    /// </summary>
    internal DoublePropertyItem CreateCountColumn() {
        return DoublePropertyItem.GetOrCreate(
            SummaryCalcer.DefaultWeight, 
            SummaryCalcer.DefaultWeight, 
            this, 
            false, 
            true, 
            ColumnMode.Compact, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.None, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Built the same way as the title column but with IsEnabled as both keys, Compact mode and the
    /// same boolean arguments as the count column.
    /// </summary>
    internal AlignmentProperty CreateFlagColumn() {
        return AlignmentProperty.GetOrCreate(
            SummaryCalcer.IsEnabled, 
            SummaryCalcer.IsEnabled, 
            this, 
            false, 
            true, 
            ColumnMode.Compact, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.None, 
            null, 
            false, 
            null, 
            false, 
            System.Windows.HorizontalAlignment.Left);
    }
}
