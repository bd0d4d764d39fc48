/*
 * Defines a serializable deck-section calc element that keeps its inputs as keyed literal values
 * rather than fields. The constructor seeds those literals and attaches two child calcers.
 * ApplyValues then lays out one editor row per key, and each row comes from a GetOrCreate factory
 * bound to a single key. GetExtraItems resolves the linked section, its Dimension, the spacing and
 * the rib inputs through the host and appends one derived-thickness entry. CreateMeasurement reads
 * current values through MBuilding.ukf and hands them to a BandedMeshBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class DeckUnfilledSection : CalcElementBase
{
    /// <summary>
    /// Name, size and source go to the base with SectionKind.Section; the enabled flag and
    /// dimension are not stored in fields, only as literals under EnabledKey and Scale.
    /// </summary>
    internal DeckUnfilledSection(
        CalcerNode context, 
        AnnotationToolCommand command, 
        string name, 
        CalculatedColumn source, 
        Dimension dimension, 
        bool enabled = true, 
        double size = 30.0) : base(context, command, name, size, source, SectionKind.Section)
    {
        // These literals are the starting input values. GetExtraItems and BuildResultRecord read
        // Thickness, FlangeWidth, WebThickness, Area and Tolerance back through their keys, so
        // changing a default here changes the computed thickness.
        this.SetCalcerLiteral(EnabledKey, false, enabled);
        // ApplyValues adds the comment row only when Label2 holds a non-null, non-empty string, so
        // this seed decides whether that row shows on a new element.
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994639179));
        // Scale is declared with value type Dimension, matching this argument; GetExtraItems later
        // casts whatever Scale holds to Dimension and returns no extra items if it cannot then
        // read its PrimaryProperty.
        this.SetCalcerLiteral(Scale, false, dimension);
        this.SetCalcerLiteral(Thickness, false, 7.0);
        this.SetCalcerLiteral(FlangeWidth, false, 17.5);
        this.SetCalcerLiteral(WebThickness, false, 12.5);
        this.SetCalcerLiteral(Area, false, 30.0);
        this.SetCalcerLiteral(Tolerance, false, 0.1);
        this.SetCalcerLiteral(Ratio, false, 2.0);
        this.SetCalcerLiteral(Radius, false, 15.0);
        this.SetCalcerLiteral(Length, false, 4000.0);

        // The new object is not kept in a local or field here; it receives the slot created under
        // WidthCalcer plus this element, and CreateMeasurement reads WidthCalcer back as the
        // pressure value.
        new DeckSlabWeightCalcer(this.CreateCalcerSlot(EntityRecord.WidthCalcer, false), EntityRecord.WidthCalcer, this);
        // Like the line above, the row object is reached only through the ChildrenCalcer slot
        // passed to it.
        new TaperedSectionRow(this.CreateCalcerSlot(EntityRecord.ChildrenCalcer, false), EntityRecord.ChildrenCalcer);
    }

    /// <summary>
    /// Each TypedValueNode here is registered against DeckUnfilledSection with resource group 12
    /// and the same fourth descriptor string; most use AnnotationToolCommand.Standard.
    /// </summary>
    internal static readonly TypedValueNode Thickness = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994639200)), StringDecoder.GetString(994639125), StringDecoder.GetString(994639139), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode FlangeWidth = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994639233)), StringDecoder.GetString(994639290), StringDecoder.GetString(994638937), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode WebThickness = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994638970)), StringDecoder.GetString(994638895), StringDecoder.GetString(994639055), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode Area = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994639080)), StringDecoder.GetString(994639005), StringDecoder.GetString(994639013), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Tolerance uses AnnotationToolCommand.GramPerSquareMeter instead of Standard, and the Inertia
    /// alias below resolves to this key.
    /// </summary>
    internal static readonly TypedValueNode Tolerance = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994639690)), StringDecoder.GetString(994639743), StringDecoder.GetString(994639616), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.GramPerSquareMeter, null, null);

    internal static readonly TypedValueNode Ratio = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994639667)), StringDecoder.GetString(994637070), StringDecoder.GetString(994637072), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode Radius = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994639844)), StringDecoder.GetString(994639769), StringDecoder.GetString(994637244), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Length uses AnnotationToolCommand.GramPerCubicMeter instead of Standard.
    /// </summary>
    internal static readonly TypedValueNode Length = new TypedValueNode(typeof(DeckUnfilledSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994639805)), StringDecoder.GetString(994636814), StringDecoder.GetString(994636842), StringDecoder.GetString(994639320), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.GramPerCubicMeter, null, null);

    /// <summary>
    /// Scale and EnabledKey are CalcerKeys registered on CalcElementBase with resource group 11,
    /// typed Dimension and bool respectively.
    /// </summary>
    internal static readonly CalcerKey Scale = new CalcerKey(typeof(CalcElementBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994639446)), StringDecoder.GetString(994639371), StringDecoder.GetString(994639405), StringDecoder.GetString(994672255), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(Dimension), null, false, false);

    internal static readonly CalcerKey EnabledKey = new CalcerKey(typeof(CalcElementBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994639556)), StringDecoder.GetString(994639609), StringDecoder.GetString(994639499), StringDecoder.GetString(994672255), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);

    // The names the importer (ArgumentPairReader.SectionImport), TaperedSectionRow and DeckSlabWeightCalcer read the rib
    // keys by; they set/read them in declaration order (rib top width, rib bottom width, shear thickness, then Ratio).
    internal static TypedValueNode Width => FlangeWidth;
    internal static TypedValueNode Height => WebThickness;
    internal static TypedValueNode Inertia => Tolerance;
    /// <summary>
    /// Because these are expression-bodied getters, each access returns the same static node as its
    /// target, so a write through an alias is a write to that key.
    /// </summary>
    internal static TypedValueNode Offset2 => Ratio;

    /// <summary>
    /// Each AddPropertyItem call appends one row, so this sequence fixes row order; the numeric
    /// rows follow key declaration order from Thickness to Length.
    /// </summary>
    protected override void ApplyValues(
        Dictionary<object, Dialogs.IPropertyItem> values)
    {
        this.AddPropertyItem(base.NameRow());
        string label = base.GetValue(CalcerKeys2.Label2) as string;
        // An empty or missing Label2 skips only the comment row; every other row is always added.
        if (label != null && label != string.Empty)
        {
            this.AddPropertyItem(base.CommentRow());
        }
        this.AddPropertyItem(this.CreateView());
        this.AddPropertyItem(base.CaptionRow());
        this.AddPropertyItem(this.BuildSourceItems());
        this.AddPropertyItem(this.CreateSecondKindList());
        this.AddPropertyItem(this.BuildEnabledItem());
        this.AddPropertyItem(this.CreateSummaryCalcer());
        this.AddPropertyItem(this.CreateSpacingItem());
        this.AddPropertyItem(this.CreateFlangeWidthItem());
        this.AddPropertyItem(this.CreateWebThicknessItem());
        this.AddPropertyItem(this.CreateDepthItem());
        this.AddPropertyItem(this.CreateToleranceItem());
        this.AddPropertyItem(this.CreateRatioItem());
        this.AddPropertyItem(this.CreateOffsetItem());
        this.AddPropertyItem(this.CreateCapacityItem());
        this.AddPropertyItem(this.CreateTotalCalcer());
    }

    /// <summary>
    /// Returns the row bound to EnabledKey; its value reaches CreateMeasurement as calibWaived, the
    /// last BandedMeshBuilder argument.
    /// </summary>
    internal AlignmentProperty BuildEnabledItem()
    {
        return AlignmentProperty.GetOrCreate(
            EnabledKey, 
            EnabledKey, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            false, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null, 
            false, 
            System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Only entries of the linked section type are offered under Shape. GetExtraItems casts the
    /// chosen entry to ConvertedValue and reads its properties.
    /// </summary>
    internal override CalcItem<ConvertedValue> BuildSourceItems()
    {
        // The Where filter keeps only CalculatedColumn entries from the command's calc list, so an
        // empty result leaves Shape with nothing to choose.
        return CalcItem<ConvertedValue>.GetOrCreate(
            false, 
            CalcElementBase.Shape, 
            CalcElementBase.Shape, 
            this,  
            false, 
            true, 
            this.GetCommand().BuildCalcList().Where(item => (object)item is CalculatedColumn), 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            false, 
            StringDecoder.GetString(994812518), 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Offers only Dimension entries for Scale, which keeps the Dimension cast in GetExtraItems
    /// consistent with what a user can pick here.
    /// </summary>
    internal CalcItem<ConvertedValue> CreateSecondKindList()
    {
        return CalcItem<ConvertedValue>.GetOrCreate(
            false, 
            Scale, 
            Scale, 
            this, 
            false, 
            true, 
            this.GetCommand().BuildCalcList().Where(item => (object)item is Dimension), 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            false, 
            StringDecoder.GetString(994812518), 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Despite the method name, this row is bound to the Thickness key, the slab thickness
    /// subtracted from spacing in GetExtraItems.
    /// </summary>
    internal DoublePropertyItem CreateSpacingItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Thickness, 
            Thickness, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Bound to FlangeWidth, one of the two widths averaged in the derived thickness.
    /// </summary>
    internal DoublePropertyItem CreateFlangeWidthItem()
    {
        return DoublePropertyItem.GetOrCreate(
            FlangeWidth, 
            FlangeWidth, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Bound to WebThickness, the other width averaged in the derived thickness.
    /// </summary>
    internal DoublePropertyItem CreateWebThicknessItem()
    {
        return DoublePropertyItem.GetOrCreate(
            WebThickness, 
            WebThickness, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Despite the method name, this row edits the Area key, the divisor in the derived thickness.
    /// </summary>
    internal DoublePropertyItem CreateDepthItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Area, 
            Area, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Bound to Tolerance, whose editor unit follows the GramPerSquareMeter command on that key.
    /// </summary>
    internal DoublePropertyItem CreateToleranceItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Tolerance, 
            Tolerance, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Bound to Ratio, seeded to 2.0 in the constructor.
    /// </summary>
    internal DoublePropertyItem CreateRatioItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Ratio, 
            Ratio, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Despite the method name, this row edits the Radius key, seeded to 15.0.
    /// </summary>
    internal DoublePropertyItem CreateOffsetItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Radius, 
            Radius, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Despite the method name, this row edits the Length key, seeded to 4000.0.
    /// </summary>
    internal DoublePropertyItem CreateCapacityItem()
    {
        return DoublePropertyItem.GetOrCreate(
            Length, 
            Length, 
            this, 
            false, 
            true, 
            ColumnMode.Wide, 
            false, 
            true, 
            false, 
            false, 
            true, 
            this.GetContext(), 
            CaseTextSource, 
            ButtonStyle.Flat, 
            null, 
            false, 
            null);
    }

    /// <summary>
    /// Resolves a chain of values through the host, each through TryGetValue2. Any failed lookup
    /// returns an empty array at once, dropping the base class items as well, so callers get either
    /// nothing or the base items plus exactly one derived entry.
    /// </summary>
    internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost host)
    {
        ValuePair wbcalcerEnv = new ValuePair(host, this);
        // Shape must resolve first because the section it names supplies both PrimaryProperty and
        // the TertiaryProperty multiplier used further down.
        if (wbcalcerEnv.TryGetValue2(CalcElementBase.Shape, out var o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        // The dynamic conversion binds at run time, so a stored object that cannot convert to
        // ConvertedValue throws instead of taking the empty-result path.
        ConvertedValue tce = (dynamic)o;
        if (new ValuePair(host, tce).TryGetValue2(OperatorKind.PrimaryProperty, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        // Every double here is produced by a dynamic conversion, which throws at run time if the
        // resolved value is not numeric.
        double tmHeight = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(Scale, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        Dimension dimension = (dynamic)o;
        if (new ValuePair(host, dimension).TryGetValue2(OperatorKind.PrimaryProperty, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double diameter = (dynamic)o;
        // Spacing comes from the base CaptionCalcer key, not from a key declared in this class.
        if (wbcalcerEnv.TryGetValue2(EntityRecord.CaptionCalcer, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double spacing = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(Thickness, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double thickness = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(FlangeWidth, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double flange = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(WebThickness, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double web = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(Area, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double width = (dynamic)o;
        if (wbcalcerEnv.TryGetValue2(Tolerance, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double tolerance = (dynamic)o;
        // w is the part of the spacing left after removing the slab thickness.
        double w = spacing - thickness;
        // Adds the rib, taken as the mean of FlangeWidth and WebThickness times w over Area, to
        // the slab thickness. With defaults 7, 17.5, 12.5 and 30 and a spacing of 60: w = 53, 53 ×
        // 15 / 30 = 26.5, so cen_thick = 33.5. A zero Area makes this double division give
        // infinity or NaN instead of throwing.
        double cen_thick = thickness + w * (flange + web) / 2 / width;
        ValuePair checkEnv = new ValuePair(host, tce);
        // The multiplier is read only after the thickness is computed, but its failure still
        // discards the whole result.
        if (checkEnv.TryGetValue2(OperatorKind.TertiaryProperty, out o) == false)
        {
            return Array.Empty<PropertyBag>();
        }
        double exCheck = (dynamic)o;
        // Copies the base items into a new list so the derived entry can be appended without
        // touching the base sequence.
        var astList = new List<PropertyBag>(base.GetExtraItems(host));
        // The entry carries cen_thick and cen_thick scaled by the section's TertiaryProperty; in
        // the example above, a multiplier of 1.2 gives 33.5 and 40.2. The second label pair
        // carries the linked section's name.
        var tReq = new PropertyBag(StringDecoder.GetString(994821724), cen_thick, cen_thick * exCheck, new ValueTuple<string, string>[] { (StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), (StringDecoder.GetString(994796004), tce.ReadName()) });
        astList.Add(tReq);
        return astList.ToArray();
    }

    /// <summary>
    /// Builds the drawable profile from current values; unlike GetExtraItems, it has no fallback
    /// path, so a value that does not convert makes the dynamic casts throw.
    /// </summary>
    internal override ProfileItem CreateMeasurement()
    {
        var tdesc = this.GetCaption();
        string userTitle = this.GetCaptionOrName();
        // A non-empty result from GetCaptionOrName replaces the plain caption in the title; an
        // empty or null one keeps GetCaption's value.
        if (userTitle != null && userTitle != string.Empty)
        {
            tdesc = userTitle;
        }
        // Each value comes from a separate ukf call with a one-key array, in the same order the
        // numbers are later passed to BandedMeshBuilder.
        double spacing = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { EntityRecord.CaptionCalcer });
        // The WidthCalcer value, filled by the DeckSlabWeightCalcer slot from the constructor, is
        // scaled by 10000 before use, so 0.25 becomes 2500.
        double pressure = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { EntityRecord.WidthCalcer });
        double thickness = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { Thickness });
        double flange = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { FlangeWidth });
        double web = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { WebThickness });
        double width = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { Area });
        double tolerance = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { Tolerance });
        // The dynamic result is converted to bool, so EnabledKey must hold a boolean value here.
        bool calibWaived = (dynamic)PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { EnabledKey });
        // The colour is a fixed opaque grey (alpha 255, RGB 150,150,150), and the title is the
        // decoded prefix followed by the chosen caption.
        return new BandedMeshBuilder(
            0.0, 
            StringDecoder.GetString(994639530) + tdesc,
            spacing, 
            -1.0, 
            pressure * 10000, 
            System.Drawing.Color.FromArgb(255, 150, 150, 150),
            thickness, 
            flange, 
            web, 
            width, 
            tolerance, 
            calibWaived);
    }
}
