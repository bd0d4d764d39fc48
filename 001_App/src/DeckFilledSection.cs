/// <summary>
/// Models a filled deck section whose slab depth, rib geometry, deck kind and end style feed
/// calculators and editor rows. The constructor seeds default values, wires calculators for
/// caption, width, height and children, then registers the object with the command's source table.
/// ApplyValues builds the editor rows. LoadState restores saved values and forces input F to the
/// deck kind's default. GetExtraItems derives an equivalent thickness from the concrete material's
/// properties and inputs A, C, D and E, and CreateMeasurement packs the evaluated values into a
/// CapShape for drawing.
/// </summary>
[System.Serializable]
internal sealed class DeckFilledSection : RequestHandlerBase {
    /// <summary>
    /// Each default is written with SetCalcerLiteral before any calculator is built or the object
    /// is registered, so nothing built later sees an unset input. The defaults are A=5, B=15, C=40,
    /// D=25, E=10 and F=0, with the end style set to None and the flag set to false.
    /// </summary>
    internal DeckFilledSection(CalcerOwner owner, AnnotationToolCommand command, string name, DeckKind kind) : base(owner, command, name) {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994624802));
        SetCalcerLiteral(SelfLiteral, false, GetCommand().GetRecordSet());
        SetCalcerLiteral(InputALiteral, false, 5d);
        SetCalcerLiteral(InputBLiteral, false, 15d);
        SetCalcerLiteral(InputCLiteral, false, 40d);
        SetCalcerLiteral(InputDLiteral, false, 25d);
        SetCalcerLiteral(InputELiteral, false, 10d);
        SetCalcerLiteral(InputFLiteral, false, 0d);
        // The deck kind comes from the constructor argument. It is wrapped in a DeckKindValue
        // because LabelLiteral is declared with that value type.
        SetCalcerLiteral(LabelLiteral, false, new DeckKindValue(kind));
        SetCalcerLiteral(CategoryLiteral, false, new EndStyleType(StyleKind.None));
        SetCalcerLiteral(FlagLiteral, false, false);
        // Both sources share the same calculator key and string and differ only in the input they
        // read. The aggregator below combines them, so with the defaults the caption comes from
        // A=5 and D=25.
        Dialogs.IValueSource inputASource = new ValueBase(this, EntityRecord.CaptionCalcer, StringDecoder.GetString(994820992), new CalcerKey[]{InputALiteral});
        Dialogs.IValueSource inputDSource = new ValueBase(this, EntityRecord.CaptionCalcer, StringDecoder.GetString(994820992), new CalcerKey[]{InputDLiteral});
        new SumAggregator(GetCalcers(EntityRecord.CaptionCalcer, false), EntityRecord.CaptionCalcer, new Dialogs.IValueSource[]{inputASource, inputDSource});
        // The width and height evaluators receive this object itself rather than a list of
        // sources, so they read its inputs directly.
        new WeightedBlendEvaluator(GetCalcers(EntityRecord.WidthCalcer, false), EntityRecord.WidthCalcer, this);
        new FormulaEvaluator2(GetCalcers(EntityRecord.HeightCalcer, false), EntityRecord.HeightCalcer, this);
        new ModelSummaryReport(GetCalcers(EntityRecord.ChildrenCalcer, false), EntityRecord.ChildrenCalcer);
        // Registration comes last, so the source table only ever receives a section whose literals
        // and calculators are already in place.
        GetCommand().GetSourceTable().DoAddValue(this);
    }
    /// <summary>
    /// Holds the selected concrete. It is typed ConcreteMaterial, which matches the filter that
    /// CreateSourceResult applies to its choice list.
    /// </summary>
    internal static readonly CalcerKey SelfLiteral = new CalcerKey(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994624985)), StringDecoder.GetString(994625010), StringDecoder.GetString(994624922), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ConcreteMaterial), null, false, false);
    /// <summary>
    /// Inputs A to E are tagged AnnotationToolCommand.Standard, while F below is tagged Computed.
    /// This matches LoadState, which overwrites F for every deck kind except Custom.
    /// </summary>
    internal static readonly TypedValueNode InputALiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994624616)), StringDecoder.GetString(994637626), StringDecoder.GetString(994624541), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode InputBLiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994624566)), StringDecoder.GetString(994624747), StringDecoder.GetString(994624648), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode InputCLiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994625365)), StringDecoder.GetString(994625294), StringDecoder.GetString(994625304), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode InputDLiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994625313)), StringDecoder.GetString(994625498), StringDecoder.GetString(994625508), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode InputELiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994625413)), StringDecoder.GetString(994625470), StringDecoder.GetString(994625096), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode InputFLiteral = new TypedValueNode(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994625107)), StringDecoder.GetString(994625028), StringDecoder.GetString(994625057), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Computed, null, null);
    /// <summary>
    /// LabelLiteral holds the deck kind, CategoryLiteral the end style and FlagLiteral a plain
    /// bool. All three are typed CalcerKeys with no numeric unit.
    /// </summary>
    internal static readonly CalcerKey LabelLiteral = new CalcerKey(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994625240)), StringDecoder.GetString(994625165), StringDecoder.GetString(994830809), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(DeckKindValue), null, false, false);
    internal static readonly CalcerKey CategoryLiteral = new CalcerKey(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994625180)), StringDecoder.GetString(994625201), StringDecoder.GetString(994625858), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(EndStyleType), null, false, false);
    internal static readonly CalcerKey FlagLiteral = new CalcerKey(typeof(DeckFilledSection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994625889)), StringDecoder.GetString(994625818), StringDecoder.GetString(994625825), StringDecoder.GetString(994624957), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);
    // The names the importer (ArgumentPairReader.SectionImport) sets a filled deck by, in declaration order: the
    // concrete, slab depth (A), clear rib spacing (C; E + C is the pitch), rib depth (D; A + D is the
    // caption depth), rib width (E), the deck kind and the end style.
    internal static CalcerKey MaterialKey => SelfLiteral;
    internal static TypedValueNode SlabDepth => InputALiteral;
    internal static TypedValueNode ClearSpacing => InputCLiteral;
    internal static TypedValueNode RibDepth => InputDLiteral;
    internal static TypedValueNode RibWidth => InputELiteral;
    internal static CalcerKey DeckType => LabelLiteral;
    internal static CalcerKey EndStyle => CategoryLiteral;
    // The deck length DynamicValue reads for a deck assignment: B, the one input of A-F that the
    // importer does not name and that no calculator reads (only its editor row shows it).
    internal static TypedValueNode LengthKey => InputBLiteral;
    /// <summary>
    /// Runs the base restore first so that the saved values are in place before they are read. It
    /// then corrects F and invalidates.
    /// </summary>
    internal override void LoadState(BuildOptions options) {
        base.LoadState(options);
        DeckKindValue deckKind = GetValue(LabelLiteral);
        double inputF = GetValue(InputFLiteral);
        // For any kind except Custom, F is reset to deckKind.GetDefaultValue() whenever the loaded
        // value differs from it. A saved F therefore survives only for Custom decks.
        if (deckKind.Kind != DeckKind.Custom && inputF != deckKind.GetDefaultValue()) {
            SetCalcerLiteral(InputFLiteral, false, deckKind.GetDefaultValue());
        }
        // Invalidate runs whether or not F was changed, so dependants are recomputed after every
        // load.
        Invalidate();
    }
    /// <summary>
    /// Rows are added in this order after the base rows. The inputs appear as A, D, E, C, followed
    /// by the end style and deck kind. Input F comes from CreateFlagResult and the bool flag from
    /// CreateMemberList, and input B is added last.
    /// </summary>
    protected override void ApplyValues(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> values) {
        base.ApplyValues(values);
        AddItem(CreateHeaderCalcer());
        AddItem(CreateSourceResult());
        AddItem(CreateInputAResult());
        AddItem(CreateInputDResult());
        AddItem(CreateInputEResult());
        AddItem(CreateInputCResult());
        AddItem(CreateCategoryResult());
        AddItem(CreateLabelResult());
        AddItem(CreateFlagResult());
        AddItem(CreateTotalCalcer());
        AddItem(CreateMemberList());
        AddItem(CreateInputBResult());
    }
    /// <summary>
    /// The choice list is the command's calc list, filtered to ConcreteMaterial entries only.
    /// </summary>
    internal CalcItem<OperatorKind> CreateSourceResult() {
        return CalcItem<OperatorKind>.GetOrCreate(false, SelfLiteral, SelfLiteral, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>(GetCommand().BuildCalcList(), item => item is ConcreteMaterial), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateInputAResult() {
        return DoublePropertyItem.GetOrCreate(InputALiteral, InputALiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateInputBResult() {
        return DoublePropertyItem.GetOrCreate(InputBLiteral, InputBLiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateInputCResult() {
        return DoublePropertyItem.GetOrCreate(InputCLiteral, InputCLiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateInputDResult() {
        return DoublePropertyItem.GetOrCreate(InputDLiteral, InputDLiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateInputEResult() {
        return DoublePropertyItem.GetOrCreate(InputELiteral, InputELiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null);
    }
    /// <summary>
    /// Edits input F, not FlagLiteral. The fourth argument is true exactly when the deck kind is
    /// not Custom, which is the same condition under which LoadState overwrites F. This is also the
    /// only double row whose second-to-last argument is true.
    /// </summary>
    internal DoublePropertyItem CreateFlagResult() {
        return DoublePropertyItem.GetOrCreate(InputFLiteral, InputFLiteral, this, !(((DeckKindValue)GetValue(LabelLiteral)).Kind == DeckKind.Custom), true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, true, null);
    }
    /// <summary>
    /// Offers every EndStyleType from EndStyleType.GetAll() as a choice. The deck kind row below
    /// does the same with DeckKindValue.GetAll().
    /// </summary>
    internal CalcItem<EndStyleType> CreateCategoryResult() {
        return CalcItem<EndStyleType>.GetOrCreate(false, CategoryLiteral, CategoryLiteral, this, false, true, EndStyleType.GetAll(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<DeckKindValue> CreateLabelResult() {
        return CalcItem<DeckKindValue>.GetOrCreate(false, LabelLiteral, LabelLiteral, this, false, true, DeckKindValue.GetAll(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    /// <summary>
    /// The bool FlagLiteral is shown through an AlignmentProperty row, left-aligned.
    /// </summary>
    internal AlignmentProperty CreateMemberList() {
        return AlignmentProperty.GetOrCreate(FlagLiteral, FlagLiteral, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CalcerMap, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Each lookup below returns an empty array as soon as a value is missing. Because the base
    /// class's items are only collected after every lookup succeeds, a single missing value also
    /// drops the base items.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost host) {
        ValuePair values = new ValuePair(host, this);
        dynamic sourceValue;
        if (!values.TryGetValue(SelfLiteral, out sourceValue)) {
            return new PropertyBag[0];
        }
        ConvertedValue source = sourceValue;
        dynamic primaryValue;
        // The source's PrimaryProperty must be present for any item to be produced, even though
        // its value is not used in the result.
        if (!new ValuePair(host, source).TryGetValue(OperatorKind.PrimaryProperty, out primaryValue)) {
            return new PropertyBag[0];
        }
        double primary = primaryValue;
        dynamic inputAValue;
        if (!values.TryGetValue(InputALiteral, out inputAValue)) {
            return new PropertyBag[0];
        }
        double inputA = inputAValue;
        dynamic inputCValue;
        if (!values.TryGetValue(InputCLiteral, out inputCValue)) {
            return new PropertyBag[0];
        }
        double inputC = inputCValue;
        dynamic inputDValue;
        if (!values.TryGetValue(InputDLiteral, out inputDValue)) {
            return new PropertyBag[0];
        }
        double inputD = inputDValue;
        dynamic inputEValue;
        if (!values.TryGetValue(InputELiteral, out inputEValue)) {
            return new PropertyBag[0];
        }
        double inputE = inputEValue;
        dynamic inputFValue;
        if (!values.TryGetValue(InputFLiteral, out inputFValue)) {
            return new PropertyBag[0];
        }
        double inputF = inputFValue;
        dynamic categoryValue;
        if (!values.TryGetValue(CategoryLiteral, out categoryValue)) {
            return new PropertyBag[0];
        }
        EndStyleType category = categoryValue;
        // Any end style other than None doubles E before the pitch and thickness are computed.
        // With the defaults, E becomes 20.
        if (category.Style != StyleKind.None) {
            inputE *= 2d;
        }
        // With the defaults and end style None, total = 10 + 40 = 50. With a non-None end style it
        // is 20 + 40 = 60.
        double total = inputE + inputC;
        // This averages the rib depth over one pitch. With the defaults and end style None,
        // thickness = 5 + 25*10/50 = 10. With a non-None end style, thickness = 5 + 25*20/60 ≈
        // 13.33.
        double thickness = inputA + inputD * inputE / total;
        ValuePair sourceValues = new ValuePair(host, source);
        dynamic heightValue;
        // The multiplier for the second output value comes from the concrete's TertiaryProperty,
        // not from this section.
        if (!sourceValues.TryGetValue(OperatorKind.TertiaryProperty, out heightValue)) {
            return new PropertyBag[0];
        }
        double height = heightValue;
        System.Collections.Generic.List<PropertyBag> results = new System.Collections.Generic.List<PropertyBag>(base.GetExtraItems(host));
        // The item carries the thickness and also thickness times the concrete's TertiaryProperty
        // value. With a thickness of 10 and a height of 2.4, for example, the second value is 24.
        // The source's name is added as one of its labelled pairs.
        PropertyBag output = new PropertyBag(StringDecoder.GetString(994821724), thickness, thickness * height, new System.ValueTuple<string, string>[]{new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), new System.ValueTuple<string, string>(StringDecoder.GetString(994796004), source.GetName())});
        results.Add(output);
        return results.ToArray();
    }
    /// <summary>
    /// Every value here comes from MBuilding.Evaluate, so the shape reflects the calculated results
    /// rather than the raw literals.
    /// </summary>
    internal override ProfileItem CreateMeasurement() {
        string caption = GetCaption();
        string userCaption = GetCaptionOrName();
        // A non-empty GetCaptionOrName result replaces the default caption. A null or empty result
        // keeps GetCaption.
        if (userCaption != null && userCaption != string.Empty) {
            caption = userCaption;
        }
        double captionValue = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{EntityRecord.CaptionCalcer});
        double widthValue = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{EntityRecord.WidthCalcer});
        double inputA = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{InputALiteral});
        double inputC = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{InputCLiteral});
        double inputD = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{InputDLiteral});
        double inputE = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{InputELiteral});
        DeckKindValue deckKind = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{LabelLiteral});
        EndStyleType endStyle = PrilaFens.WinMain.MBuilding.Evaluate(this, new CalcerKey[]{CategoryLiteral});
        // The evaluated width is multiplied by 10000 before it is passed in. The fill colour is a
        // fixed mid grey, and the raw A, C, D and E values go to the shape without the end-style
        // doubling that GetExtraItems applies.
        return new CapShape(0d, StringDecoder.GetString(994626016) + caption, captionValue, -1d, widthValue * 10000d, System.Drawing.Color.FromArgb(255, 150, 150, 150), inputA, inputC, inputD, inputE, deckKind, endStyle);
    }
}
