/// <summary>
/// Defines the editable settings of one command descriptor: twenty-five static property
/// descriptors, optional starting literals for them, and the editor items that expose them.
/// Construction runs the base setup and builds a check rule from the base class's RuleKey calcer.
/// When p is true, it also seeds each property with a literal through SetCalcerLiteral.
/// RegisterHandlers later adds one editor item per property, each built by a matching Create method
/// that binds the static descriptor to this instance, its context and CalcerMap. Three item kinds
/// appear: choice lists for the two wrapper-typed properties, left-aligned single-column items for
/// the two booleans, and full-width double editors for the other twenty-one.
/// </summary>
[System.Serializable]
internal sealed class ValueFormatSettings : CommandDescriptor {
	/// <summary>
	/// The five forwarded arguments reach the base constructor before this body runs, so FindCalcer
	/// and SetCalcerLiteral below act on an instance the base constructor has already initialized;
	/// the static descriptors they use are initialized once, in declaration order, when the type is
	/// first used, which is before any instance exists.
	/// </summary>
	internal ValueFormatSettings(ModelContext b, AnnotationToolCommand e, string i, ParameterFields m, bool p, params Dialogs.ICalcerHost[] r) : base(b, e, i, m, r) {
		// Builds a check rule around the calcer that FindCalcer returns for the base class's
		// RuleKey, looked up with false as its second argument, and hands the same key to the rule
		// as its own key.
		new ModelCheckRule(FindCalcer(CommandDescriptor.RuleKey, false), CommandDescriptor.RuleKey);
		// When p is false the constructor sets no literal at all, leaving every one of the
		// twenty-five properties as the base constructor left it.
		if (p) {
			// Each call passes false as its second argument and a value whose runtime type matches
			// the property's descriptor: a wrapper object for the two choice properties, a boxed
			// bool for the two flags and a boxed double for the rest. Here ScaleMode starts at the
			// Center position.
			SetCalcerLiteral(ScaleModeProperty, false, new PositionWrapper(PositionKind.Center));
			// The d suffix makes this literal a double; a bare 3 would box as Int32, unlike the
			// double stored for every other numeric property in this block.
			SetCalcerLiteral(WidthProperty, false, (object)3d);
			// Height and Depth carry the only fractional starting sizes, 1.3 and 1.6, against
			// Width's 3.
			SetCalcerLiteral(HeightProperty, false, (object)1.3);
			SetCalcerLiteral(DepthProperty, false, (object)1.6);
			// IsVisible and IsEnabled both start as true, boxed as bool to match the typeof(bool)
			// their ValueProperty descriptors declare.
			SetCalcerLiteral(IsVisibleProperty, false, (object)true);
			SetCalcerLiteral(IsEnabledProperty, false, (object)true);
			// Alignment starts with the None choice, the counterpart of ScaleMode's Center start
			// above; both are wrapper instances, not raw enum values.
			SetCalcerLiteral(AlignmentProperty, false, new ChoiceWrapper(ChoiceKind2.None));
			SetCalcerLiteral(OpacityProperty, false, (object)1d);
			SetCalcerLiteral(ZoomProperty, false, (object)1d);
			SetCalcerLiteral(RotationProperty, false, (object)1d);
			SetCalcerLiteral(OffsetXProperty, false, (object)1d);
			SetCalcerLiteral(OffsetYProperty, false, (object)1d);
			SetCalcerLiteral(OffsetZProperty, false, (object)1d);
			SetCalcerLiteral(Factor1Property, false, (object)1d);
			SetCalcerLiteral(Factor2Property, false, (object)1d);
			SetCalcerLiteral(Factor3Property, false, (object)1d);
			SetCalcerLiteral(Factor4Property, false, (object)1d);
			// Reduction and Ratio are the only numeric properties seeded below 1, both at 0.85;
			// apart from Width, Height and Depth, every other numeric start value in this block is
			// 1.
			SetCalcerLiteral(ReductionProperty, false, (object)0.85);
			SetCalcerLiteral(RatioProperty, false, (object)0.85);
			SetCalcerLiteral(ScaleXProperty, false, (object)1d);
			SetCalcerLiteral(ScaleYProperty, false, (object)1d);
			SetCalcerLiteral(SkewProperty, false, (object)1d);
			SetCalcerLiteral(Factor5Property, false, (object)1d);
			SetCalcerLiteral(Factor6Property, false, (object)1d);
			SetCalcerLiteral(Factor7Property, false, (object)1d);
		}
	}

