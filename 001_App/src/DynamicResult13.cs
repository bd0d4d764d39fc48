/// <summary>
/// Holds editable values for a dialog and computes the outline of a beam cross-section.
/// DynamicResult13 starts with a text label and six numbers set to zero. Its Register method adds
/// seven property items, built by the Create methods in a fixed order and tied to static descriptor
/// keys. PolylineGeometryCalcer reads four values from an ICalcerHost: section state, depth,
/// operator kind and visibility. It then builds web and flange segments from the depth and from the
/// sizes that StepTables gives for the section kind.
/// </summary>
[System.Serializable]
internal sealed class DynamicResult13 : CalcerBase {
    /// <summary>
    /// Set once in the constructor and passed to every item the Create methods build, so it locks
    /// all seven fields or none.
    /// </summary>
    private bool isReadOnly;

    /// <summary>
    /// The base receives a one-element host array taken from command.GetKey06(). The label is
    /// stored under CalcerKeys2.ItemCountKey and the six numeric literals start at 0, so a fresh
    /// instance shows the label and six zero fields.
    /// </summary>
    internal
    DynamicResult13(
        CalcerScope scope,
        AnnotationToolCommand command,
        string label,
        bool readOnly)
        : base(scope, command, new Dialogs.ICalcerHost[] { command.GetKey06() }) {

        isReadOnly = readOnly;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
        // The static literal fields are set up when the type is initialized, which happens before
        // any constructor body runs, so they are not null here.
        SetCalcerLiteral(OffsetXLiteral, false, 0);
        SetCalcerLiteral(OffsetYLiteral, false, 0);
        SetCalcerLiteral(GapLiteral, false, 0);
        SetCalcerLiteral(PaddingLiteral, false, 0);
        SetCalcerLiteral(MarginLiteral, false, 0);
        SetCalcerLiteral(InsetLiteral, false, 0);
    }

