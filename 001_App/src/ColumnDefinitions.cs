/// <summary>
/// Declares a serializable calc sheet of twenty-one columns, each described by a static key and
/// built by a matching Create method. The constructor takes one of two paths. With useDefaults it
/// seeds every column with a literal value; otherwise it creates a primary ScoreCalculator on this
/// sheet and a second one under the parent node that uses the primary as its host. ApplyOverrides
/// lets the base class handle the overrides first and then adds all twenty-one columns.
/// OnInitialized adds one more ScoreCalculator hosted by the primary, sets the title and refreshes
/// the context, so primaryCalculator is state shared between the constructor and OnInitialized.
/// </summary>
[System.Serializable]
internal sealed class ColumnDefinitions : CalcSheetBase {
    /// <summary>
    /// Assigned only on the constructor path where useDefaults is false; on the other path it keeps
    /// its default null, and OnInitialized still passes it as the sole host of the calculator it
    /// creates.
    /// </summary>
    private readonly ScoreCalculator primaryCalculator;

    /// <summary>
    /// Runs the base constructor with the same parent, command, name and hosts before any default
    /// is set. The column keys below are static readonly fields, so they are initialized before
    /// this constructor first runs and the SetCalcerLiteral calls always see them.
    /// </summary>
    internal ColumnDefinitions(CalcerNode parent, AnnotationToolCommand command, string name, bool useDefaults, params Dialogs.ICalcerHost[] hosts) : base(parent, command, name, hosts) {
        // The binding is built from the default layer's state with false as the second argument;
        // no reference to it is kept, so only what its constructor does matters here.
        new LayerBinding(GetLayerState(DimensionLayer.Default, false), DimensionLayer.Default);
        // The two paths never both run, so a sheet seeded with literals has no primary calculator
        // and a sheet wired with calculators gets no literals here.
        if (useDefaults) {
            // Whole numbers carry the d suffix so they box as double, not int. The count default
            // of 3 below follows the same rule.
            SetCalcerLiteral(SelectColumn, false, (object)false);
            // Every literal is set with false as the second argument, the same flag on all
            // twenty-one calls, and each key appears exactly once.
            SetCalcerLiteral(HeightColumn, false, (object)70d);
            SetCalcerLiteral(ScaleColumn, false, (object)0.75);
            SetCalcerLiteral(MinimumColumn, false, (object)1d);
            SetCalcerLiteral(MaximumColumn, false, (object)25d);
            SetCalcerLiteral(LimitColumn, false, (object)100d);
            SetCalcerLiteral(EnabledColumn, false, (object)true);
            SetCalcerLiteral(MarginColumn, false, (object)11.43);
            SetCalcerLiteral(PaddingColumn, false, (object)91.44);
            SetCalcerLiteral(SpacingColumn, false, (object)7.62);
            SetCalcerLiteral(CountColumn, false, 3d);
            // Color, brush and font defaults are value objects built from a mode rather than
            // numbers, matching the value class each of those CalcerKey fields is typed to.
            SetCalcerLiteral(ColorColumn, false, (object)new ColorValue(ColorMode.Default));
            SetCalcerLiteral(OffsetColumn, false, (object)0d);
            // Angle and Step share the default 240 while Range defaults to 360.
            SetCalcerLiteral(AngleColumn, false, (object)240d);
            SetCalcerLiteral(RangeColumn, false, (object)360d);
            SetCalcerLiteral(StepColumn, false, (object)240d);
            SetCalcerLiteral(RatioColumn, false, (object)0.75);
            SetCalcerLiteral(BrushColumn, false, (object)new BrushValue(BrushMode.Solid));
            SetCalcerLiteral(FontColumn, false, (object)new FontValue(FontWeightMode.Bold));
            SetCalcerLiteral(ToleranceColumn, false, (object)0.005);
            SetCalcerLiteral(ThresholdColumn, false, (object)0.05);
        } else {
            // This sheet is passed both as the parent and again as the fourth argument, with true
            // as the flag and an empty host array.
            primaryCalculator = new ScoreCalculator(this, GetCommand(), StringDecoder.GetString(994692371), this, true, System.Array.Empty<Dialogs.ICalcerHost>());
            // This calculator sits under the parent node rather than this sheet, with false as the
            // flag, and its only host is the primary. It must therefore come after
            // primaryCalculator is assigned, or the host array would hold null.
            new ScoreCalculator(ParentNode, GetCommand(), StringDecoder.GetString(994692388), this, false, new Dialogs.ICalcerHost[]{primaryCalculator});
        }
    }
    /// <summary>
    /// Boolean columns are CalcerKey fields with ResourceKey byte 11, typed to bool, with both
    /// trailing flags false. Unlike every other column, this one's second and third descriptor
    /// strings differ.
    /// </summary>
    internal static readonly CalcerKey SelectColumn = new CalcerKey(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994692411)), StringDecoder.GetString(994692588), StringDecoder.GetString(994692593), StringDecoder.GetString(994800715)), typeof(bool), null, false, false);
    /// <summary>
    /// Numeric columns are TypedValueNode fields with ResourceKey byte 12 and the same descriptor
    /// string in second and third place. The fourth descriptor string groups the columns: Select
    /// through Minimum share one, Maximum through Color another, Offset through Ratio a third, and
    /// Brush through Threshold a fourth.
    /// </summary>
    internal static readonly TypedValueNode HeightColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692174)), StringDecoder.GetString(994692195), StringDecoder.GetString(994692195), StringDecoder.GetString(994800715)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ScaleColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692108)), StringDecoder.GetString(994692129), StringDecoder.GetString(994692129), StringDecoder.GetString(994800715)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode MinimumColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692294)), StringDecoder.GetString(994692347), StringDecoder.GetString(994692347), StringDecoder.GetString(994800715)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode MaximumColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692226)), StringDecoder.GetString(994692279), StringDecoder.GetString(994692279), StringDecoder.GetString(994692931)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode LimitColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692973)), StringDecoder.GetString(994692870), StringDecoder.GetString(994692870), StringDecoder.GetString(994692931)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly CalcerKey EnabledColumn = new CalcerKey(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994692882)), StringDecoder.GetString(994693063), StringDecoder.GetString(994693063), StringDecoder.GetString(994692931)), typeof(bool), null, false, false);
    /// <summary>
    /// Margin, Padding and Spacing are the only columns built with AnnotationToolCommand.Standard;
    /// the other numeric columns use Standard2 or Literal.
    /// </summary>
    internal static readonly TypedValueNode MarginColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693101)), StringDecoder.GetString(994692998), StringDecoder.GetString(994692998), StringDecoder.GetString(994692931)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode PaddingColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693039)), StringDecoder.GetString(994692672), StringDecoder.GetString(994692672), StringDecoder.GetString(994692931)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SpacingColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692713)), StringDecoder.GetString(994692610), StringDecoder.GetString(994692610), StringDecoder.GetString(994692931)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Count, Offset, Angle, Range and Step are the columns that use the Literal command.
    /// </summary>
    internal static readonly TypedValueNode CountColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994692650)), StringDecoder.GetString(994692831), StringDecoder.GetString(994692831), StringDecoder.GetString(994692931)), AnnotationToolCommand.Literal, null, null);
    /// <summary>
    /// Color, Brush and Font are CalcerKey fields typed to their value classes, matching the value
    /// objects the constructor seeds them with.
    /// </summary>
    internal static readonly CalcerKey ColorColumn = new CalcerKey(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994692839)), StringDecoder.GetString(994692760), StringDecoder.GetString(994692760), StringDecoder.GetString(994692931)), typeof(ColorValue), null, false, false);
    internal static readonly TypedValueNode OffsetColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693453)), StringDecoder.GetString(994693478), StringDecoder.GetString(994693478), StringDecoder.GetString(994824038)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode AngleColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693382)), StringDecoder.GetString(994693435), StringDecoder.GetString(994693435), StringDecoder.GetString(994824038)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode RangeColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693595)), StringDecoder.GetString(994693516), StringDecoder.GetString(994693516), StringDecoder.GetString(994824038)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode StepColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693522)), StringDecoder.GetString(994693191), StringDecoder.GetString(994693191), StringDecoder.GetString(994824038)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode RatioColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693216)), StringDecoder.GetString(994693141), StringDecoder.GetString(994693141), StringDecoder.GetString(994824038)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly CalcerKey BrushColumn = new CalcerKey(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994693321)), StringDecoder.GetString(994693346), StringDecoder.GetString(994693346), StringDecoder.GetString(994693252)), typeof(BrushValue), null, false, false);
    internal static readonly CalcerKey FontColumn = new CalcerKey(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994693268)), StringDecoder.GetString(994693961), StringDecoder.GetString(994693961), StringDecoder.GetString(994693252)), typeof(FontValue), null, false, false);
    internal static readonly TypedValueNode ToleranceColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693968)), StringDecoder.GetString(994693893), StringDecoder.GetString(994693893), StringDecoder.GetString(994693252)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ThresholdColumn = new TypedValueNode(typeof(ColumnDefinitions), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994693931)), StringDecoder.GetString(994694108), StringDecoder.GetString(994694108), StringDecoder.GetString(994693252)), AnnotationToolCommand.Standard2, null, null);
    /// <summary>
    /// The incoming overrides go only to the base implementation, which runs first; the columns are
    /// added afterwards. Height is added before Select, so the add order differs from the field
    /// order, and each of the twenty-one keys gets exactly one AddColumn call.
    /// </summary>
    protected override void ApplyOverrides(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> overrides) {
        base.ApplyOverrides(overrides);
        AddColumn(CreateHeightColumn());
        AddColumn(CreateSelectColumn());
        AddColumn(CreateScaleColumn());
        AddColumn(CreateMinimumColumn());
        AddColumn(CreateMaximumColumn());
        AddColumn(CreateLimitColumn());
        AddColumn(CreateEnabledColumn());
        AddColumn(CreateMarginColumn());
        AddColumn(CreatePaddingColumn());
        AddColumn(CreateSpacingColumn());
        AddColumn(CreateCountColumn());
        AddColumn(CreateColorColumn());
        AddColumn(CreateOffsetColumn());
        AddColumn(CreateAngleColumn());
        AddColumn(CreateRangeColumn());
        AddColumn(CreateStepColumn());
        AddColumn(CreateRatioColumn());
        AddColumn(CreateBrushColumn());
        AddColumn(CreateFontColumn());
        AddColumn(CreateToleranceColumn());
        AddColumn(CreateThresholdColumn());
    }
    protected override void OnInitialized(System.Collections.IEnumerable items) {
        // The calculator's name is computed by GetUniqueName from the parent node's items and a
        // base string. Its only host is primaryCalculator, which is null when the sheet was built
        // with useDefaults.
        new ScoreCalculator(ParentNode, GetCommand(), AnnotationToolCommand.GetUniqueName((System.Collections.Generic.IEnumerable<object>)ParentNode, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, new Dialogs.ICalcerHost[]{primaryCalculator});
        // The title is set and the context refreshed only after the new calculator exists, so the
        // refresh follows both changes.
        GetContext().SetTitle(StringDecoder.GetString(994694141));
        GetContext().Refresh();
    }
    /// <summary>
    /// Boolean columns are AlignmentProperty items with ColumnMode.Default, false in the eleventh
    /// argument where numeric columns pass true, and left horizontal alignment. Like every Create
    /// method, it passes the key twice, this sheet, the shared context and CaseTextSource to
    /// GetOrCreate.
    /// </summary>
    internal AlignmentProperty CreateSelectColumn() {
        return AlignmentProperty.GetOrCreate(SelectColumn, SelectColumn, this, false, true, ColumnMode.Default, true, true, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Every numeric Create method makes this same DoublePropertyItem call with ColumnMode.Stretch
    /// and differs only in the key, so a change to one call leaves the numeric columns alike only
    /// if repeated in the others.
    /// </summary>
    internal DoublePropertyItem CreateHeightColumn() {
        return DoublePropertyItem.GetOrCreate(HeightColumn, HeightColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateScaleColumn() {
        return DoublePropertyItem.GetOrCreate(ScaleColumn, ScaleColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateMinimumColumn() {
        return DoublePropertyItem.GetOrCreate(MinimumColumn, MinimumColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateMaximumColumn() {
        return DoublePropertyItem.GetOrCreate(MaximumColumn, MaximumColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateLimitColumn() {
        return DoublePropertyItem.GetOrCreate(LimitColumn, LimitColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal AlignmentProperty CreateEnabledColumn() {
        // Built exactly like the Select column, differing only in the key.
        return AlignmentProperty.GetOrCreate(EnabledColumn, EnabledColumn, this, false, true, ColumnMode.Default, true, true, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal DoublePropertyItem CreateMarginColumn() {
        return DoublePropertyItem.GetOrCreate(MarginColumn, MarginColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreatePaddingColumn() {
        return DoublePropertyItem.GetOrCreate(PaddingColumn, PaddingColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateSpacingColumn() {
        return DoublePropertyItem.GetOrCreate(SpacingColumn, SpacingColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Count is built as a double column, and its default literal is a double.
    /// </summary>
    internal DoublePropertyItem CreateCountColumn() {
        return DoublePropertyItem.GetOrCreate(CountColumn, CountColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal CalcItem<ColorValue> CreateColorColumn() {
        // Choice columns are CalcItem items of the value type, with a leading false before the key
        // pair. Their choices come from that type's GetOptions, and they pass the same decoded
        // string that the Brush and Font columns pass.
        return CalcItem<ColorValue>.GetOrCreate(false, ColorColumn, ColorColumn, this, false, true, global::ColorValue.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateOffsetColumn() {
        return DoublePropertyItem.GetOrCreate(OffsetColumn, OffsetColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateAngleColumn() {
        return DoublePropertyItem.GetOrCreate(AngleColumn, AngleColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateRangeColumn() {
        return DoublePropertyItem.GetOrCreate(RangeColumn, RangeColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateStepColumn() {
        return DoublePropertyItem.GetOrCreate(StepColumn, StepColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateRatioColumn() {
        return DoublePropertyItem.GetOrCreate(RatioColumn, RatioColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal CalcItem<BrushValue> CreateBrushColumn() {
        // Same CalcItem pattern as the color column, with choices taken from BrushValue.
        return CalcItem<BrushValue>.GetOrCreate(false, BrushColumn, BrushColumn, this, false, true, BrushValue.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    internal CalcItem<FontValue> CreateFontColumn() {
        // Same CalcItem pattern again, with choices taken from FontValue.
        return CalcItem<FontValue>.GetOrCreate(false, FontColumn, FontColumn, this, false, true, FontValue.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateToleranceColumn() {
        return DoublePropertyItem.GetOrCreate(ToleranceColumn, ToleranceColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateThresholdColumn() {
        // The last column ApplyOverrides adds, built like the other numeric columns.
        return DoublePropertyItem.GetOrCreate(ThresholdColumn, ThresholdColumn, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
}
