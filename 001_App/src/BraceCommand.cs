/*
 * Stores a set of numeric literals (width, height, base, top, span, span ratio, load, minimum,
 * scale) and derives from them a zone selection, fifteen generated reference points and one
 * element row per group entry. The constructor seeds the literals, builds up to four element
 * groups from the given ranges, optionally generates the points, and constructs four calculation
 * objects that receive this instance. Validate keeps load and minimum consistent, so that minimum
 * equals load minus the larger of base and top. It compares load with a held previous value to
 * tell which of the two was edited. PointResolver reads the same keys from a host to place each
 * point by its layer and unit offsets, and CollectDependencies exposes the literals and groups as
 * editable items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed partial class BraceCommand : EvaluatorBase {
    /// <summary>
    /// Built once by RefreshValues and null until then; EnumerateChildren returns an empty array
    /// while it is null.
    /// </summary>
    private CalcerList<ICalcerHost> pointList;
    /// <summary>
    /// Load value last accepted by Validate. When it differs from the current LoadKey literal,
    /// Validate treats load as the edited value; otherwise it treats minimum as edited. It is
    /// seeded to 30, the same as the initial LoadKey literal.
    /// </summary>
    private readonly CalcerHolder<double> previousValue;
    /// <summary>
    /// The group fields can stay null on a template whose ranges were not positive;
    /// CollectDependencies and AddGroupRows skip null groups.
    /// </summary>
    internal ElementGroup upperGroup;
    internal ElementGroup lowerGroup;
    /// <summary>
    /// Created only for non-template instances, and the constructor never gives it an entry.
    /// </summary>
    internal ElementGroup middleGroup;
    internal ElementGroup edgeGroup;
    internal System.ValueTuple<double, double>[] samplePointsA;
    internal System.ValueTuple<double, double>[] samplePointsB;
    internal System.ValueTuple<double, double>[] samplePointsC;
    internal System.ValueTuple<double, double>[] samplePointsD;
    /// <summary>
    /// Each range pair is optional: a group is created from it only when both of its bounds are
    /// positive. Non-template instances always end up with all four groups, left empty where no
    /// range applied.
    /// </summary>
    internal BraceCommand(CalcerNode owner, AnnotationToolCommand command, string name, Dimension dimension, double baseValue, double span, double width, double height, bool isTemplate, bool createPoints, double upperStart, double upperEnd, double edgeStart, double edgeEnd, bool skipUpperEntry) : base(owner, command, name, dimension, isTemplate) {
        // BaseKey and TopKey both start at baseValue, and SpanKey and SpanRatioKey both start at
        // span, so Validate's limit max(base, top) starts out equal to baseValue.
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, "Materials");
        this.SetCalcerLiteral(BraceCommand.WidthKey, false, width);
        this.SetCalcerLiteral(BraceCommand.HeightKey, false, height);
        this.SetCalcerLiteral(BraceCommand.BaseKey, false, baseValue);
        this.SetCalcerLiteral(BraceCommand.TopKey, false, baseValue);
        this.SetCalcerLiteral(BraceCommand.SpanKey, false, span);
        this.SetCalcerLiteral(BraceCommand.SpanRatioKey, false, span);
        // LoadKey starts at 30 and MinimumKey at 0. On the first Validate, minimum differs from 30
        // minus limit unless baseValue is 30, so load is rebuilt from minimum. For example,
        // baseValue 25 gives load 25.
        this.SetCalcerLiteral(BraceCommand.LoadKey, false, 30d);
        this.SetCalcerLiteral(BraceCommand.MinimumKey, false, 0d);
        this.SetCalcerLiteral(BraceCommand.ScaleKey, false, 1d);
        this.SetCalcerLiteral(BraceCommand.FlagKey, false, false);
        previousValue = new CalcerHolder<double>(this, this.GetContext(), true, false);
        previousValue.SetValue(30d);
        // Upper and lower groups share the same range. With skipUpperEntry set, the upper group is
        // created empty while the lower group still receives the entry.
        if (upperStart > 0 && upperEnd > 0) {
            upperGroup = new ElementGroup(this, command, nameof(upperGroup), nameof(upperGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            if (!skipUpperEntry) {
                upperGroup.InsertEntryAfter(null, upperStart, upperEnd);
            }
            lowerGroup = new ElementGroup(this, command, nameof(lowerGroup), nameof(lowerGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            lowerGroup.InsertEntryAfter(null, upperStart, upperEnd);
        }
        if (edgeStart > 0 && edgeEnd > 0) {
            edgeGroup = new ElementGroup(this, command, nameof(edgeGroup), nameof(edgeGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            edgeGroup.InsertEntryAfter(null, edgeStart, edgeEnd);
        }
        // Templates keep only the groups their ranges produced. A real instance gets every missing
        // group as an empty one.
        if (!isTemplate) {
            if (upperGroup == null) {
                upperGroup = new ElementGroup(this, command, nameof(upperGroup), nameof(upperGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            }
            if (lowerGroup == null) {
                lowerGroup = new ElementGroup(this, command, nameof(lowerGroup), nameof(lowerGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            }
            if (middleGroup == null) {
                middleGroup = new ElementGroup(this, command, nameof(middleGroup), nameof(middleGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            }
            if (edgeGroup == null) {
                edgeGroup = new ElementGroup(this, command, nameof(edgeGroup), nameof(edgeGroup), 0, isTemplate, Array.Empty<ICalcerHost>());
            }
            // With createPoints, RefreshValues builds the fifteen points here instead of leaving
            // pointList null.
            if (createPoints) {
                PointResolver resolver = new PointResolver(this.GetOwner(NamedItem3.LayoutKey, true), NamedItem3.LayoutKey);
                this.RefreshValues();
            }
        }
        #region Add calculation commands
        // Each calculation object gets the owner found for its key plus this command. None of them
        // is stored in a field.
        new BeamSectionCalcer(this.GetOwner(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
        new PanelLayoutGraphic(this.GetOwner(NamedItem3.OutlineKey, false), NamedItem3.OutlineKey, this);
        new RebarGroupDrawer(this.GetOwner(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
        new ResultEqualityCheck(this.GetOwner(NamedItem3.IsEnabled, false), NamedItem3.IsEnabled, this);
        #endregion
    }
    /// <summary>
    /// Numeric literal keys, all scoped to BraceCommand and created with
    /// AnnotationToolCommand.Standard, except ScaleKey, which uses Literal. The descriptor strings
    /// are passed as given.
    /// </summary>
    internal static readonly TypedValueNode WidthKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(WidthKey)), nameof(WidthKey), nameof(PointResolver), nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode HeightKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(HeightKey)), nameof(HeightKey), "Concrete Strain", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode BaseKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(BaseKey)), nameof(BaseKey), "Yield Stress of Rebar 1", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode TopKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(TopKey)), nameof(TopKey), "Ultimate Stress of Rebar 1", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SpanKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(SpanKey)), nameof(SpanKey), "Yield Strain of Rebar 1", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SpanRatioKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(SpanRatioKey)), nameof(SpanRatioKey), "Ultimate Strain of Rebar 1", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode LoadKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(LoadKey)), nameof(LoadKey), "Exponent Pt for Es", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode MinimumKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(MinimumKey)), nameof(MinimumKey), "Residual Stress", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ScaleKey = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(ScaleKey)), nameof(ScaleKey), "Aome", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Literal, null, null);
    /// <summary>
    /// A bool key, unlike the TypedValueNode keys above. The constructor seeds its literal to
    /// false, and CreateFlagInput builds its editor.
    /// </summary>
    internal static readonly CalcerKey FlagKey = new CalcerKey(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(11, nameof(FlagKey)), "Extinction Value", "Initialised Value", nameof(BraceCommand), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);
    /// <summary>
    /// LayerIndexKey, OffsetKey and WeightKey are set on each generated point, not on the command.
    /// PointResolver reads them to choose the layer formula and the unit offsets.
    /// </summary>
    internal static readonly CalcerKey LayerIndexKey = new CalcerKey(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(11, nameof(LayerIndexKey)), "Direction", string.Empty, string.Empty, default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(int), null, false, false);
    internal static readonly CalcerKey OffsetKey = new CalcerKey(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(11, nameof(OffsetKey)), "Vertical Offset", string.Empty, string.Empty, default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(double), null, false, false);
    internal static readonly CalcerKey WeightKey = new CalcerKey(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(11, nameof(WeightKey)), "Horizontal Offset", string.Empty, string.Empty, default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(double), null, false, false);
    /// <summary>
    /// Reads every literal through the builder's conversions, then returns the selected zone
    /// together with the ratio and slenderness it was chosen from.
    /// </summary>
    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double factor) {
        double width = builder.ApplyConversions(this, new CalcerKey[] { WidthKey });
        double scale = builder.ApplyConversions(this, new CalcerKey[] { ScaleKey });
        double baseValue = builder.ApplyConversions(this, new CalcerKey[] { BaseKey });
        double top = builder.ApplyConversions(this, new CalcerKey[] { TopKey });
        double span = builder.ApplyConversions(this, new CalcerKey[] { SpanKey });
        double spanRatio = builder.ApplyConversions(this, new CalcerKey[] { SpanRatioKey });
        double height = builder.ApplyConversions(this, new CalcerKey[] { HeightKey });
        // Takes the larger of the two stress-over-strain quotients. For example, top 400 with
        // spanRatio 0.02 gives 10000, and base 300 with span 0.01 gives 15000, so ratio is 15000.
        // A zero span or spanRatio gives infinity in double arithmetic rather than an exception.
        double ratio = Math.Max(top * 0.5 / spanRatio, baseValue * 0.5 / span);
        // For example, width 300, spanRatio 20, span 10 and height 50 give (300 - 20 - 10) / 50 =
        // 5.4.
        double slenderness = (width - spanRatio - span) / height;
        // A fixed square root that does not depend on any input.
        double reduction = Math.Sqrt(0.8695652173913044);
        // The zone choice also depends on the largest ratio ComputeMaxRatio finds over the four
        // element groups.
        return (NamedItem3.SelectZone(SectionShape.Rectangular, option, ratio, slenderness, reduction, factor, this.ComputeMaxRatio(builder, new ElementGroup[] { upperGroup, lowerGroup, edgeGroup, middleGroup })), ratio, slenderness);
    }

    /// <summary>
    /// Keeps the rule minimum == load - max(base, top), where load must never fall below that
    /// limit. Base validation runs on every path, including the early return.
    /// </summary>
    internal override void Validate(BuildOptions options) {
        double baseValue = this.GetLiteral(BaseKey);
        double top = this.GetLiteral(TopKey);
        double limit = Math.Max(baseValue, top);
        double minimum = this.GetLiteral(MinimumKey);
        double load = this.GetLiteral(LoadKey);
        // Load differs from the last accepted value, so load was edited. It is accepted only if it
        // is at least the limit, and minimum is then recomputed from it.
        if (load != previousValue.GetValue()) {
            // A rejected load is reported, the literal is restored to the last accepted load, and
            // the method returns before the minimum check. For example, base 300, top 400 and load
            // 350 give 350 - 400 < 0, so load reverts.
            if (load - limit < 0) {
                options.SetHasErrors(true);
                options.GetErrors().Add("Iterations began to oscillate.");
                this.SetCalcerLiteral(LoadKey, false, previousValue.GetValue());
                base.Validate(options);
                return;
            }
            // Accepting load also stores it as the new reference, so the next Validate sees no
            // change unless the user edits it again.
            previousValue.SetValue(load);
            this.SetCalcerLiteral(MinimumKey, false, load - limit);
        } else if (minimum != load - limit) {
            previousValue.SetValue(minimum + limit);
            this.SetCalcerLiteral(LoadKey, false, minimum + limit);
        }
        // Uses the minimum read at entry. A negative value is reported and reset to 0; load is not
        // adjusted here.
        if (minimum < 0) {
            options.SetHasErrors(true);
            options.GetErrors().Add("Iterations began to oscillate.");
            this.SetCalcerLiteral(MinimumKey, false, 0d);
        }
        base.Validate(options);
    }
    /// <summary>
    /// Adds the value cell, then the numeric inputs in display order, then one data source for each
    /// group that exists.
    /// </summary>
    protected override void CollectDependencies(Dictionary<object, DependencyInfo> dependencies) {
        base.CollectDependencies(dependencies);
        this.AddItem(this.BuildValueCell());
        this.AddItem(this.CreateScaleInput());
        this.AddItem(this.CreateWidthInput());
        this.AddItem(this.CreateHeightInput());
        this.AddItem(this.CreateBaseInput());
        this.AddItem(this.CreateSpanInput());
        this.AddItem(this.CreateTopInput());
        this.AddItem(this.CreateSpanRatioInput());
        this.AddItem(this.CreateLoadInput());
        this.AddItem(this.CreateMinimumInput());
        if (this.upperGroup != null) {
            this.AddItem(this.upperGroup.CreateDataSource());
        }
        if (this.lowerGroup != null) {
            this.AddItem(this.lowerGroup.CreateDataSource());
        }
        if (this.middleGroup != null) {
            this.AddItem(this.middleGroup.CreateDataSource());
        }
        if (this.edgeGroup != null) {
            this.AddItem(this.edgeGroup.CreateDataSource());
        }
    }
    /// <summary>
    /// Offers as choices only calc items that are Dimension instances whose primary item is not
    /// Text.
    /// </summary>
    internal override CalcItem<ConvertedValue> BuildValueCell() {
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, this.GetToolCommand().BuildCalcList().Where<ConvertedValue>(item => item is Dimension && item.GetPrimaryItem() != CalcerTypeCodeValue.Text), ColumnMode.Full, false, true, false, false, true, this.GetContext(), CaseText, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Each numeric input factory wraps one literal key with this command's highlight state,
    /// context and case text. The factories differ only in the key.
    /// </summary>
    internal DoublePropertyItem CreateWidthInput() {
        return DoublePropertyItem.GetOrCreate(WidthKey, WidthKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateHeightInput() {
        return DoublePropertyItem.GetOrCreate(HeightKey, HeightKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateBaseInput() {
        return DoublePropertyItem.GetOrCreate(BaseKey, BaseKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateSpanInput() {
        return DoublePropertyItem.GetOrCreate(SpanKey, SpanKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateTopInput() {
        return DoublePropertyItem.GetOrCreate(TopKey, TopKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateSpanRatioInput() {
        return DoublePropertyItem.GetOrCreate(SpanRatioKey, SpanRatioKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateLoadInput() {
        return DoublePropertyItem.GetOrCreate(LoadKey, LoadKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateMinimumInput() {
        return DoublePropertyItem.GetOrCreate(MinimumKey, MinimumKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateScaleInput() {
        return DoublePropertyItem.GetOrCreate(ScaleKey, ScaleKey, this, this.isHighlighted, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Unlike the numeric inputs, the flag uses an alignment property with different boolean
    /// options and left alignment.
    /// </summary>
    internal AlignmentProperty CreateFlagInput() {
        return AlignmentProperty.GetOrCreate(FlagKey, FlagKey, this, this.isHighlighted, true, ColumnMode.Full, false, true, true, false, true, this.GetContext(), CaseText, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// Hands out the generated points, or an empty array before RefreshValues has built them, so
    /// callers never receive null.
    /// </summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren() {
        if (pointList == null) {
            return new ICalcerHost[0];
        }
        return pointList;
    }
    /// <summary>
    /// Builds the points only on the first call; later calls do nothing because pointList is
    /// already set.
    /// </summary>
    internal override void RefreshValues() {
        if (pointList == null) {
            // Each point stores a label, a layer index and a pair of unit offsets in the range
            // -0.5 to 0.5. PointResolver multiplies those offsets by the extents of the point's
            // layer.
            CalcerKeys2 CreatePoint(string label, int layer, double offsetX, double offsetY) {
                CalcerKeys2 point = new CalcerKeys2(this, this.GetContext());
                point.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, label);
                point.SetCalcerLiteral(LayerIndexKey, true, layer);
                point.SetCalcerLiteral(OffsetKey, true, offsetX);
                point.SetCalcerLiteral(WeightKey, true, offsetY);
                return point;
            }
            // Layer 0 holds a single origin point. Layer 1 holds six points at the corners and
            // side midpoints, and layer 2 holds eight, adding the top and bottom midpoints.
            CalcerKeys2 center = CreatePoint(StringDecoder.GetString(994800054), 0, 0d, 0d);
            CalcerKeys2 topLeft1 = CreatePoint(StringDecoder.GetString(995041876), 1, -0.5, 0.5);
            CalcerKeys2 topRight1 = CreatePoint(StringDecoder.GetString(995041902), 1, 0.5, 0.5);
            CalcerKeys2 midLeft1 = CreatePoint(StringDecoder.GetString(995041888), 1, -0.5, 0d);
            CalcerKeys2 midRight1 = CreatePoint(StringDecoder.GetString(995041914), 1, 0.5, 0d);
            CalcerKeys2 bottomLeft1 = CreatePoint(StringDecoder.GetString(995041804), 1, -0.5, -0.5);
            CalcerKeys2 bottomRight1 = CreatePoint(StringDecoder.GetString(995041798), 1, 0.5, -0.5);
            CalcerKeys2 topLeft2 = CreatePoint(StringDecoder.GetString(995041816), 2, -0.5, 0.5);
            CalcerKeys2 topMid2 = CreatePoint(StringDecoder.GetString(995041810), 2, 0d, 0.5);
            CalcerKeys2 topRight2 = CreatePoint(StringDecoder.GetString(995041828), 2, 0.5, 0.5);
            CalcerKeys2 midLeft2 = CreatePoint(StringDecoder.GetString(995041854), 2, -0.5, 0d);
            CalcerKeys2 midRight2 = CreatePoint(StringDecoder.GetString(995041840), 2, 0.5, 0d);
            CalcerKeys2 bottomLeft2 = CreatePoint(StringDecoder.GetString(995041994), 2, -0.5, -0.5);
            CalcerKeys2 bottomMid2 = CreatePoint(StringDecoder.GetString(995042012), 2, 0d, -0.5);
            CalcerKeys2 bottomRight2 = CreatePoint(StringDecoder.GetString(995042006), 2, 0.5, -0.5);
            // List order differs from creation order. The center comes first, then the layer 1
            // corners in the order top-left, top-right, bottom-right, bottom-left, then its side
            // midpoints, then layer 2 in the same pattern followed by its four midpoints.
            pointList = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[] { center, topLeft1, topRight1, bottomRight1, bottomLeft1, midLeft1, midRight1, topLeft2, topRight2, bottomRight2, bottomLeft2, topMid2, bottomMid2, midLeft2, midRight2 });
        }
    }
    /// <summary>
    /// Starts from the base rows and appends one row for each element of each group. Upper and
    /// lower group rows get weight 1, and middle and edge group rows get weight 2.
    /// </summary>
    internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost host) {
        new ValuePair(host, this);
        List<PropertyBag> rows = new List<PropertyBag>(base.ComputeElements(host));
        this.AddGroupRows(rows, host, upperGroup, 1d);
        this.AddGroupRows(rows, host, lowerGroup, 1d);
        this.AddGroupRows(rows, host, middleGroup, 2d);
        this.AddGroupRows(rows, host, edgeGroup, 2d);
        return rows;
    }
    /// <summary>
    /// Null groups add nothing. Each element's start and end values are read through a pair bound
    /// to the host, and both are multiplied by 10 in the row text, so start 2.5 and end 4 appear as
    /// 25 and 40.
    /// </summary>
    private void AddGroupRows(List<PropertyBag> rows, ICalcerHost host, ElementGroup group, double weight) {
        if (group == null) {
            return;
        }
        foreach (ElementDescriptor element in group.items) {
            ValuePair pair = new ValuePair(host, element);
            // The TryGetValue result flag is not checked; the dynamic out value is converted
            // straight to double.
            pair.TryGetValue(ElementDescriptor.DepthKey, out dynamic startValue);
            double start = startValue;
            pair.TryGetValue(ElementDescriptor.EndValue, out dynamic endValue);
            double end = endValue;
            rows.Add(new PropertyBag(StringDecoder.GetString(995059556), weight, new System.ValueTuple<string, string>[] {
                (StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                (StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (start * 10d).ToString() + StringDecoder.GetString(994823860) + (end * 10d).ToString())
            }));
        }
    }
    /// <summary>
    /// Computes a point's position from a host's layer, unit offsets and numeric literals. Any key
    /// that cannot be read clears found, but a result is still assigned.
    /// </summary>
    [Serializable]
    internal sealed class PointResolver : ValueEvaluator {
        internal PointResolver(CalcerNode owner, CalcerKey key) : base(owner, key, false, "aowh") { }
        internal override bool TryEvaluate(ICalcerHost host, out object result) {
            bool found = true;
            if (!host.TryGetValue2(LayerIndexKey, out dynamic layer))
                found = false;
            if (!host.TryGetValue2(OffsetKey, out dynamic offsetX))
                found = false;
            if (!host.TryGetValue2(WeightKey, out dynamic offsetY))
                found = false;
            if (!host.TryGetValue2(WidthKey, out dynamic widthValue))
                found = false;
            double width = widthValue;
            if (!host.TryGetValue2(BaseKey, out dynamic baseRaw))
                found = false;
            double baseValue = baseRaw;
            if (!host.TryGetValue2(TopKey, out dynamic topValue))
                found = false;
            double top = topValue;
            if (!host.TryGetValue2(SpanKey, out dynamic spanValue))
                found = false;
            double span = spanValue;
            if (!host.TryGetValue2(SpanRatioKey, out dynamic spanRatioValue))
                found = false;
            double spanRatio = spanRatioValue;
            if (!host.TryGetValue2(HeightKey, out dynamic heightValue))
                found = false;
            double height = heightValue;
            if (!host.TryGetValue2(LoadKey, out dynamic loadValue))
                found = false;
            double load = loadValue;
            if (!host.TryGetValue2(MinimumKey, out dynamic minimumValue))
                found = false;
            double minimum = minimumValue;
            if (!host.TryGetValue2(ScaleKey, out dynamic scaleValue))
                found = false;
            double scale = scaleValue;
            // The origin is the default result, so layer 0 and any layer value other than 1 or 2
            // both yield (0, 0).
            result = new Point2D(0d, 0d);
            if (layer == 0) {
                result = new Point2D(0d, 0d);
            } else if (layer == 1) {
                // For example, width 300, span 10, spanRatio 20, height 50 and scale 1 give y 270
                // and x 50, so offsets (0.5, -0.5) map to (25, -135).
                double y = width - span - spanRatio;
                double x = height + (scale - 1d) * load;
                result = new Point2D(x * offsetX, y * offsetY);
            } else if (layer == 2) {
                // For example, base 300, top 400, scale 2 and load 30 give x = 400 + 30 = 430.
                // With width 300, offsets (-0.5, 0.5) map to (-215, 150).
                double x = Math.Max(baseValue, top) + (scale - 1d) * load;
                double y = width;
                result = new Point2D(x * offsetX, y * offsetY);
            }
            // Reports whether every key was read; the point in result is set even when this is
            // false.
            return found;
        }
    }
}