    /// <summary>
    /// Each of the six descriptors uses resource group 12, an empty third string, the same fourth
    /// string and a null tuple. They differ only in their decoded strings and in the unit: the
    /// three offsets and the gap use GramMeterDegree, and padding, margin and inset use GramDegree.
    /// </summary>
    internal
        static readonly TypedValueNode OffsetXLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642079)),
                    StringDecoder.GetString(994658656),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramMeterDegree,
                null,
                null);

    internal
        static readonly TypedValueNode OffsetYLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642781)),
                    StringDecoder.GetString(994658785),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramMeterDegree,
                null,
                null);

    internal
        static readonly TypedValueNode GapLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642806)),
                    StringDecoder.GetString(994658385),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramMeterDegree,
                null,
                null);

    /// <summary>
    /// From here on the unit changes to AnnotationToolCommand.GramDegree. That is the only
    /// difference in form from the three descriptors above.
    /// </summary>
    internal
        static readonly TypedValueNode PaddingLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642731)),
                    StringDecoder.GetString(994642908),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramDegree,
                null,
                null);

    internal
        static readonly TypedValueNode MarginLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642912)),
                    StringDecoder.GetString(994642837),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramDegree,
                null,
                null);

    internal
        static readonly TypedValueNode InsetLiteral =
            new TypedValueNode(
                typeof(DynamicResult13),
                new CalcerDescriptor(
                    new ResourceKey(
                        12,
                        StringDecoder.GetString(994642873)),
                    StringDecoder.GetString(994642514),
                    string.Empty,
                    StringDecoder.GetString(994642096),
                    new (bool, byte, byte, byte, byte)?()),
                AnnotationToolCommand.GramDegree,
                null,
                null);

    /// <summary>
    /// Calls the base first so its items are registered before these seven. The items dictionary
    /// itself is only passed on to the base. Each item is added through AddItem in the order label,
    /// offset X, offset Y, gap, padding, margin, inset.
    /// </summary>
    protected override void
    Register(
     System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items) {

        base.Register(items);
        AddItem(CreateLabelItem());
        AddItem(CreateOffsetXItem());
        AddItem(CreateOffsetYItem());
        AddItem(CreateGapItem());
        AddItem(CreatePaddingItem());
        AddItem(CreateMarginItem());
        AddItem(CreateInsetItem());
    }

    /// <summary>
    /// The same key is used for both key arguments. Compared with the numeric items, the eighth and
    /// twelfth arguments are false, not true, and an extra argument sets left alignment.
    /// </summary>
    internal
    AlignmentProperty
    CreateLabelItem() {
        return AlignmentProperty.GetOrCreate(
            CalcerKeys2.ItemCountKey,
            CalcerKeys2.ItemCountKey,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// All six numeric Create methods pass identical arguments except the literal key, so a change
    /// to one flag usually has to be repeated in the other five to keep the fields consistent.
    /// </summary>
    internal
    DoublePropertyItem
    CreateOffsetXItem() {
        return DoublePropertyItem.GetOrCreate(
            OffsetXLiteral,
            OffsetXLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }

    /// <summary>
    /// Same as CreateOffsetXItem but tied to OffsetYLiteral.
    /// </summary>
    internal
    DoublePropertyItem
    CreateOffsetYItem() {
        return DoublePropertyItem.GetOrCreate(
            OffsetYLiteral,
            OffsetYLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }

    /// <summary>
    /// Same argument pattern, tied to GapLiteral.
    /// </summary>
    internal
    DoublePropertyItem
    CreateGapItem() {
        return DoublePropertyItem.GetOrCreate(
            GapLiteral,
            GapLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }

    /// <summary>
    /// Same argument pattern, tied to PaddingLiteral.
    /// </summary>
    internal
    DoublePropertyItem
    CreatePaddingItem() {
        return DoublePropertyItem.GetOrCreate(
            PaddingLiteral,
            PaddingLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }

    /// <summary>
    /// Same argument pattern, tied to MarginLiteral.
    /// </summary>
    internal
    DoublePropertyItem
    CreateMarginItem() {
        return DoublePropertyItem.GetOrCreate(
            MarginLiteral,
            MarginLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }

    /// <summary>
    /// Same argument pattern, tied to InsetLiteral.
    /// </summary>
    internal
    DoublePropertyItem
    CreateInsetItem() {
        return DoublePropertyItem.GetOrCreate(
            InsetLiteral,
            InsetLiteral,
            this,
            isReadOnly,
            true,
            ColumnMode.Default,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            false,
            null);
    }
}

/// <summary>
/// Turns a section's depth and kind into straight segments, each with a thickness, lying in the XY
/// plane around the origin.
/// </summary>
[System.Serializable]
internal sealed class PolylineGeometryCalcer : GeometryCalcerBase {
    /// <summary>
    /// Taken from the constructor's section argument.
    /// </summary>
    protected readonly PlateSection geometryKind;

    /// <summary>
    /// The base gets the key, false and a decoded string.
    /// </summary>
    internal
        PolylineGeometryCalcer(
            CalcerScope scope,
            ValueKey key,
            PlateSection section)
        : base(scope, key, false, StringDecoder.GetString(994725065)) {

        geometryKind = section;
    }

    /// <summary>
    /// Reads four host values in a fixed order. The first read that fails returns false at once, so
    /// later values are never read. On success it returns either four segments (one web segment and
    /// two flanges) or six (three web segments and two flanges).
    /// </summary>
    internal
    override
    bool
    TryEvaluate(Dialogs.ICalcerHost host, out object result) {
        double depth, flangeThickness, centerX;

        System.Collections.Generic.List<SegmentDimension> segments;

        double offset, flangeWidth, webThickness;

        OperatorKind operatorKind;

        // Starts true and only ever drops to false. A failed read ends the evaluation with an
        // empty result.
        bool success = true;
        segments = new System.Collections.Generic.List<
            SegmentDimension>();

        SectionState state;
        double halfDepth;
        bool isVisible;
        object depthValue, stateValue;


        // The section state decides which table sizes are looked up and whether the split web is
        // allowed.
        if (!host.TryGetValue2(PlateSection.CentroidPoint, out stateValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }

        // The conversion through dynamic is checked at run time, so a stored value of the wrong
        // type throws instead of returning false.
        state = (dynamic)stateValue;


        if (!host.TryGetValue2(PlateSection.Depth, out depthValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }

        depth = (dynamic)depthValue;

        object groupValue;

        // The operator kind is not used in any calculation; every segment just carries it along.
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out groupValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }

        operatorKind = (dynamic)groupValue;

        object visibleValue;

        if (!host.TryGetValue2(PlateSection.IsVisible, out visibleValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }

        isVisible = (dynamic)visibleValue;
        // A flat section always uses the single-web layout, whatever the stored visibility says.
        if (state.Kind == SectionKind.Flat) {
            isVisible = false;
        }

        halfDepth = (dynamic)depthValue / 2d;
        offset = 0;
        if (isVisible) {
            // With the split layout the flanges move outward by a quarter of the depth. Depth 400
            // gives an offset of 100, which puts the flange centres at y = ±290 instead of ±190
            // for a flange thickness of 20.
            offset = (dynamic)depthValue / 4d;
        }

        flangeWidth = 0;
        webThickness = 0;
        flangeThickness = 0;
        // Each kind reads flange width, web thickness and flange thickness at the given depth. Any
        // other kind keeps all three at 0, so the flanges shrink to single points at x = 0, y =
        // ±depth/2.
        if (state.Kind == SectionKind.Standard) {
            flangeWidth = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeThickness, depth);
        }          else if (state.Kind == SectionKind.Wide) {
            flangeWidth = StepTables.LookupValue(SectionKind.Wide, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.Wide, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Wide, ComponentIndex.FlangeThickness, depth);
        }          else if (state.Kind == SectionKind.Flat) {
            flangeWidth = StepTables.LookupValue(SectionKind.Flat, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.Flat, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Flat, ComponentIndex.FlangeThickness, depth);
        }

        // Every segment is centred on x = 0, so the section is symmetric about the vertical axis.
        centerX = 0;
        if (isVisible) {
            // Depth 400, offset 100 and flange thickness 20 give a lower web stub from y = -290 to
            // y = -200. The second segment is its mirror, from y = 200 to y = 290. The third spans
            // the full middle, -200 to 200, and is the only segment marked reversed.
            segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX, -offset - depth / 2d + flangeThickness / 2), new devDept.Geometry.Point3D(centerX, -halfDepth), webThickness, operatorKind, null, false));
            segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX, halfDepth), new devDept.Geometry.Point3D(centerX, offset + depth / 2d - flangeThickness / 2), webThickness, operatorKind, null, false));
            segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX, -halfDepth), new devDept.Geometry.Point3D(centerX, halfDepth), webThickness, operatorKind, null, true));

        } else {
            // Runs from one flange centreline to the other. Depth 400 and flange thickness 20 give
            // y = -190 to 190.
            segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX, -depth / 2d + flangeThickness / 2), new devDept.Geometry.Point3D(centerX, depth / 2d - flangeThickness / 2), webThickness, operatorKind, null, false));
        }

        // Upper flange on its centreline. With depth 400, flange thickness 20, flange width 180
        // and offset 0, it runs from (-90, 190) to (90, 190) with thickness 20.
        segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX - flangeWidth / 2d, offset + depth / 2d - flangeThickness / 2d), new devDept.Geometry.Point3D(centerX + flangeWidth / 2d, offset + depth / 2d - flangeThickness / 2d), flangeThickness, operatorKind, null, false));
        // Mirror of the upper flange across y = 0.
        segments.Add(new SegmentDimension(new devDept.Geometry.Point3D(centerX - flangeWidth / 2d, -offset - depth / 2d + flangeThickness / 2d), new devDept.Geometry.Point3D(centerX + flangeWidth / 2d, -offset - depth / 2d + flangeThickness / 2d), flangeThickness, operatorKind, null, false));
        // The array is built only after all segments are added, so callers get the web segments
        // first, then the upper flange, then the lower one.
        result = segments.ToArray();

        return success;
    }
}