	/// <summary>
	/// The descriptor kind follows the value type: ValueProperty, with the byte 11 in its
	/// ResourceKey and an explicit CLR type (here PositionWrapper), is used for the choice and
	/// boolean properties, while TypedValueNode, with the byte 12 and
	/// AnnotationToolCommand.Standard2, is used for the numeric ones. Every descriptor passes an
	/// empty third string, the same fourth string and a default (null) nullable tuple.
	/// </summary>
	internal static readonly ValueProperty ScaleModeProperty = new ValueProperty(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994680034)), StringDecoder.GetString(994682277), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(PositionWrapper), null, false, false);

	/// <summary>
	/// Width is the first of twenty-one TypedValueNode fields that differ from one another only in
	/// their two string ids. Within this class, such a property is exposed only once it also has a
	/// Create method and an AddItem call in RegisterHandlers; a constructor literal is optional.
	/// </summary>
	internal static readonly TypedValueNode WidthProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994679959)), StringDecoder.GetString(994680648), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode HeightProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994680671)), StringDecoder.GetString(994680688), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode DepthProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994680606)), StringDecoder.GetString(994680627), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Declared with typeof(bool), so the matching item below is the single-column, left-aligned
	/// kind rather than a double editor.
	/// </summary>
	internal static readonly ValueProperty IsVisibleProperty = new ValueProperty(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994680790)), StringDecoder.GetString(994680715), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);

	internal static readonly ValueProperty IsEnabledProperty = new ValueProperty(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994680741)), StringDecoder.GetString(994680414), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);

	/// <summary>
	/// Inside this class the simple name AlignmentProperty binds to this field, which is why the
	/// item type of the same name is written as global::AlignmentProperty in the two boolean Create
	/// methods.
	/// </summary>
	internal static readonly ValueProperty AlignmentProperty = new ValueProperty(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994680419)), StringDecoder.GetString(994680340), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ChoiceWrapper), null, false, false);

	internal static readonly TypedValueNode OpacityProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994680376)), StringDecoder.GetString(994680557), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode ZoomProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994680462)), StringDecoder.GetString(994694052), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode RotationProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994680483)), StringDecoder.GetString(994684011), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode OffsetXProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664788)), StringDecoder.GetString(994683960), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode OffsetYProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664713)), StringDecoder.GetString(994664738), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode OffsetZProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664924)), StringDecoder.GetString(994664945), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor1Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664872)), StringDecoder.GetString(994664541), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor2Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664564)), StringDecoder.GetString(994664489), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor3Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664640)), StringDecoder.GetString(994664693), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor4Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994664620)), StringDecoder.GetString(994665281), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Reduction and Ratio are ordinary numeric descriptors like their neighbours; only their 0.85
	/// constructor literal sets them apart.
	/// </summary>
	internal static readonly TypedValueNode ReductionProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665343)), StringDecoder.GetString(994684711), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode RatioProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665232)), StringDecoder.GetString(994684916), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode ScaleXProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665413)), StringDecoder.GetString(994665470), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode ScaleYProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665375)), StringDecoder.GetString(994665392), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode SkewProperty = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665065)), StringDecoder.GetString(994664962), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor5Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665019)), StringDecoder.GetString(994665196), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode Factor6Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665096)), StringDecoder.GetString(994665149), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Last of the twenty-five descriptors; its position matches the last SetCalcerLiteral call and
	/// the last AddItem call.
	/// </summary>
	internal static readonly TypedValueNode Factor7Property = new TypedValueNode(typeof(ValueFormatSettings), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994665817)), StringDecoder.GetString(994665842), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// The dictionary argument goes to the base implementation. This override then adds its own
	/// items through AddItem once the base call has returned, one per static descriptor, in the
	/// same order as the field declarations and the constructor literals.
	/// </summary>
	protected override void RegisterHandlers(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b) {
		base.RegisterHandlers(b);
		// Each Create method is called fresh at this point, so every item is built from
		// GetContext() and CalcerMap as they stand when registration runs.
		AddItem(CreateScaleModeItem());
		AddItem(CreateWidthItem());
		AddItem(CreateHeightItem());
		AddItem(CreateDepthItem());
		AddItem(CreateIsVisibleItem());
		AddItem(CreateIsEnabledItem());
		AddItem(CreateAlignmentItem());
		AddItem(CreateOpacityItem());
		AddItem(CreateZoomItem());
		AddItem(CreateRotationItem());
		AddItem(CreateOffsetXItem());
		AddItem(CreateOffsetYItem());
		AddItem(CreateOffsetZItem());
		AddItem(CreateFactor1Item());
		AddItem(CreateFactor2Item());
		AddItem(CreateFactor3Item());
		AddItem(CreateFactor4Item());
		AddItem(CreateReductionItem());
		AddItem(CreateRatioItem());
		AddItem(CreateScaleXItem());
		AddItem(CreateScaleYItem());
		AddItem(CreateSkewItem());
		AddItem(CreateFactor5Item());
		AddItem(CreateFactor6Item());
		AddItem(CreateFactor7Item());
	}
	/// <summary>
	/// Passes the descriptor as both of the first two arguments and offers
	/// PositionWrapper.GetValues() as the selectable values. The item spans the full column and
	/// carries ButtonStyle.Reset along with the string read by the same id the Alignment item uses.
	/// Like every item here, it receives this instance, GetContext() and CalcerMap.
	/// </summary>
	internal CalcItem<PositionWrapper> CreateScaleModeItem() {
		return CalcItem<PositionWrapper>.GetOrCreate(false, ScaleModeProperty, ScaleModeProperty, this, false, true, PositionWrapper.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, false, StringDecoder.GetString(994812518), ButtonStyle.Reset, null, false, null);
	}
	/// <summary>
	/// The double editors share one argument list and differ only in the descriptor they pass: full
	/// column width, the Reset button style and true for the flag just before GetContext().
	/// </summary>
	internal DoublePropertyItem CreateWidthItem() {
		return DoublePropertyItem.GetOrCreate(WidthProperty, WidthProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateHeightItem() {
		return DoublePropertyItem.GetOrCreate(HeightProperty, HeightProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateDepthItem() {
		return DoublePropertyItem.GetOrCreate(DepthProperty, DepthProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	/// <summary>
	/// Boolean items differ from the double editors in three ways: ColumnMode.Single instead of
	/// Full, false for the flag just before GetContext(), and two extra trailing arguments, false
	/// and WPF's HorizontalAlignment.Left.
	/// </summary>
	internal global::AlignmentProperty CreateIsVisibleItem() {
		return global::AlignmentProperty.GetOrCreate(IsVisibleProperty, IsVisibleProperty, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	internal global::AlignmentProperty CreateIsEnabledItem() {
		return global::AlignmentProperty.GetOrCreate(IsEnabledProperty, IsEnabledProperty, this, false, true, ColumnMode.Single, true, true, false, false, false, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	/// <summary>
	/// Same shape as the ScaleMode item, with ChoiceWrapper.GetValues() as the option set; both
	/// choice items receive the same decoded string next to their false flag.
	/// </summary>
	internal CalcItem<ChoiceWrapper> CreateAlignmentItem() {
		return CalcItem<ChoiceWrapper>.GetOrCreate(false, AlignmentProperty, AlignmentProperty, this, false, true, ChoiceWrapper.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, false, StringDecoder.GetString(994812518), ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateOpacityItem() {
		return DoublePropertyItem.GetOrCreate(OpacityProperty, OpacityProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateZoomItem() {
		return DoublePropertyItem.GetOrCreate(ZoomProperty, ZoomProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateRotationItem() {
		return DoublePropertyItem.GetOrCreate(RotationProperty, RotationProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateOffsetXItem() {
		return DoublePropertyItem.GetOrCreate(OffsetXProperty, OffsetXProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateOffsetYItem() {
		return DoublePropertyItem.GetOrCreate(OffsetYProperty, OffsetYProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateOffsetZItem() {
		return DoublePropertyItem.GetOrCreate(OffsetZProperty, OffsetZProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor1Item() {
		return DoublePropertyItem.GetOrCreate(Factor1Property, Factor1Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor2Item() {
		return DoublePropertyItem.GetOrCreate(Factor2Property, Factor2Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor3Item() {
		return DoublePropertyItem.GetOrCreate(Factor3Property, Factor3Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor4Item() {
		return DoublePropertyItem.GetOrCreate(Factor4Property, Factor4Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	/// <summary>
	/// The 0.85 literal seeded in the constructor does not appear here; the editor is built exactly
	/// like the other double items.
	/// </summary>
	internal DoublePropertyItem CreateReductionItem() {
		return DoublePropertyItem.GetOrCreate(ReductionProperty, ReductionProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateRatioItem() {
		return DoublePropertyItem.GetOrCreate(RatioProperty, RatioProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateScaleXItem() {
		return DoublePropertyItem.GetOrCreate(ScaleXProperty, ScaleXProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateScaleYItem() {
		return DoublePropertyItem.GetOrCreate(ScaleYProperty, ScaleYProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateSkewItem() {
		return DoublePropertyItem.GetOrCreate(SkewProperty, SkewProperty, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor5Item() {
		return DoublePropertyItem.GetOrCreate(Factor5Property, Factor5Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	internal DoublePropertyItem CreateFactor6Item() {
		return DoublePropertyItem.GetOrCreate(Factor6Property, Factor6Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
	/// <summary>
	/// Last item. RegisterHandlers adds it after Factor6, matching its place among the descriptors
	/// and literals.
	/// </summary>
	internal DoublePropertyItem CreateFactor7Item() {
		return DoublePropertyItem.GetOrCreate(Factor7Property, Factor7Property, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Reset, null, false, null);
	}
}
