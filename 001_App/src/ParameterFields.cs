/*
 * Defines a property-panel node with twenty-eight parameters, each described by a static spec
 * field, and builds the editors that show them. The constructor does one of two things. It either
 * seeds every spec with a literal default, or it builds a pair of ValueFormatSettings nodes linked
 * through the formatSettings field. RegisterHandlers adds one editor per spec, and each editor
 * comes from a Create method that hands the spec and this node to a GetOrCreate factory.
 * ApplyItems adds another ValueFormatSettings under the parent node, hosted by formatSettings,
 * then sets a message on the context and commits it.
 */
using Dialogs;


#nullable enable
/// <summary>
/// Serializable collection view whose values are read and written through calcers keyed by the
/// static spec fields. Static fields are initialized before any instance constructor runs, so the
/// constructor and the Create methods can rely on every spec already existing.
/// </summary>
[System.Serializable]
internal sealed class ParameterFields : CollectionViewBase
{
    /// <summary>
    /// Assigned only in the constructor's non-default branch. It is the single host passed to the
    /// sibling node made there and to every node ApplyItems creates.
    /// </summary>
    private readonly ValueFormatSettings formatSettings;

    /// <summary>
    /// hosts is forwarded unchanged to the base constructor. useDefaults picks exactly one of two
    /// paths: seeding literal defaults, or building the format-settings pair.
    /// </summary>
    internal ParameterFields(CalcerNode context, AnnotationToolCommand command, string name, bool useDefaults, params ICalcerHost[] hosts)
        : base(context, command, name, hosts)
    {
        // Builds an exporter over the ModelSpec calcer, fetched with the false flag, and passes
        // the same layer again as its second argument.
        new EtabsModelExporter(GetCalcer(DimensionLayer.ModelSpec, false), DimensionLayer.ModelSpec);
        // Each literal below matches the value type its spec declares. Wrapper specs get a wrapper
        // of that type, bool specs get false, and typed specs get a double such as 1.05 for
        // InflationRateSpec or 5 for TermYearsSpec.
        if (useDefaults)
        {
            // ShapeSpec belongs to DimensionLayer, not this class, so this branch sets one
            // inherited spec plus all twenty-eight declared here: twenty-nine calls in all.
            base.SetCalcerLiteral(DimensionLayer.ShapeSpec, false, new ShapeWrapper(ShapeKind.Frame));
            base.SetCalcerLiteral(IntegerSpec, false, new PositionWrapper(PositionKind.Center));
            base.SetCalcerLiteral(ListSpec, false, new AxisWrapper(AxisKind2.All));
            // Whole-number defaults carry the d suffix so they are doubles, like the fractional
            // ones such as 1.3 and 0.75.
            base.SetCalcerLiteral(GrowthRateSpec, false, 1d);
            base.SetCalcerLiteral(DiscountRateSpec, false, 1d);
            base.SetCalcerLiteral(InflationRateSpec, false, 1.05);
            base.SetCalcerLiteral(TermYearsSpec, false, 5d);
            base.SetCalcerLiteral(PeriodCountSpec, false, 3d);
            base.SetCalcerLiteral(RoundingDigitsSpec, false, 4d);
            // Enum-like specs are seeded with a wrapper built from one kind value, for example
            // ToggleKind.Off for SelectionSpec. The wrapper type matches the one its
            // ObjectValueNode declares.
            base.SetCalcerLiteral(SelectionSpec, false, new ToggleWrapper(ToggleKind.Off));
            base.SetCalcerLiteral(DateSpec, false, new LevelWrapper(LevelKind.Base));
            base.SetCalcerLiteral(TextSpec, false, new StateWrapper(ToggleState2.On));
            base.SetCalcerLiteral(ChoiceSpec, false, new KindWrapper(PanelKind.Default));
            base.SetCalcerLiteral(EnabledSpec, false, false);
            base.SetCalcerLiteral(RateSpec, false, 1.3);
            base.SetCalcerLiteral(MultiplierSpec, false, 1.6);
            // Five specs default to 0.9 (ShareSpec, RatioSpec, RetentionSpec, ScalarSpec,
            // MarginSpec) and two default to 0.75 (FactorSpec, WeightSpec). Each still gets its
            // own SetCalcerLiteral call.
            base.SetCalcerLiteral(ShareSpec, false, 0.9);
            base.SetCalcerLiteral(RatioSpec, false, 0.9);
            base.SetCalcerLiteral(RetentionSpec, false, 0.9);
            base.SetCalcerLiteral(FactorSpec, false, 0.75);
            base.SetCalcerLiteral(ScalarSpec, false, 0.9);
            base.SetCalcerLiteral(UnitSpec, false, 1d);
            base.SetCalcerLiteral(MarginSpec, false, 0.9);
            base.SetCalcerLiteral(VisibleSpec, false, false);
            base.SetCalcerLiteral(LockedSpec, false, false);
            base.SetCalcerLiteral(HiddenSpec, false, false);
            base.SetCalcerLiteral(WeightSpec, false, 0.75);
            base.SetCalcerLiteral(DepreciationSpec, false, 1d);
            base.SetCalcerLiteral(SalvageSpec, false, 1d);
        }
        else
        {
            // formatSettings has to exist before the next statement, which passes it as the only
            // host. It is created under this node with the true flag and an empty host array.
            formatSettings = new ValueFormatSettings(this, GetCommand(), StringDecoder.GetString(994692371), this, true, System.Array.Empty<ICalcerHost>());
            // The second node is created under ParentNode instead of this node, uses the false
            // flag, and is hosted by formatSettings. Reordering these two statements would pass a
            // field that is not yet set.
            new ValueFormatSettings(ParentNode, GetCommand(), StringDecoder.GetString(994692388), this, false, new ICalcerHost[] { formatSettings });
        }
    }

