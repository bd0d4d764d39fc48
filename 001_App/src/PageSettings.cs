/*
 * Builds an editable settings record for one AnnotationToolCommand that holds eleven values, each
 * keyed by a static descriptor. The constructor keeps the command and gives every descriptor a
 * starting value through SetCalcerLiteral. RegisterColumns then turns each descriptor into a
 * column through its matching Create...Column method. Two columns take their choices from the
 * command: the pages column from BuildCalcList and the count column from CreateLoopList. Every
 * column is bound to this instance, to the context from GetContext and to CaseTextSource.
 */
using System.Collections.Generic;

[System.Serializable]
internal sealed class PageSettings : EntityBase {
    /// <summary>
    /// Set once in the constructor. It is read again whenever the pages or count column is built,
    /// so those two columns reflect the command's lists at the time they are created, not at the
    /// time of construction.
    /// </summary>
    private AnnotationToolCommand command;
    /// <summary>
    /// The base receives three things: the command's allies cast to ContextOwner, a fresh
    /// CalcerContext, and an empty host array. If allies is not a ContextOwner, the cast throws
    /// InvalidCastException before any field is set.
    /// </summary>
    internal PageSettings(AnnotationToolCommand source) : base((ContextOwner)source.allies, new CalcerContext(), System.Array.Empty<CalcerInterop.ICalcerHost>()) {
        command = source;
        // In each seed the descriptor comes first, then false, which every seed here passes, then
        // the starting value. Pages and count start from whatever GetRecordSet and GetWindowAlt
        // return for this command.
        SetCalcerLiteral(PagesDescriptor, false, source.GetRecordSet());
        SetCalcerLiteral(CountDescriptor, false, source.GetWindowAlt());
        // The d suffix makes the seed the double 4.0 rather than the int 4, so it matches the
        // double column built for this descriptor. 2.5 is already a double literal.
        SetCalcerLiteral(PrecisionDescriptor, false, (object)4d);
        SetCalcerLiteral(ScaleDescriptor, false, (object)2.5);
        // Name and Title are seeded from the same string id, so both columns start out showing
        // identical text.
        SetCalcerLiteral(NameDescriptor, false, StringDecoder.GetString(994749543));
        SetCalcerLiteral(TitleDescriptor, false, StringDecoder.GetString(994749543));
        // Enabled starts out unchecked for every new record.
        SetCalcerLiteral(EnabledDescriptor, false, (object)false);
        SetCalcerLiteral(LabelDescriptor, false, StringDecoder.GetString(994750619));
        SetCalcerLiteral(NoteDescriptor, false, StringDecoder.GetString(994750631));
        // The thresholds start at 0.01 and 0.03, so the low seed sits 0.02 below the high seed.
        SetCalcerLiteral(LowThresholdDescriptor, false, (object)0.01);
        SetCalcerLiteral(HighThresholdDescriptor, false, (object)0.03);
    }
    /// <summary>
    /// CalcerKey descriptors use resource kind 11 and name an explicit value type, which is
    /// ConvertedValue here and matches the CalcItem&lt;ConvertedValue&gt; column. The
    /// TypedValueNode descriptors below use kind 12 and pass AnnotationToolCommand.Standard in
    /// place of a type.
    /// </summary>
    internal static readonly CalcerKey PagesDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994750646)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ConvertedValue), null, false, false);
    /// <summary>
    /// Typed as Rebar, so the value set through this key must match the Rebar items that
    /// CreateLoopList offers.
    /// </summary>
    internal static readonly CalcerKey CountDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751339)), StringDecoder.GetString(994750178), StringDecoder.GetString(994750081), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(Rebar), null, false, false);
    internal static readonly CalcerKey NameDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751260)), StringDecoder.GetString(994831115), StringDecoder.GetString(994769512), StringDecoder.GetString(994750410), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    internal static readonly CalcerKey TitleDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751281)), StringDecoder.GetString(994832893), StringDecoder.GetString(994749168), StringDecoder.GetString(994750410), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    /// <summary>
    /// Precision, Scale and the two thresholds are the TypedValueNode descriptors, and each one is
    /// read back through a DoublePropertyItem column.
    /// </summary>
    internal static readonly TypedValueNode PrecisionDescriptor = new TypedValueNode(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994751466)), StringDecoder.GetString(994763993), StringDecoder.GetString(994750371), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ScaleDescriptor = new TypedValueNode(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994751391)), StringDecoder.GetString(994751408), StringDecoder.GetString(994751068), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Label and Note share their fourth string id, as do Name and Title and the two thresholds.
    /// The remaining descriptors share one other id.
    /// </summary>
    internal static readonly CalcerKey LabelDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751093)), StringDecoder.GetString(994750777), string.Empty, StringDecoder.GetString(994750916), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    internal static readonly CalcerKey NoteDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751022)), StringDecoder.GetString(994750876), string.Empty, StringDecoder.GetString(994750916), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(string), null, false, false);
    internal static readonly TypedValueNode LowThresholdDescriptor = new TypedValueNode(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994751171)), StringDecoder.GetString(994750529), StringDecoder.GetString(994750547), StringDecoder.GetString(994750474), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode HighThresholdDescriptor = new TypedValueNode(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994751220)), StringDecoder.GetString(994750676), StringDecoder.GetString(994750694), StringDecoder.GetString(994750474), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Typed as bool, although its column is built as an AlignmentProperty rather than a dedicated
    /// check column.
    /// </summary>
    internal static readonly CalcerKey EnabledDescriptor = new CalcerKey(typeof(PageSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751145)), StringDecoder.GetString(994749840), StringDecoder.GetString(994749884), StringDecoder.GetString(994748363), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);
    /// <summary>
    /// The base registers its own columns first, and then these eleven are added in the order
    /// listed, one per descriptor.
    /// </summary>
    protected override void RegisterColumns(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> columns) {
        base.RegisterColumns(columns);
        AddColumn(CreatePagesColumn());
        AddColumn(CreateCountColumn());
        AddColumn(CreateNameColumn());
        AddColumn(CreateTitleColumn());
        AddColumn(CreateEnabledColumn());
        AddColumn(CreatePrecisionColumn());
        AddColumn(CreateScaleColumn());
        AddColumn(CreateLabelColumn());
        AddColumn(CreateNoteColumn());
        AddColumn(CreateLowThresholdColumn());
        AddColumn(CreateHighThresholdColumn());
    }
    /// <summary>
    /// Only ConcreteMaterial entries (the kind of the GetRecordSet() default) from BuildCalcList are offered. An empty list or one with no
    /// ConcreteMaterial gives the column no choices.
    /// </summary>
    internal CalcItem<ConvertedValue> CreatePagesColumn() {
        // Where is deferred, so BuildCalcList runs here but its items are filtered only when the
        // column enumerates them.
        return CalcItem<ConvertedValue>.GetOrCreate(false, PagesDescriptor, PagesDescriptor, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>(command.BuildCalcList(), value => value is ConcreteMaterial), ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Unlike the pages column, this one passes every item from CreateLoopList with no filter
    /// applied.
    /// </summary>
    internal CalcItem<Rebar> CreateCountColumn() {
        return CalcItem<Rebar>.GetOrCreate(false, CountDescriptor, CountDescriptor, this, false, true, command.CreateLoopList(), ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Each double column uses ColumnMode.Auto and the same flag pattern, with true just before
    /// GetContext(). Precision, Scale and both thresholds differ only in their descriptor.
    /// </summary>
    internal DoublePropertyItem CreatePrecisionColumn() {
        return DoublePropertyItem.GetOrCreate(PrecisionDescriptor, PrecisionDescriptor, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateScaleColumn() {
        return DoublePropertyItem.GetOrCreate(ScaleDescriptor, ScaleDescriptor, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Text columns use ColumnMode.Fill and left alignment. The flag just before GetContext() is
    /// false for these four text columns and true for every other column.
    /// </summary>
    internal AlignmentProperty CreateNameColumn() {
        return AlignmentProperty.GetOrCreate(NameDescriptor, NameDescriptor, this, false, true, ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateTitleColumn() {
        return AlignmentProperty.GetOrCreate(TitleDescriptor, TitleDescriptor, this, false, true, ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateLabelColumn() {
        return AlignmentProperty.GetOrCreate(LabelDescriptor, LabelDescriptor, this, false, true, ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateNoteColumn() {
        return AlignmentProperty.GetOrCreate(NoteDescriptor, NoteDescriptor, this, false, true, ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Built the same way as the precision and scale columns, so the thresholds are edited as plain
    /// doubles with no link between low and high.
    /// </summary>
    internal DoublePropertyItem CreateLowThresholdColumn() {
        return DoublePropertyItem.GetOrCreate(LowThresholdDescriptor, LowThresholdDescriptor, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateHighThresholdColumn() {
        return DoublePropertyItem.GetOrCreate(HighThresholdDescriptor, HighThresholdDescriptor, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Enabled shares the AlignmentProperty shape of the text columns but uses ColumnMode.Auto. It
    /// also sets to true the second and third flags after the mode and the flag before
    /// GetContext(), which are all false in the text columns.
    /// </summary>
    internal AlignmentProperty CreateEnabledColumn() {
        return AlignmentProperty.GetOrCreate(EnabledDescriptor, EnabledDescriptor, this, false, true, ColumnMode.Auto, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
}
