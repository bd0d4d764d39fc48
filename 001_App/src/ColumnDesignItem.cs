/*
 * Holds a set of editable values for one calculation item and builds the editor objects that show
 * them. Each value is identified by a static node. Nodes built as PropertyNode carry a CLR type
 * and use resource key group 11. Nodes built as TypedValueNode carry an AnnotationToolCommand kind
 * and use group 12. The constructor seeds a starting literal for most nodes through
 * SetCalcerLiteral and then calls WriteMaxSummary. The Get…Calc and Get…View methods each hand one
 * node, the item itself, GetContext() and ValueCache to a GetOrCreate factory, so they need the
 * constructor to have finished first.
 */
using Dialogs;
using System;
using System.Windows;

[Serializable]
internal sealed partial class ColumnDesignItem : CalcItemBase
{
    /// <summary>
    /// Child literal list owned by this item; it is the only instance field declared here, so it is
    /// the state the Serializable attribute carries from this declaration (static nodes are never
    /// serialized).
    /// </summary>
    internal CalcerList<LiteralCalcer> Items;
    /// <summary>
    /// Parameters pass straight to CalcItemBase before any body code runs, so GetContext() and
    /// SetCalcerLiteral below see a fully initialized base; the static node fields are also already
    /// set, because C# runs static initializers before the first instance constructor.
    /// </summary>
    internal ColumnDesignItem(CalcerList<CalcItemBase> b, AnnotationToolCommand e, string i, params ICalcerHost[] m) : base(b, e, i, m)
    {
        // Created first so the list exists before any literal is written or WriteMaxSummary runs;
        // it receives this item as owner, false, and the same context the getters later pass on.
        Items = new CalcerList<LiteralCalcer>(this, false, GetContext());
        // ResultCell is typed as CacheOptions, so its starting value is a CacheOptions built with
        // LayoutKind.Default rather than a boxed primitive.
        SetCalcerLiteral(ResultCell, false, new CacheOptions(LayoutKind.Default));
        // Every call passes false as the second argument. Boolean starting values are boxed
        // explicitly so the object overload receives a bool.
        SetCalcerLiteral(FreezeFlag, false, (object)false);
        SetCalcerLiteral(ClipFlag, false, (object)false);
        // Numeric starting values are boxed doubles. A literal such as 1.04 is already a double,
        // and the d suffix on whole numbers (1d, 3d, 20d) keeps them double too. Boxing a plain 3
        // would store an Int32, and unboxing that as double throws InvalidCastException.
        SetCalcerLiteral(FactorCell, false, (object)1.04);
        SetCalcerLiteral(RateCell, false, (object)1d);
        SetCalcerLiteral(AdjustmentCell, false, (object)1.03);
        // ThresholdCell and MultiplierCell both start at 3.15, so the two values are equal until
        // one is edited.
        SetCalcerLiteral(ThresholdCell, false, (object)3.15);
        SetCalcerLiteral(MultiplierCell, false, (object)3.15);
        SetCalcerLiteral(ScaleCell, false, (object)0.98);
        SetCalcerLiteral(CountCell, false, (object)2.5);
        // LimitCell starts at 3 and CapCell at 20, both stored as double through the d suffix.
        SetCalcerLiteral(LimitCell, false, (object)3d);
        SetCalcerLiteral(CapCell, false, (object)20d);
        SetCalcerLiteral(EnabledFlag, false, (object)true);
        SetCalcerLiteral(ShowTotalFlag, false, (object)false);
        SetCalcerLiteral(ReadOnlyFlag, false, (object)true);
        // LabelCell receives the double 100 here even though its node is declared with
        // typeof(LookupType).
        SetCalcerLiteral(LabelCell, false, (object)100d);
        SetCalcerLiteral(AmountCell, false, (object)0d);
        SetCalcerLiteral(RatioCell, false, (object)0.4);
        SetCalcerLiteral(QuantityCell, false, (object)8d);
        SetCalcerLiteral(HiddenFlag, false, (object)false);
        SetCalcerLiteral(ExpandFlag, false, (object)true);
        SetCalcerLiteral(CollapseFlag, false, (object)true);
        // DefaultArgument starts as true; it is the node that GetVisibleView exposes.
        SetCalcerLiteral(DefaultArgument, false, (object)true);
        SetCalcerLiteral(ActiveFlag, false, (object)false);
        SetCalcerLiteral(LockedFlag, false, (object)false);
        // NameCell, the only string-typed node, is seeded from StringDecoder instead of a literal,
        // unlike every other default in this constructor.
        SetCalcerLiteral(NameCell, false, StringDecoder.GetString(995077917));
        // Runs last, after every default is in place, and receives an empty LiteralCalcer array
        // rather than null, so it never has to deal with a missing array.
        WriteMaxSummary(new LiteralCalcer[0]);
    }
    /// <summary>
    /// Each node is built from the owning type, a CalcerDescriptor and type-specific data. The
    /// descriptor takes a ResourceKey of group byte plus decoded key, three more decoded strings,
    /// and a null nullable tuple, so that optional slot is left empty. ResultCell is a PropertyNode
    /// typed as CacheOptions, which matches both its constructor default and GetResultCalc.
    /// </summary>
    internal static readonly PropertyNode ResultCell = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995078110)), StringDecoder.GetString(995078131), StringDecoder.GetString(995078070), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), typeof(CacheOptions), null, false, false);
    /// <summary>
    /// A TypedValueNode takes an AnnotationToolCommand kind and two nulls instead of a CLR type.
    /// AmountCell uses the Standard kind and starts at 0.
    /// </summary>
    internal static readonly TypedValueNode AmountCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995077679)), StringDecoder.GetString(995077824), StringDecoder.GetString(995077791), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// QuantityCell is the only node of kind Literal; it starts at 8.
    /// </summary>
    internal static readonly TypedValueNode QuantityCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995078446)), StringDecoder.GetString(995078595), StringDecoder.GetString(995078590), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode RatioCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995078241)), StringDecoder.GetString(995078170), StringDecoder.GetString(995078590), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Scalar, null, null);
    /// <summary>
    /// The only public node in the class, so code outside the assembly can reach LabelCell while
    /// every other node stays internal.
    /// </summary>
    public static readonly PropertyNode LabelCell = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995078389)), StringDecoder.GetString(995078318), StringDecoder.GetString(994740427), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), typeof(LookupType), null, false, false);
    /// <summary>
    /// All boolean flags share this shape: a PropertyNode typed as bool, a group 11 key, and false
    /// for both trailing arguments.
    /// </summary>
    internal static readonly PropertyNode EnabledFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995079003)), StringDecoder.GetString(995078924), StringDecoder.GetString(995078952), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode DefaultArgument = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995079137)), StringDecoder.GetString(995079066), StringDecoder.GetString(995078759), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode ActiveFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995078663)), StringDecoder.GetString(995078712), StringDecoder.GetString(995078785), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode LockedFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995078843)), StringDecoder.GetString(995079532), StringDecoder.GetString(995079485), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode ShowTotalFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995079618)), StringDecoder.GetString(995079671), StringDecoder.GetString(995079240), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode HiddenFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995079252)), StringDecoder.GetString(995079177), StringDecoder.GetString(995079404), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode ReadOnlyFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995079411)), StringDecoder.GetString(995079332), StringDecoder.GetString(995080043), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    /// <summary>
    /// RateCell uses the Coefficient kind, as do the threshold, multiplier, scale, factor and
    /// adjustment nodes. Count, limit and cap use Scalar.
    /// </summary>
    internal static readonly TypedValueNode RateCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080048)), StringDecoder.GetString(995079973), StringDecoder.GetString(995080168), StringDecoder.GetString(995080179), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    internal static readonly TypedValueNode CountCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080082)), StringDecoder.GetString(995079751), StringDecoder.GetString(994751408), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Scalar, null, null);
    internal static readonly TypedValueNode LimitCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995079715)), StringDecoder.GetString(995079892), StringDecoder.GetString(995079839), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Scalar, null, null);
    internal static readonly TypedValueNode CapCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995079842)), StringDecoder.GetString(995080535), StringDecoder.GetString(995080472), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Scalar, null, null);
    /// <summary>
    /// OffsetCell uses the same second and third descriptor strings as ThresholdCell. Only the key
    /// string sets them apart, and the constructor seeds no starting value for OffsetCell.
    /// </summary>
    internal static readonly TypedValueNode OffsetCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080511)), StringDecoder.GetString(995080656), StringDecoder.GetString(995080621), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    /// <summary>
    /// Shares its descriptor text ids with OffsetCell; the constructor starts it at 3.15.
    /// </summary>
    internal static readonly TypedValueNode ThresholdCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080629)), StringDecoder.GetString(995080656), StringDecoder.GetString(995080621), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    /// <summary>
    /// BaseCell shares its descriptor text ids with MultiplierCell and gets no starting value in
    /// the constructor.
    /// </summary>
    internal static readonly TypedValueNode BaseCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080302)), StringDecoder.GetString(995080195), StringDecoder.GetString(995080412), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    internal static readonly TypedValueNode MultiplierCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080419)), StringDecoder.GetString(995080195), StringDecoder.GetString(995080412), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    /// <summary>
    /// MinimumCell shares its descriptor text ids with ScaleCell and gets no starting value in the
    /// constructor. ScaleCell starts at 0.98.
    /// </summary>
    internal static readonly TypedValueNode MinimumCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080340)), StringDecoder.GetString(995081033), StringDecoder.GetString(995080968), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    internal static readonly TypedValueNode ScaleCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080976)), StringDecoder.GetString(995081033), StringDecoder.GetString(995080968), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    internal static readonly TypedValueNode FactorCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995081157)), StringDecoder.GetString(995081214), StringDecoder.GetString(995081149), StringDecoder.GetString(995080179), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    internal static readonly TypedValueNode AdjustmentCell = new TypedValueNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995080777)), StringDecoder.GetString(995080802), StringDecoder.GetString(995080759), StringDecoder.GetString(995080179), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Coefficient, null, null);
    /// <summary>
    /// FreezeFlag and ClipFlag are seeded false in the constructor, right after ResultCell and
    /// before the numeric cells.
    /// </summary>
    internal static readonly PropertyNode FreezeFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995080898)), StringDecoder.GetString(995080951), StringDecoder.GetString(995081556), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode ClipFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995081591)), StringDecoder.GetString(994683331), StringDecoder.GetString(995081512), StringDecoder.GetString(995080179), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode ExpandFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995081665)), StringDecoder.GetString(995081722), StringDecoder.GetString(995081301), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly PropertyNode CollapseFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995081328)), StringDecoder.GetString(995081253), StringDecoder.GetString(995081356), StringDecoder.GetString(994778409), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    /// <summary>
    /// ManualFlag is a bool node that the constructor leaves without a starting value.
    /// </summary>
    internal static readonly PropertyNode ManualFlag = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995081381)), StringDecoder.GetString(995082078), StringDecoder.GetString(995082031), StringDecoder.GetString(995079694), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    /// <summary>
    /// NameCell is typed as string, matching the decoded string the constructor assigns to it.
    /// </summary>
    internal static readonly PropertyNode NameCell = new PropertyNode(typeof(ColumnDesignItem), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995082188)), StringDecoder.GetString(995082209), StringDecoder.GetString(995082156), StringDecoder.GetString(995077720), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    /// <summary>
    /// Builds the editor for ResultCell through the generic CalcItem factory. It is the only getter
    /// that passes an explicit option set (CacheOptions.GetValues()) and a decoded string argument.
    /// The leading false and the ColumnMode.Stretch choice also set it apart from the double and
    /// alignment getters.
    /// </summary>
    internal CalcItem<CacheOptions> GetResultCalc()
    {
        return CalcItem<CacheOptions>.GetOrCreate(false, ResultCell, ResultCell, this, false, true, CacheOptions.GetValues(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }
    /// <summary>
    /// Amount, quantity and ratio editors share one argument pattern: ColumnMode.Default with true
    /// in the eighth position. The stretch-mode numeric getters further down pass false there.
    /// </summary>
    internal DoublePropertyItem GetAmountCalc()
    {
        return DoublePropertyItem.GetOrCreate(AmountCell, AmountCell, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetQuantityCalc()
    {
        return DoublePropertyItem.GetOrCreate(QuantityCell, QuantityCell, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    /// <summary>
    /// RatioCell is a Scalar-kind node that starts at 0.4; its editor uses the same argument
    /// pattern as amount and quantity.
    /// </summary>
    internal DoublePropertyItem GetRatioCalc()
    {
        return DoublePropertyItem.GetOrCreate(RatioCell, RatioCell, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    /// <summary>
    /// LabelCell's view differs from every other alignment view: it uses ColumnMode.Default,
    /// ButtonStyle.None, false in the eighth and eleventh positions, and true in the slot after the
    /// first null. All alignment views pass HorizontalAlignment.Left.
    /// </summary>
    internal AlignmentProperty GetLabelView()
    {
        return AlignmentProperty.GetOrCreate(LabelCell, LabelCell, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), ValueCache, ButtonStyle.None, null, true, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// The boolean views share one argument list: stretch column mode, true in the eighth and
    /// eleventh positions, and ButtonStyle.Standard. Only the node passed in twice changes, so the
    /// starting value shown comes from the constructor, e.g. EnabledFlag shows true and ActiveFlag
    /// shows false.
    /// </summary>
    internal AlignmentProperty GetEnabledView()
    {
        return AlignmentProperty.GetOrCreate(EnabledFlag, EnabledFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// Reads DefaultArgument, not a node named after the method, so a change to DefaultArgument's
    /// default (true) changes what this view starts with.
    /// </summary>
    internal AlignmentProperty GetVisibleView()
    {
        return AlignmentProperty.GetOrCreate(DefaultArgument, DefaultArgument, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty GetActiveView()
    {
        return AlignmentProperty.GetOrCreate(ActiveFlag, ActiveFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty GetLockedView()
    {
        return AlignmentProperty.GetOrCreate(LockedFlag, LockedFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty GetShowTotalView()
    {
        return AlignmentProperty.GetOrCreate(ShowTotalFlag, ShowTotalFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty GetHiddenView()
    {
        return AlignmentProperty.GetOrCreate(HiddenFlag, HiddenFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty GetReadOnlyView()
    {
        return AlignmentProperty.GetOrCreate(ReadOnlyFlag, ReadOnlyFlag, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// Numeric editors from here to the end pass ColumnMode.Stretch and false in the eighth
    /// position. For example, GetRateCalc presents RateCell with its starting value 1.
    /// </summary>
    internal DoublePropertyItem GetRateCalc()
    {
        return DoublePropertyItem.GetOrCreate(RateCell, RateCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetCountCalc()
    {
        return DoublePropertyItem.GetOrCreate(CountCell, CountCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetLimitCalc()
    {
        return DoublePropertyItem.GetOrCreate(LimitCell, LimitCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetCapCalc()
    {
        return DoublePropertyItem.GetOrCreate(CapCell, CapCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    /// <summary>
    /// Threshold and multiplier editors start from the same 3.15, so their first display is
    /// identical until one value changes.
    /// </summary>
    internal DoublePropertyItem GetThresholdCalc()
    {
        return DoublePropertyItem.GetOrCreate(ThresholdCell, ThresholdCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetMultiplierCalc()
    {
        return DoublePropertyItem.GetOrCreate(MultiplierCell, MultiplierCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    internal DoublePropertyItem GetScaleCalc()
    {
        return DoublePropertyItem.GetOrCreate(ScaleCell, ScaleCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
    /// <summary>
    /// FactorCell starts at 1.04. The constructor seeds it first among the numeric cells, so it is
    /// in place before any of these getters can run.
    /// </summary>
    internal DoublePropertyItem GetFactorCalc()
    {
        return DoublePropertyItem.GetOrCreate(FactorCell, FactorCell, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), ValueCache, ButtonStyle.Standard, null, false, null);
    }
}