    /// <summary>
    /// IntegerSpec stores a PositionWrapper, not an integer. Every object spec uses resource group
    /// 11, is registered against this class, and passes null, false, false after its value type.
    /// </summary>
    internal static readonly ObjectValueNode IntegerSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994677888)), StringDecoder.GetString(994682277), string.Empty, StringDecoder.GetString(994677941), default), typeof(PositionWrapper), null, false, false);

    internal static readonly ObjectValueNode ListSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994678532)), StringDecoder.GetString(994682945), string.Empty, StringDecoder.GetString(994677941), default), typeof(AxisWrapper), null, false, false);

    /// <summary>
    /// Typed specs use resource group 12 and name a command. GrowthRateSpec and SalvageSpec use
    /// Literal, while every other typed spec uses Standard2.
    /// </summary>
    internal static readonly TypedValueNode GrowthRateSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678585)), StringDecoder.GetString(994673144), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Literal, null, null);

    internal static readonly TypedValueNode DiscountRateSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678738)), StringDecoder.GetString(994683094), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode InflationRateSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678663)), StringDecoder.GetString(994683027), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode TermYearsSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678712)), StringDecoder.GetString(994678381), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode PeriodCountSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678395)), StringDecoder.GetString(994682904), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode RoundingDigitsSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678316)), StringDecoder.GetString(994678465), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly ObjectValueNode SelectionSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994678510)), StringDecoder.GetString(994678403), string.Empty, StringDecoder.GetString(994677941), default), typeof(ToggleWrapper), null, false, false);

    /// <summary>
    /// DateSpec holds a LevelWrapper and TextSpec a StateWrapper, so go by the declared value type
    /// rather than the field name.
    /// </summary>
    internal static readonly ObjectValueNode DateSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994678440)), StringDecoder.GetString(994679133), string.Empty, StringDecoder.GetString(994677941), default), typeof(LevelWrapper), null, false, false);

    internal static readonly ObjectValueNode TextSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994679147)), StringDecoder.GetString(994679068), string.Empty, StringDecoder.GetString(994677941), default), typeof(StateWrapper), null, false, false);

    internal static readonly ObjectValueNode ChoiceSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994679078)), StringDecoder.GetString(994679259), string.Empty, StringDecoder.GetString(994677941), default), typeof(KindWrapper), null, false, false);

    /// <summary>
    /// EnabledSpec, VisibleSpec, LockedSpec and HiddenSpec are the four bool specs. Each is seeded
    /// with false and edited through AlignmentProperty.
    /// </summary>
    internal static readonly ObjectValueNode EnabledSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994679290)), StringDecoder.GetString(994679215), string.Empty, StringDecoder.GetString(994677941), default), typeof(bool), null, false, false);

    internal static readonly TypedValueNode RateSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678872)), StringDecoder.GetString(994678797), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode MultiplierSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678815)), StringDecoder.GetString(994678832), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode ShareSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679000)), StringDecoder.GetString(994678925), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode RatioSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994678937)), StringDecoder.GetString(994678962), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode RetentionSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679642)), StringDecoder.GetString(994679567), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode FactorSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679570)), StringDecoder.GetString(994679751), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode ScalarSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679786)), StringDecoder.GetString(994679711), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode UnitSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679721)), StringDecoder.GetString(994679362), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode MarginSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994679419)), StringDecoder.GetString(994679340), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly ObjectValueNode VisibleSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994679352)), StringDecoder.GetString(994679533), string.Empty, StringDecoder.GetString(994677941), default), typeof(bool), null, false, false);

    internal static readonly ObjectValueNode LockedSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994679542)), StringDecoder.GetString(994679467), string.Empty, StringDecoder.GetString(994677941), default), typeof(bool), null, false, false);

    internal static readonly ObjectValueNode HiddenSpec = new ObjectValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994680132)), StringDecoder.GetString(994680185), string.Empty, StringDecoder.GetString(994677941), default), typeof(bool), null, false, false);

    internal static readonly TypedValueNode WeightSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994680085)), StringDecoder.GetString(994692129), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode DepreciationSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994680270)), StringDecoder.GetString(994680291), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Standard2, null, null);

    /// <summary>
    /// Last spec declared. A new spec needs a field here, a literal in the constructor's default
    /// branch if it should have a default, a Create method, and an AddItem call in
    /// RegisterHandlers.
    /// </summary>
    internal static readonly TypedValueNode SalvageSpec = new TypedValueNode(typeof(ParameterFields), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994680221)), StringDecoder.GetString(994680246), string.Empty, StringDecoder.GetString(994677941), default), AnnotationToolCommand.Literal, null, null);

    /// <summary>
    /// Adds one more ValueFormatSettings under ParentNode, named by GetUniqueName with the decoded
    /// base name, a starting value of 1, and string.Empty as the last argument.
    /// </summary>
    protected override void ApplyItems(System.Collections.IEnumerable items)
    {
        // The cast requires ParentNode to implement IEnumerable<object>. If it does not, an
        // InvalidCastException is thrown before any node is created and before the commit.
        new ValueFormatSettings(ParentNode, GetCommand(), AnnotationToolCommand.GetUniqueName((System.Collections.Generic.IEnumerable<object>)ParentNode, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, new ICalcerHost[] { formatSettings });
        // The message is set before Commit, so it is already on the context when the commit runs.
        GetContext().SetMessage(StringDecoder.GetString(994694141));
        GetContext().Commit();
    }

    /// <summary>
    /// The handlers dictionary goes only to the base implementation. This class's own editors are
    /// added afterwards through AddItem, one per spec, twenty-eight in all.
    /// </summary>
    protected override void RegisterHandlers(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> handlers)
    {
        // Called first so the base registration finishes before any of this class's items are
        // added.
        base.RegisterHandlers(handlers);

        AddItem(CreateIntegerCalcer());
        AddItem(CreateListCalcer());
        AddItem(CreateGrowthRateEntry());
        AddItem(CreateDiscountRateEntry());
        AddItem(CreateInflationRateEntry());
        AddItem(CreateTermYearsEntry());
        // RoundingDigits is added before PeriodCount, the reverse of their declaration order. Keep
        // this in mind when inserting items where order matters.
        AddItem(CreateRoundingDigitsEntry());
        AddItem(CreatePeriodCountEntry());
        AddItem(CreateSelectionCalcer());
        AddItem(CreateDateCalcer());
        AddItem(CreateTextCalcer());
        AddItem(CreateChoiceCalcer());
        AddItem(CreateEnabledEntry());
        AddItem(CreateRateEntry());
        AddItem(CreateMultiplierEntry());
        AddItem(CreateShareEntry());
        AddItem(CreateRatioEntry());
        AddItem(CreateRetentionEntry());
        AddItem(CreateFactorEntry());
        AddItem(CreateScalarEntry());
        AddItem(CreateUnitEntry());
        AddItem(CreateMarginEntry());
        AddItem(CreateVisibleEntry());
        AddItem(CreateLockedEntry());
        AddItem(CreateHiddenEntry());
        AddItem(CreateWeightEntry());
        AddItem(CreateDepreciationEntry());
        AddItem(CreateSalvageEntry());
    }

    /// <summary>
    /// Enumerated specs use CalcItem with a leading false, the spec passed twice, the wrapper's
    /// GetOptions() as choices, ColumnMode.Split, and a shared decoded string. The five CalcItem
    /// methods differ only in the wrapper type and spec.
    /// </summary>
    internal CalcItem<PositionWrapper> CreateIntegerCalcer()
    {
        return CalcItem<PositionWrapper>.GetOrCreate(false, IntegerSpec, IntegerSpec, this, false, true, PositionWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<AxisWrapper> CreateListCalcer()
    {
        return CalcItem<AxisWrapper>.GetOrCreate(false, ListSpec, ListSpec, this, false, true, AxisWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// Numeric entries share one argument pattern: the spec twice, this node, ColumnMode.Split, the
    /// context, CaseTexts and ButtonStyle.Hidden. Only the spec changes from method to method.
    /// </summary>
    internal DoublePropertyItem CreateGrowthRateEntry()
    {
        return DoublePropertyItem.GetOrCreate(GrowthRateSpec, GrowthRateSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateDiscountRateEntry()
    {
        return DoublePropertyItem.GetOrCreate(DiscountRateSpec, DiscountRateSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateInflationRateEntry()
    {
        return DoublePropertyItem.GetOrCreate(InflationRateSpec, InflationRateSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateTermYearsEntry()
    {
        return DoublePropertyItem.GetOrCreate(TermYearsSpec, TermYearsSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateRoundingDigitsEntry()
    {
        return DoublePropertyItem.GetOrCreate(RoundingDigitsSpec, RoundingDigitsSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreatePeriodCountEntry()
    {
        return DoublePropertyItem.GetOrCreate(PeriodCountSpec, PeriodCountSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<ToggleWrapper> CreateSelectionCalcer()
    {
        // SelectionSpec is seeded with ToggleKind.Off in the default branch, and its choices come
        // from ToggleWrapper.GetOptions().
        return CalcItem<ToggleWrapper>.GetOrCreate(false, SelectionSpec, SelectionSpec, this, false, true, ToggleWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<LevelWrapper> CreateDateCalcer()
    {
        // Despite the method name, this builds a LevelWrapper editor, because DateSpec is typed
        // LevelWrapper.
        return CalcItem<LevelWrapper>.GetOrCreate(false, DateSpec, DateSpec, this, false, true, LevelWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<StateWrapper> CreateTextCalcer()
    {
        return CalcItem<StateWrapper>.GetOrCreate(false, TextSpec, TextSpec, this, false, true, StateWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<KindWrapper> CreateChoiceCalcer()
    {
        return CalcItem<KindWrapper>.GetOrCreate(false, ChoiceSpec, ChoiceSpec, this, false, true, KindWrapper.GetOptions(), ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// Bool specs use AlignmentProperty with ColumnMode.Single, pass false for the last flag before
    /// the context where the other editors pass true, and add left horizontal alignment at the end.
    /// </summary>
    internal AlignmentProperty CreateEnabledEntry()
    {
        return AlignmentProperty.GetOrCreate(EnabledSpec, EnabledSpec, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateRateEntry()
    {
        return DoublePropertyItem.GetOrCreate(RateSpec, RateSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateMultiplierEntry()
    {
        return DoublePropertyItem.GetOrCreate(MultiplierSpec, MultiplierSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateShareEntry()
    {
        return DoublePropertyItem.GetOrCreate(ShareSpec, ShareSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateRatioEntry()
    {
        return DoublePropertyItem.GetOrCreate(RatioSpec, RatioSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateRetentionEntry()
    {
        return DoublePropertyItem.GetOrCreate(RetentionSpec, RetentionSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateFactorEntry()
    {
        return DoublePropertyItem.GetOrCreate(FactorSpec, FactorSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// Unlike every other numeric entry, this one passes false as the first flag after
    /// ColumnMode.Split. All other arguments match the shared pattern.
    /// </summary>
    internal DoublePropertyItem CreateScalarEntry()
    {
        return DoublePropertyItem.GetOrCreate(ScalarSpec, ScalarSpec, this, false, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateUnitEntry()
    {
        return DoublePropertyItem.GetOrCreate(UnitSpec, UnitSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateMarginEntry()
    {
        return DoublePropertyItem.GetOrCreate(MarginSpec, MarginSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateVisibleEntry()
    {
        // Same argument shape as the Enabled entry. Only the spec differs.
        return AlignmentProperty.GetOrCreate(VisibleSpec, VisibleSpec, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLockedEntry()
    {
        return AlignmentProperty.GetOrCreate(LockedSpec, LockedSpec, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateHiddenEntry()
    {
        // HiddenSpec follows the Enabled and Visible pattern exactly. Its default of false is set
        // only when useDefaults is true.
        return AlignmentProperty.GetOrCreate(HiddenSpec, HiddenSpec, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateWeightEntry()
    {
        return DoublePropertyItem.GetOrCreate(WeightSpec, WeightSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateDepreciationEntry()
    {
        return DoublePropertyItem.GetOrCreate(DepreciationSpec, DepreciationSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// SalvageSpec is declared with the Literal command, like GrowthRateSpec, but its editor uses
    /// exactly the same arguments as the Standard2 entries.
    /// </summary>
    internal DoublePropertyItem CreateSalvageEntry()
    {
        return DoublePropertyItem.GetOrCreate(SalvageSpec, SalvageSpec, this, false, true, ColumnMode.Split, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
}
