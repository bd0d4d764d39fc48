/*
 * Defines a rectangular slab evaluator that stores five numeric inputs (Length, Height, Depth,
 * Count2, Clearance), checks their geometric consistency, and exposes them as dialog property
 * items. ResolveZoneFactors turns the converted inputs into two ratios over Height and passes them
 * to NamedItem3.SelectZone. When the constructor's z flag is set, a PointPlacementRule child is
 * attached and RefreshValues builds a 3×3 grid of child hosts. Each grid host carries X/Y factors
 * of -1/2, 0 or 1/2, which the rule scales into a Point2D.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
internal sealed partial class SlabCommand : EvaluatorBase {
    /// <summary>
    /// Null until RefreshValues builds the nine grid hosts; EnumerateChildren falls back to an
    /// empty sequence while it is null.
    /// </summary>
    private CalcerList<Dialogs.ICalcerHost> Corners;
    /// <summary>
    /// Argument m becomes Length, p Depth, r Count2, and s is written to both Height and Clearance.
    /// </summary>
    internal SlabCommand(CalcerNode b, AnnotationToolCommand e, string i, double m, double p, double r, double s, Dimension x, bool y, bool z ) : base(b, e, i, x, y) {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995045820));
        SetCalcerLiteral(Length, false, m);
        SetCalcerLiteral(Height, false, s);
        SetCalcerLiteral(Clearance, false, s);
        SetCalcerLiteral(Depth, false, p);
        SetCalcerLiteral(Count2, false, r);
        // The point rule must be attached before RefreshValues, so each grid host created there
        // can be evaluated by it; without z no grid is built.
        if (z) {
            new SlabCommand.PointPlacementRule(GetOrAddChild(NamedItem3.BarPosition, true), NamedItem3.BarPosition);
            RefreshValues();
        }
        new SlotProfileBuilder(GetOrAddChild(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
        new ParametricSymbolElement(GetOrAddChild(NamedItem3.SymbolKey, false), NamedItem3.SymbolKey, this);
        new InheritedRule(GetOrAddChild(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
    }
    /// <summary>
    /// Length, Depth, Count2, Height and Clearance share one pattern: a type-12 resource key, three
    /// strings and the Standard tool command.
    /// </summary>
    internal static readonly TypedValueNode Length = new TypedValueNode(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045451)), StringDecoder.GetString(994751659), StringDecoder.GetString(994751679), StringDecoder.GetString(995045820)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Depth = new TypedValueNode(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045500)), StringDecoder.GetString(995045393), StringDecoder.GetString(995045410), StringDecoder.GetString(995045820)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Count2 = new TypedValueNode(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045571)), StringDecoder.GetString(995045620), StringDecoder.GetString(995045511), StringDecoder.GetString(995045820)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Height = new TypedValueNode(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045542)), StringDecoder.GetString(994810866), StringDecoder.GetString(994749112), StringDecoder.GetString(995045820)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Clearance = new TypedValueNode(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995046235)), StringDecoder.GetString(994811214), StringDecoder.GetString(995065015), StringDecoder.GetString(995045820)), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// XFactor and YFactor are double keys with a type-11 resource key and empty strings; only the
    /// grid hosts built in RefreshValues set them.
    /// </summary>
    internal static readonly CalcerKey XFactor = new CalcerKey(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995046156)), StringDecoder.GetString(994611067), string.Empty, string.Empty), typeof(double), null, false, false);
    internal static readonly CalcerKey YFactor = new CalcerKey(typeof(SlabCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995046177)), StringDecoder.GetString(994610978), string.Empty, string.Empty), typeof(double), null, false, false);
    
    /// <summary>
    /// Both ratios divide by converted Height, so a Height of zero gives infinite or NaN ratios.
    /// Example: Length 10, Depth 4, Height 1 gives p = 4 and r = 10, returned beside the chosen
    /// zone.
    /// </summary>
    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 b, DesignOption e, double i) {
        double s = b.ApplyConversions(this, Length);
        double x = b.ApplyConversions(this, Depth);
        double m = b.ApplyConversions(this, Height);
        double p = x / m;
        double r = s / m;
        // Passed unchanged to SelectZone as a fixed factor of about 0.913.
        double y = System.Math.Sqrt(5d / 6d);
        return (NamedItem3.SelectZone(SectionShape.Rectangular, e, p, r, y, i, ComputeMaxRatio(b)), p, r);
    }
    
    /// <summary>
    /// Reads the raw values, not the converted ones used by ResolveZoneFactors, and on failure
    /// flags the options, appends one message and marks this evaluator invalid.
    /// </summary>
    internal override void Validate(BuildOptions b) {
        double e = GetCalcerValue(Length);
        double i = GetCalcerValue(Height);
        double m = GetCalcerValue(Depth);
        double p = GetCalcerValue(Count2);
        double r = GetCalcerValue(Clearance);
        double s = r + i;
        double da = i / 2;
        double x = m - 3 * i / 2;
        double y = -i / 2 + m;
        double z = e / 2;
        double @as = e / 2 - i;
        double by = e / 2 - p;
        // The tests fail when Depth <= 2×Height, when Height <= 0, or, only if Count2 > 0, when
        // Count2 <= Height or Count2 <= Clearance + Height. Example: Length 10, Height 1, Depth 4,
        // Count2 3, Clearance 0.5 gives da 0.5, x 2.5, y 3.5, z 5, as 4, by 2, s 1.5, so no test
        // fires.
        if (da >= x || x >= y || @as >= z || p > 0 && by >= @as || p > 0 && p <= s) {
            b.SetHasErrors(true);
            b.GetErrors().Add(StringDecoder.GetString(995046362));
            MarkInvalid();
        }
    }
    
    /// <summary>
    /// After the base items, adds the value cell, then the Length, Depth, Count2, Height and
    /// Clearance items, in that order.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, Dialogs.IPropertyItem> b) {
        base.RegisterItems(b);
        AddItem(BuildValueCell());
        AddItem(CreateLengthItem());
        AddItem(CreateHeightItem());
        AddItem(CreateOffsetItem());
        AddItem(CreateRadiusItem());
        AddItem(CreateClearanceItem());
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override CalcItem<ConvertedValue> BuildValueCell() {
        // Offers only Dimension entries of the tool command's list whose primary item is not
        // Ratio.
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, GetToolCommand().BuildCalcList().Where(b => b is Dimension && !(b.GetPrimaryItem() == CalcerTypeCodeValue.Ratio)) , ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource , false, StringDecoder.GetString(994812518), ButtonStyle.Flat);
    }
    
    internal DoublePropertyItem CreateLengthItem() {
        return DoublePropertyItem.GetOrCreate(Length, Length, this, DefaultFlag, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource , ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// Despite its name, this builds the item for Height; CreateHeightItem builds the one for
    /// Depth, and CreateOffsetItem builds the one for Count2.
    /// </summary>
    internal DoublePropertyItem CreateRadiusItem() {
        return DoublePropertyItem.GetOrCreate(Height, Height, this, DefaultFlag, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource , ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateHeightItem() {
        return DoublePropertyItem.GetOrCreate(Depth, Depth, this, DefaultFlag, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource , ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateOffsetItem() {
        return DoublePropertyItem.GetOrCreate(Count2, Count2, this, DefaultFlag, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource , ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateClearanceItem() {
        return DoublePropertyItem.GetOrCreate(Clearance, Clearance, this, DefaultFlag, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource , ButtonStyle.Flat, null, false, null);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<Dialogs.ICalcerHost> EnumerateChildren() {
        return Corners ?? Enumerable.Empty<Dialogs.ICalcerHost>();
    }

    /// <summary>
    /// Runs only while Corners is null, so later calls leave the existing grid and its values
    /// untouched.
    /// </summary>
    internal override void RefreshValues() {
        if (Corners == null) {
            // Each host gets a label and an (XFactor, YFactor) pair. Together they cover every
            // combination of -1/2, 0 and 1/2, with X across and Y down from +1/2 to -1/2.
            var _a = new CalcerKeys2(this, GetContext());
            _a.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059288));
            _a.SetCalcerLiteral(XFactor, true, -1d / 2d);
            _a.SetCalcerLiteral(YFactor, true, 1d / 2d);
            var _b = new CalcerKeys2(this, GetContext());
            _b.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059283));
            _b.SetCalcerLiteral(XFactor, true, 0d);
            _b.SetCalcerLiteral(YFactor, true, 1d / 2d);
            var _c = new CalcerKeys2(this, GetContext());
            _c.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059306));
            _c.SetCalcerLiteral(XFactor, true, 1d / 2d);
            _c.SetCalcerLiteral(YFactor, true, 1d / 2d);
            var _d = new CalcerKeys2(this, GetContext());
            _d.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059325));
            _d.SetCalcerLiteral(XFactor, true, -1d / 2d);
            _d.SetCalcerLiteral(YFactor, true, 0d);
            var _e = new CalcerKeys2(this, GetContext());
            _e.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
            _e.SetCalcerLiteral(XFactor, true, 0d);
            _e.SetCalcerLiteral(YFactor, true, 0d);
            var _f = new CalcerKeys2(this, GetContext());
            _f.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059316));
            _f.SetCalcerLiteral(XFactor, true, 1d / 2d);
            _f.SetCalcerLiteral(YFactor, true, 0d);
            var _g = new CalcerKeys2(this, GetContext());
            _g.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059215));
            _g.SetCalcerLiteral(XFactor, true, -1d / 2d);
            _g.SetCalcerLiteral(YFactor, true, -1d / 2d);
            var _h = new CalcerKeys2(this, GetContext());
            _h.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994690885));
            _h.SetCalcerLiteral(XFactor, true, 0d);
            _h.SetCalcerLiteral(YFactor, true, -1d / 2d);
            var _i = new CalcerKeys2(this, GetContext());
            _i.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059206));
            _i.SetCalcerLiteral(XFactor, true, 1d / 2d);
            _i.SetCalcerLiteral(YFactor, true, -1d / 2d);
            // The list order is the four corners (_a, _c, _i, _g), then the four edge midpoints
            // (_b, _h, _d, _f), then the center _e.
            Corners = new CalcerList<Dialogs.ICalcerHost>(this, false, _a, _c, _i, _g, _b, _h, _d, _f, _e);
        }
    }
    
    internal override System.Collections.Generic.IEnumerable<PropertyBag> ComputeElements(Dialogs.ICalcerHost b) {
        new ValuePair(b, this);
        // Copies the base elements into a new list so that one more bag can be appended.
        var _a = new System.Collections.Generic.List<PropertyBag>(base.ComputeElements(b));
        // The added bag holds two string pairs; the second pair's value comes from
        // GetDescription().
        var _b = new PropertyBag(StringDecoder.GetString(995059556), 1, 
            new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)), 
            new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), GetDescription())
            );
        _a.Add(_b);
        return _a;
    }
    
    [System.Serializable]
    internal sealed class PointPlacementRule : RuleBase {
        internal PointPlacementRule(CalcerNode b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065)) {
        }
        
        /// <summary>
        /// Returns false if any of the five lookups fails, but still builds a point. A missing
        /// Length, Height or Depth counts as 0.
        /// </summary>
        internal override bool TryEvaluate(Dialogs.ICalcerHost b, out object e) {
            var i = true;
            if (!b.TryGetValue2(SlabCommand.XFactor, out object _a)) {
                i = false;
            }
            if (!b.TryGetValue2(SlabCommand.YFactor, out object _b)) {
                i = false;
            }
            if (!b.TryGetValue2(SlabCommand.Length, out object _c)) {
                i = false;
            }
            double m = _c != null ? (double)(dynamic)_c : 0d;
            if (!b.TryGetValue2(SlabCommand.Height, out object _d)) {
                i = false;
            }
            double p = _d != null ? (double)(dynamic)_d : 0d;
            if (!b.TryGetValue2(SlabCommand.Depth, out object _e)) {
                i = false;
            }
            // The X extent is 2×Depth − Height. Example: Depth 4, Height 1 gives 7.
            double r = (_e != null ? (double)(dynamic)_e : 0d) * 2 - p;
            dynamic s = _a;
            dynamic x = _b;
            // X is the extent times XFactor, and Y is Length times YFactor. For the host with
            // factors (1/2, 1/2), Depth 4, Height 1 and Length 10 give (3.5, 5).
            dynamic y = new devDept.Geometry.Point2D((dynamic)r * s, (dynamic)m * x);
            e = y;
            return i;
        }
    }
}
