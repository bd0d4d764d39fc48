/*
 * Seeds a calculation item with keyed values and evaluators, reads them back, and derives slab,
 * wall and rebar quantities and section input from them. The first constructor stores literals
 * under the static keys, attaches an evaluator to each computed slot, and then registers the item
 * in its command's source table. Reads go through GetValue, TryGetValue2, ApplyConversions, or
 * composite sources (ValuePair, EmptyDataSource, KeyedValueStore) that place a host or record
 * ahead of this item. The static ApplyFactors, IsWithinLimit and SelectZone rank spans into
 * ItemKind2 levels, and PassesLimitCheck compares the level from the overridable
 * ResolveZoneFactors with a required one. ComputeElements totals areas and weights per label into
 * PropertyBag rows. CreateRegionInput expands bar placements into point bars for
 * CreateStressInput, and ComputeScaledGrid profiles that input with FrameSectionData.BuildProfile
 * and rescales the result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal abstract partial class NamedItem3 : CalcerBase
{
    /// <summary>
    /// Set only by the first constructor and passed to BuildHeaderRow; the second constructor
    /// leaves it at false.
    /// </summary>
    internal bool DefaultFlag;

    /// <summary>
    /// Holds the item's BodySet list, which starts as an empty array; GetRegions, ComputeElements
    /// and CreateRegionInput all read it.
    /// </summary>
    internal static readonly CalcerKey RegionList = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Fields"), "MultiForms", "", "", null), typeof(IEnumerable<BodySet>), null, false, false);
    /// <summary>
    /// Holds the bar placements, which start empty; ComputeElements prices them and
    /// CreateRegionInput expands them into point bars.
    /// </summary>
    internal static readonly CalcerKey PointList = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Beams"), "MultiForms", "", "", null), typeof(IEnumerable<BDSRRIS>), null, false, false);
    internal static readonly CalcerKey Inherited = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Columns"), "MultiForms", "", "", null), typeof(IEnumerable<IBeamSpec>), null, false, false);
    /// <summary>
    /// ComputeElements reads this list but only uses entries whose GetReversed() is true.
    /// </summary>
    internal static readonly CalcerKey WallSections = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Walls"), "MultiForms", "", "", null), typeof(IEnumerable<IBeamSpec>), null, false, false);
    /// <summary>
    /// Not seeded by either constructor; GetPoints and TryGetOrigin look it up through a source
    /// that lists a child or host before this item.
    /// </summary>
    internal static readonly CalcerKey BarPosition = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Bar Pos"), "SKETCHER", "", "", null), typeof(Point2D), null, false, false);
    /// <summary>
    /// Typed as ConvertedValue; PassesLimitCheck only does its check when the stored value is a
    /// Dimension.
    /// </summary>
    internal static readonly CalcerKey CalcValueKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Bar Size"), "Loc", "", "", null), typeof(ConvertedValue), null, false, false);

    // The names other files read the section's material by.
    internal static CalcerKey MaterialKey => CalcValueKey;
    /// <summary>
    /// Each alias returns the same CalcValueKey object, so a value stored through any of them is
    /// read back through all of them.
    /// </summary>
    internal static CalcerKey Material => CalcValueKey;
    internal static CalcerKey MaterialProperty => CalcValueKey;
    internal static readonly CalcerKey IsEnabled = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Covered"), "Under ", "Cover", "", null), typeof(bool), null, false, false);
    /// <summary>
    /// Seeded false; CollectOutputItems only adds the force, moment and drift cells while this is
    /// true.
    /// </summary>
    internal static readonly CalcerKey ShowDetails = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Is Slab"), "Slab", "Top", "", null), typeof(bool), null, false, false);
    /// <summary>
    /// Typed EmptyPayload; the constructor fills its slot with a SectionPropertiesCalcer, and
    /// BuildNoteRow shows it.
    /// </summary>
    internal static readonly CalcerKey DesignSectionKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Hook Angle"), "Hook Angle Default is ", "", "", null), typeof(EmptyPayload), null, false, false);
    internal static readonly CalcerKey ForceSummaryKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "fasteningM"), "fasteningM", "Located at ends", "", null), typeof(ForceSummary), null, false, false);
    /// <summary>
    /// CollectOutputItems adds the moment and drift cells only when IsValid reports this key as
    /// valid.
    /// </summary>
    internal static readonly CalcerKey MomentSummaryKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Weather"), "Weather", "If under weather", "", null), typeof(MomentSummary), null, false, false);
    /// <summary>
    /// PassesLimitCheck reads the Option of this summary and passes it to ResolveZoneFactors.
    /// </summary>
    internal static readonly CalcerKey DriftSummaryKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Concrete term"), "Concrete term", "", "", null), typeof(DriftSummary), null, false, false);
    /// <summary>
    /// Seeded with a Selector in ToggleMode.Off; BuildStrengthCell offers the choices from
    /// Selector.GetAll().
    /// </summary>
    internal static readonly CalcerKey StrengthSummaryKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Zones"), "Zone per Story", "", "", null), typeof(Selector), null, false, false);
    internal static readonly CalcerKey ConcreteType = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Concrete Type"), "Concrete Type font ", "", "", null), typeof(string), null, false, false);
    /// <summary>
    /// These four keys share a nested sequence-of-(string, object[]) type, and the constructor
    /// gives each one its own evaluator.
    /// </summary>
    internal static readonly CalcerKey Caption = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Rebar Yields"), "MultiForms", "", "", null), typeof(IEnumerable<IEnumerable<ValueTuple<string, object[]>>>), null, false, false);
    internal static readonly CalcerKey Unit = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Stresses of RF yields"), "MultiForms", "", "", null), typeof(IEnumerable<IEnumerable<ValueTuple<string, object[]>>>), null, false, false);
    internal static readonly CalcerKey GroupedNotes = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Rebar Layer"), "MultiForms", "", "", null), typeof(IEnumerable<IEnumerable<ValueTuple<string, object[]>>>), null, false, false);
    internal static readonly CalcerKey AnchorageLength = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Anchorage Length"), "MultiForms", "", "", null), typeof(IEnumerable<IEnumerable<ValueTuple<string, object[]>>>), null, false, false);
    /// <summary>
    /// A TypedValueNode rather than a CalcerKey; a RegionAreaEvaluator computes it, and
    /// BuildReferenceRow shows it as a double row.
    /// </summary>
    internal static readonly TypedValueNode YieldsNode = new TypedValueNode(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(12, "Yields"), "Results grouped by the different frame elements categoris", "TODO", "", null), AnnotationToolCommand.PoundCentimeterRatio, null, null);
    internal static readonly CalcerKey ExportType = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Export Type"), "", "", "", null), typeof(BuildingDB.DB.Sections.SDExportType), null, false, false);
    internal static readonly CalcerKey LayerKey = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "diagramDrawer"), "", "", "", null), typeof(SizeCatalog), null, false, false);
    /// <summary>
    /// A RegionAreaCalculator computes this node, and BuildSpanRow shows it.
    /// </summary>
    internal static readonly TypedValueNode DiagramBeam = new TypedValueNode(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey((byte)12, "Diagram Beam"), "Diagram Beam", string.Empty, string.Empty, null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ModifyLength = new TypedValueNode(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey((byte)12, "Modify Length"), "Modify Length", string.Empty, string.Empty, null), AnnotationToolCommand.Paired, null, null);
    internal static readonly CalcerKey Sketches = new CalcerKey(typeof(NamedItem3), new CalcerDescriptor(new ResourceKey(11, "Sketches"), "", "", "", null), typeof(bool), null, false, false);

    /// <summary>
    /// The base receives a single host, taken from command.GetKey06(), alongside this item's own
    /// values.
    /// </summary>
    internal NamedItem3(CalcerNode owner, AnnotationToolCommand command, ConvertedValue calcValue, string label, bool defaultFlag) : base(owner, command,
        new ICalcerHost[] {
            command.GetKey06()
        }
    )
    {
        DefaultFlag = defaultFlag;
        // The label goes under ItemCountKey, which is also the key the header row presents.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
        SetCalcerLiteral(CalcValueKey, false, calcValue);
        // Empty arrays rather than no value mean GetRegions and ComputeElements find the key and
        // get an empty sequence until real content is assigned.
        SetCalcerLiteral(RegionList, false, new BodySet[] { });
        SetCalcerLiteral(PointList, false, new BDSRRIS[] { });
        SetCalcerLiteral(Inherited, false, new IBeamSpec[] { });
        SetCalcerLiteral(WallSections, false, new IBeamSpec[] { });
        SetCalcerLiteral(IsEnabled, false, false);
        SetCalcerLiteral(ShowDetails, false, false);
        // Each summary starts at a fixed default case; the cells built below let the user choose
        // among the values that GetAll returns.
        SetCalcerLiteral(ForceSummaryKey, false, new ForceSummary(ItemKind2.Basic));
        SetCalcerLiteral(MomentSummaryKey, false, new MomentSummary(SectionShape.None));
        SetCalcerLiteral(DriftSummaryKey, false, new DriftSummary(DesignOption.OptionA));
        SetCalcerLiteral(StrengthSummaryKey, false, new Selector(ToggleMode.Off));
        // Each new item gets its own line colour from AnnotationToolCommand.RandomLineColor().
        SetCalcerLiteral(CalcerKeys2.LineColorKey, false, AnnotationToolCommand.RandomLineColor());

        // Evaluator references are not kept. Each evaluator is built on the slot that CreateCalcerSlot returns
        // for its key.
        new RegionAreaEvaluator(CreateCalcerSlot(YieldsNode, false), YieldsNode);
        new RegionAreaCalculator(CreateCalcerSlot(DiagramBeam, false), DiagramBeam);
        // This evaluator, unlike the others, also receives this item.
        new SectionPropertiesCalcer(CreateCalcerSlot(DesignSectionKey, false), DesignSectionKey, this);
        SetCalcerLiteral(ConcreteType, false, "25 MPa");
        new RowExporter3(CreateCalcerSlot(Caption, false), Caption);
        new DefaultScaleState(CreateCalcerSlot(Unit, false), Unit);
        new CollectResultsStep(CreateCalcerSlot(GroupedNotes, false), GroupedNotes);
        new EmptySourceNode(CreateCalcerSlot(AnchorageLength, false), AnchorageLength);
        // The display text slot is bound through a TextBinder that also receives this item.
        new TextBinder(CreateCalcerSlot(CalcerBase.DisplayTextKey, false), CalcerBase.DisplayTextKey, this);

        // Registration in the command's source table comes last, after every literal and evaluator
        // slot is in place.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// This constructor passes the name and source to the base with no extra hosts and seeds no
    /// literals or evaluators here, so DefaultFlag stays false; it still registers in the source
    /// table.
    /// </summary>
    internal NamedItem3(CalcerNode owner, AnnotationToolCommand command, string name, CalcerBase source) : base(owner, command, name, source,
        Array.Empty<ICalcerHost>()
    )
    {
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// GetPoints walks these children to collect each one's BarPosition.
    /// </summary>
    internal abstract IEnumerable<ICalcerHost> EnumerateChildren();
    internal abstract void RefreshValues();

    internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd CreateStressInput(bool b, bool e, List<ValueTuple<double, double, double, double, double>> bars, List<Region> regions, double p, bool r, double s, bool x, bool y, double z, double @as)
    {
        return new dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd(e, bars, regions, p, r, s, y, z, @as);
    }

    /// <summary>
    /// Wraps the bars and regions in a stress input via CreateStressInput, then passes that input
    /// to FrameSectionData.BuildProfile along with the angle list and the raw arguments, and
    /// returns its dictionary of triple lists.
    /// </summary>
    internal ConcurrentDictionary<double, List<ValueTuple<double, double, double>>> BuildCalcGrid(bool b, List<double> angles, List<ValueTuple<double, double, double, double, double>> bars, List<Region> regions, double p, bool r, double s, double x, bool y, bool z, double @as, double by)
    {
        return FrameSectionData.BuildProfile(this.CreateStressInput(false, b, bars, regions, p, r, x, y, z, @as, by), b, angles, bars, regions, p, r, s, x, y, z, @as, by);
    }

    /// <summary>
    /// The base version always reports Strict with two factors of 1, so PassesLimitCheck passes for
    /// any required level unless a subclass overrides this.
    /// </summary>
    internal virtual ValueTuple<ItemKind2, double, double> ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double ratio)
    {
        return new ValueTuple<ItemKind2, double, double>(ItemKind2.Strict, 1d, 1d);
    }

    /// <summary>
    /// Returns true unless the stored value is a Dimension whose resolved level ranks below
    /// required. The ranking is Exceeded &lt; Basic &lt; Intermediate &lt; Strict. The ratio passed
    /// on is sqrt(p / r), where p is the converted ElasticModulus and r is the converted
    /// YieldStress; for example, p = 200000 and r = 400 give sqrt(500) ≈ 22.36.
    /// </summary>
    internal bool PassesLimitCheck(ItemKind2 required)
    {
        ConvertedValue calcValue = GetValue(CalcValueKey);
        Dimension dimension = calcValue as Dimension;
        if (dimension != null)
        {
            // Any exception from the conversions or from ResolveZoneFactors is caught, and the
            // method then falls through to return true.
            try
            {
                double p = PrilaFens.WinMain.MBuilding.ApplyConversions(dimension, ConvertedValue.ElasticModulus);
                double r = PrilaFens.WinMain.MBuilding.ApplyConversions(dimension, Dimension.YieldStress);
                DriftSummary s = PrilaFens.WinMain.MBuilding.ApplyConversions(this, DriftSummaryKey);
                ItemKind2 achieved = ResolveZoneFactors(PrilaFens.WinMain.MBuilding, s.Option, Math.Sqrt(p / r)).Item1;

                // Together the three checks reject exactly the cases where achieved ranks below
                // required. For example, achieved Basic with required Strict fails the second
                // check, achieved Basic with required Basic passes all three, and a required level
                // of Exceeded always passes.
                if (achieved == ItemKind2.Exceeded
                    && (required == ItemKind2.Basic || required == ItemKind2.Intermediate || required == ItemKind2.Strict))
                {
                    return false;
                }

                if ((achieved == ItemKind2.Exceeded || achieved == ItemKind2.Basic)
                    && (required == ItemKind2.Intermediate || required == ItemKind2.Strict))
                {
                    return false;
                }

                if ((achieved == ItemKind2.Exceeded || achieved == ItemKind2.Basic || achieved == ItemKind2.Intermediate)
                    && required == ItemKind2.Strict)
                {
                    return false;
                }
            }
            catch { }
        }

        return true;
    }

    /// <summary>
    /// Starts at 1, so the result is never below 1, and skips null groups. It takes the largest
    /// DepthKey / EndValue ratio over every element; for example, elements 300/200 and 500/250 give
    /// max(1, 1.5, 2) = 2. A zero width with a positive length yields positive infinity.
    /// </summary>
    protected double ComputeMaxRatio(RegionBuilder2 builder, params ElementListCalcer[] groups)
    {
        var ratio = 1d;
        for (var index = 0; index < groups.Length; index++)
        {
            var group = groups[index];
            if (group == null) continue;
            foreach (ElementDescriptor element in group.items)
            {
                double length = builder.ApplyConversions(element, ElementDescriptor.DepthKey);
                double width = builder.ApplyConversions(element, ElementDescriptor.EndValue);
                ratio = Math.Max(ratio, length / width);
            }
        }

        return ratio;
    }

    /// <summary>
    /// The build options are not inspected; applying them only invalidates the item.
    /// </summary>
    internal override void Apply(BuildOptions b)
    {
        Invalidate();
    }

    public override bool CanRender()
    {
        return true;
    }

    /// <summary>
    /// Rows follow the order of the AddPropertyItem calls. ItemKeys and SpecialMarker skip the detail cells
    /// and the note row. Moment and drift cells appear only when ShowDetails is set and
    /// MomentSummaryKey is valid.
    /// </summary>
    protected override void CollectOutputItems(Dictionary<object, IPropertyItem> b)
    {
        base.CollectOutputItems(b);
        // BuildHeaderRow is virtual, so a subclass can replace the first row while keeping the
        // rest of this order.
        AddPropertyItem(BuildHeaderRow());
        AddPropertyItem(CaptionRow());
        // The text row is added only when the field dje_zAJR4CMYNNAM2DF2_ejd is not null.
        if (dje_zAJR4CMYNNAM2DF2_ejd != null) { AddPropertyItem(BuildTextRow()); }
        AddPropertyItem(NameRow());
        AddPropertyItem(BuildReferenceRow());
        AddPropertyItem(BuildSpanRow());
        if (!(this is ItemKeys) && !(this is SpecialMarker))
        {
            if (GetValue(ShowDetails) == true)
            {
                AddPropertyItem(BuildForceCell());
                if (IsValid(MomentSummaryKey))
                {
                    AddPropertyItem(BuildMomentCell());
                    AddPropertyItem(BuildDriftCell());
                }
            }
            AddPropertyItem(BuildNoteRow());
        }
    }

    /// <summary>
    /// Scales one limit into separate X and Y limits with ApplyFactors, then requires each span to
    /// be at most its limit; equality passes. For example, TypeB, Strict, OptionA, factor 1 and
    /// limit 100 give 55 and 55, so spans 50 and 60 fail on Y.
    /// </summary>
    internal static bool IsWithinLimit(SectionShape shape, ItemKind2 kind, DesignOption option, double spanX, double spanY, double factor, double limit)
    {
        double limitX = limit;
        double limitY = limit;
        ApplyFactors(shape, kind, option, factor, ref limitX, ref limitY);
        if (spanX > limitX) return false;
        if (spanY > limitY) return false;
        return true;
    }

    /// <summary>
    /// Checks the actual value against 1.12 × limit first, then tries levels from strictest to
    /// loosest and returns the first one both spans fit. For example, with TypeB, OptionB, factor 1
    /// and limit 100, the limits are 55 for Strict, 100 for Intermediate and 112 for Basic; spans
    /// 80 and 90 with actual 110 (not over 112) give Intermediate.
    /// </summary>
    internal static ItemKind2 SelectZone(SectionShape shape, DesignOption option, double spanX, double spanY, double factor, double limit, double actual)
    {
        if (actual > 1.12 * limit) return ItemKind2.Exceeded;
        if (IsWithinLimit(shape, ItemKind2.Strict, option, spanX, spanY, factor, limit)) return ItemKind2.Strict;
        if (IsWithinLimit(shape, ItemKind2.Intermediate, option, spanX, spanY, factor, limit)) return ItemKind2.Intermediate;
        if (IsWithinLimit(shape, ItemKind2.Basic, option, spanX, spanY, factor, limit)) return ItemKind2.Basic;
        return ItemKind2.Exceeded;
    }

    /// <summary>
    /// Multiplies both limits in place. Shapes, kinds or options that no case covers leave the
    /// limits unchanged, so for those IsWithinLimit compares the spans with the raw limit.
    /// </summary>
    internal static void ApplyFactors(SectionShape shape, ItemKind2 kind, DesignOption option, double factor, ref double limitX, ref double limitY)
    {
        switch (shape)
        {
            case SectionShape.TypeB:
                switch (kind)
                {
                    // For TypeB, the Basic level ignores option and factor and only widens both
                    // limits by 12 percent.
                    case ItemKind2.Basic:
                        limitX *= 1.12;
                        limitY *= 1.12;
                        return;
                    case ItemKind2.Intermediate:
                        switch (option)
                        {
                            case DesignOption.OptionA:
                                limitX *= 0.64 * factor;
                                limitY *= 0.64 * factor;
                                return;
                            case DesignOption.OptionB:
                                limitX *= factor;
                                limitY *= factor;
                                return;
                            case DesignOption.OptionC:
                                limitX *= 0.76 * factor;
                                limitY *= 0.76 * factor;
                                return;
                            // OptionD scales the two directions differently, 0.64 on X and 1.67 on
                            // Y, each times the factor.
                            case DesignOption.OptionD:
                                limitX *= 0.64 * factor;
                                limitY *= 1.67 * factor;
                                return;
                        }
                        return;
                    case ItemKind2.Strict:
                        switch (option)
                        {
                            case DesignOption.OptionA:
                            case DesignOption.OptionB:
                                limitX *= 0.55 * factor;
                                limitY *= 0.55 * factor;
                                return;
                            case DesignOption.OptionC:
                                limitX *= 0.65 * factor;
                                limitY *= 0.65 * factor;
                                return;
                            // Under the Strict level, OptionD likewise keeps X at 0.55 but uses
                            // 0.64 on Y.
                            case DesignOption.OptionD:
                                limitX *= 0.55 * factor;
                                limitY *= 0.64 * factor;
                                return;
                        }
                        return;
                }
                return;
            case SectionShape.TypeA:
            case SectionShape.TypeC:
            case SectionShape.TypeD:
                switch (kind)
                {
                    // For these shapes, Basic uses fixed multipliers, 0.38 on X and 3.76 on Y,
                    // with no factor or option applied.
                    case ItemKind2.Basic:
                        limitX *= 0.38;
                        limitY *= 3.76;
                        return;
                    case ItemKind2.Intermediate:
                    case ItemKind2.Strict:
                        // Intermediate and Strict share the Y multiplier and differ only in the X
                        // multiplier, 0.38 versus 0.3. For example, with limit 100, factor 1 and
                        // OptionB, Strict gives X 30 and Y 156.
                        double spanFactor = kind == ItemKind2.Intermediate ? 0.38 : 0.3;
                        switch (option)
                        {
                            case DesignOption.OptionA:
                            case DesignOption.OptionC:
                                limitX *= spanFactor * factor;
                                limitY *= 1.49 * factor;
                                return;
                            case DesignOption.OptionB:
                            case DesignOption.OptionD:
                                limitX *= spanFactor * factor;
                                limitY *= 1.56 * factor;
                                return;
                        }
                        return;
                }
                return;
        }
    }

    /// <summary>
    /// Flattens the regions of every stored BodySet into one list, and returns an empty list when
    /// the key has no value.
    /// </summary>
    internal IEnumerable<Region> GetRegions()
    {
        var regions = new List<Region>();
        if (((ICalcerHost)this).TryGetValue2(RegionList, out object value))
        {
            foreach (BodySet set in value as IEnumerable<BodySet>)
            {
                regions.AddRange(set.GetRegions());
            }
        }
        return regions;
    }

    /// <summary>
    /// For each child, looks up BarPosition through a source that lists the child before this item.
    /// Children with no value are skipped, and each found value is converted to Point2D dynamically
    /// at run time.
    /// </summary>
    internal IEnumerable<Point2D> GetPoints()
    {
        var points = new List<Point2D>();
        foreach (ICalcerHost child in EnumerateChildren())
        {
            if (new EmptyDataSource(new ICalcerHost[] { child, this }).TryGetValue2(BarPosition, out object value))
            {
                points.Add((dynamic)value);
            }
        }
        return points;
    }

    /// <summary>
    /// Does the same lookup as GetPoints for a single host, and sets origin to null when no value
    /// is found.
    /// </summary>
    internal bool TryGetOrigin(ICalcerHost host, out Point2D origin)
    {
        if (new EmptyDataSource(new ICalcerHost[] { host, this }).TryGetValue2(BarPosition, out object value))
        {
            origin = (dynamic)value;
            return true;
        }
        origin = null;
        return false;
    }

    internal ConvertedValue GetCalcValue()
    {
        return GetValue(CalcValueKey);
    }

    /// <summary>
    /// Uses DefaultFlag as the fourth argument, left-aligned, with the header's key passed twice.
    /// </summary>
    internal virtual AlignmentProperty BuildHeaderRow()
    { return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, DefaultFlag, true, ColumnMode.Auto, false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, System.Windows.HorizontalAlignment.Left); }

    /// <summary>
    /// The choices for this cell come from the command's BuildCalcList, and the cell fills its
    /// column.
    /// </summary>
    internal virtual CalcItem<ConvertedValue> BuildValueCell()
    { return CalcItem<ConvertedValue>.GetOrCreate(false, CalcValueKey, CalcValueKey, this, false, true, GetCommand().BuildCalcList(), ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, true, "Solution", ButtonStyle.Standard, null, false, null); }
    /// <summary>
    /// The note row for DesignSectionKey is built with ButtonStyle.None, unlike the other rows
    /// here.
    /// </summary>
    internal AlignmentProperty BuildNoteRow()
    { return AlignmentProperty.GetOrCreate(DesignSectionKey, DesignSectionKey, this, true, true, ColumnMode.Auto, false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, true, null, false, System.Windows.HorizontalAlignment.Left); }
    /// <summary>
    /// The force, moment and drift cells are built the same way and differ only in the key and the
    /// GetAll choice list.
    /// </summary>
    internal CalcItem<ForceSummary> BuildForceCell()
    {
        return CalcItem<ForceSummary>.GetOrCreate(false, ForceSummaryKey, ForceSummaryKey, this, false, true, ForceSummary.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, "SlabLocation", ButtonStyle.Standard, null, false, null);
    }
    internal CalcItem<MomentSummary> BuildMomentCell() { return CalcItem<MomentSummary>.GetOrCreate(false, MomentSummaryKey, MomentSummaryKey, this, false, true, MomentSummary.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, "SlabLocation", ButtonStyle.Standard, null, false, null); }
    internal CalcItem<DriftSummary> BuildDriftCell() { return CalcItem<DriftSummary>.GetOrCreate(false, DriftSummaryKey, DriftSummaryKey, this, false, true, DriftSummary.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, "SlabLocation", ButtonStyle.Standard, null, false, null); }

    internal CalcItem<Selector> BuildStrengthCell()
    {
        return CalcItem<Selector>.GetOrCreate(false, StrengthSummaryKey, StrengthSummaryKey, this, false, true, Selector.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, "SlabLocation", ButtonStyle.Standard, null, false, null);
    }

    /// <summary>
    /// The yields node and the diagram beam node are shown as double items that fill their column.
    /// </summary>
    internal DoublePropertyItem BuildReferenceRow() { return DoublePropertyItem.GetOrCreate(YieldsNode, YieldsNode, this, true, true, ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null); }
    internal DoublePropertyItem BuildSpanRow() { return DoublePropertyItem.GetOrCreate(DiagramBeam, DiagramBeam, this, true, true, ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null); }

    /// <summary>
    /// The base version never matches another item; subclasses override this.
    /// </summary>
    internal virtual bool MatchesKind(NamedItem3 other) { return false; }

    /// <summary>
    /// Any missing TertiaryProperty, Rebar.Label2, Rebar.Value or PointList value returns an empty
    /// array, which discards every row gathered so far, including the slab rows.
    /// </summary>
    internal virtual IEnumerable<PropertyBag> ComputeElements(ICalcerHost host)
    {
        // Maps a label to (area, total); slab regions and walls that share a label merge into one
        // row.
        var totals = new Dictionary<string, ValueTuple<double, double>>();
        var source = new ValuePair(host, this);
        // Places a KeyedValueStore holding an Aggregate output record ahead of (host, this), so
        // lookups see that record first.
        source = new ValuePair(
            new KeyedValueStore(new ValueTuple<CalcerKey, object>[] { new ValueTuple<CalcerKey, object>(CalcerKeys.OutputKey, new CalcerRecord(NodeFlag.Aggregate)) }), source);

        if (!source.TryGetValue2(RegionList, out object regionValue))
        {
            return new PropertyBag[0];
        }

        IEnumerable<BodySet> sets = (dynamic)regionValue;
        foreach (BodySet set in sets)
        {
            // Sets with no owner, or whose owner has no label, are skipped rather than failing the
            // whole call.
            if (set.GetOwner() != null && new ValuePair(host, set.GetOwner()).TryGetValue2(CalcerKeys2.ItemCountKey, out object keyValue))
            {
                string key = (dynamic)keyValue;
                var weightSource = new ValuePair(host, set.GetOwner());
                if (!weightSource.TryGetValue2(OperatorKind.TertiaryProperty, out object weightValue)) { return new PropertyBag[0]; }
                double price = (dynamic)weightValue;
                var area = 0d;
                var total = 0d;
                if (totals.TryGetValue(key, out var existing))
                {
                    area = existing.Item1;
                    total = existing.Item2;
                }
                // The sign resets for each region: the first contour adds its area and every later
                // contour subtracts its area. For example, an outer contour of 100 and one hole of
                // 20 at price 2.5 give area 80 and total 200.
                foreach (var region in set.GetRegions())
                {
                    var sign = 1d;

                    foreach (ICurve contour in region.ContourList)
                    {
                        // Each contour is sampled with GeometryHelper.SampleOutlinePoints
                        // (arguments 30 and 30) before its polyline area is taken as an absolute
                        // value.
                        var contourArea = Math.Abs(RegionAreaEvaluator.ComputePolylineArea(GeometryHelper.SampleOutlinePoints(contour, 30d, 30d)));
                        area += sign * contourArea;
                        total += price * sign * contourArea; sign = -1d;
                    }
                }
                totals[key] = new ValueTuple<double, double>(area, total);
            }
        }

        if (source.TryGetValue2(WallSections, out object wallValue))
        {
            IEnumerable<IBeamSpec> walls = (dynamic)wallValue;
            foreach (var wall in walls.Where(sec => sec.GetReversed()))
            {
                if (wall.GetSection() != null && new ValuePair(host, wall.GetSection()).TryGetValue2(CalcerKeys2.ItemCountKey, out object legendValue))
                {
                    string legend = (dynamic)legendValue;
                    var loadSource = new ValuePair(host, wall.GetSection());
                    if (!loadSource.TryGetValue2(OperatorKind.TertiaryProperty, out object loadValue)) { return new PropertyBag[0]; }
                    double load = (dynamic)loadValue;
                    var area = 0d;
                    var total = 0d;
                    if (totals.TryGetValue(legend, out var existing))
                    {
                        area = existing.Item1;
                        total = existing.Item2;
                    }
                    // A wall adds half of span times offset; for example, span 4 and offset 3 give
                    // 6, and with load 10 that adds 60 to the total.
                    var wallArea = wall.GetSpan() * wall.GetOffset() / 2d;
                    area += wallArea;
                    total += load * wallArea;
                    totals[legend] = new ValueTuple<double, double>(area, total);
                }
            }
        }

        var results = new List<PropertyBag>();
        foreach (var pair in totals)
        {
            // Each label becomes one "Concrete in slab" row carrying its accumulated area and
            // total.
            var bag = new PropertyBag("Concrete in slab", pair.Value.Item1, pair.Value.Item2,
                new ValueTuple<string, string>[] { new ValueTuple<string, string>("Sct", "Slab"), new ValueTuple<string, string>("Loc", pair.Key) });
            results.Add(bag);
        }

        // This check runs after the slab rows are built, so a missing placement list drops them as
        // well.
        if (!source.TryGetValue2(PointList, out object placementValue))
        {
            return new PropertyBag[0];
        }

        IEnumerable<BDSRRIS> placements = (dynamic)placementValue;
        if (placements != null)
        {
            foreach (var placement in placements)
            {
                var barSource = new ValuePair(host, placement.GetRebar());
                if (!barSource.TryGetValue2(Rebar.Label2, out object memberValue))
                {
                    return new PropertyBag[0];
                }

                OperatorKind member = (dynamic)memberValue;

                if (!barSource.TryGetValue2(Rebar.Value, out object diameterValue))
                {
                    return new PropertyBag[0];
                }

                double diameter = (dynamic)diameterValue;
                var memberSource = new ValuePair(host, member);

                if (!memberSource.TryGetValue2(OperatorKind.TertiaryProperty, out object unitValue))
                {
                    return new PropertyBag[0];
                }

                double unitWeight = (dynamic)unitValue;

                // A single-kind placement gives one row with quantity 1 and weight π·d²/4 ×
                // unitWeight; for example, d = 0.02 and unitWeight 7850 give about 2.466.
                // Placements of other kinds add no rows.
                var weight = Math.PI * diameter * diameter / 4d * unitWeight;
                if (placement.GetSource().Kind == EntityKind.Single)
                {
                    var bag = new PropertyBag("Beam Rebar", 1d, weight,
                        new ValueTuple<string, string>[]
                        {
                            new ValueTuple<string, string>("Sct", "Beam"),
                            new ValueTuple<string, string>("Beam", placement.GetRebar().GetName()),
                            new ValueTuple<string, string>("Metah", ""),
                        });
                    results.Add(bag);
                }
            }
        }

        return results.ToArray();
    }

    /// <summary>
    /// Each bar is (x, y, area π·d²/4, strength, third value). The strength is fc × the placement's
    /// second value, raised by 1.25 when i is true; for example, 400 gives 39.2266, or 49.03325
    /// with i. The third component is fc × the third value.
    /// </summary>
    internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd CreateRegionInput(double scale, bool e, bool i)
    {
        var bars = new List<ValueTuple<double, double, double, double, double>>();
        var gravity = 980.665;
        var fc = 0.0980665;
        double weight = 0d;
        bool flag = false;
        var regions = new List<Region>();

        // Only sets owned by a CalculatedColumn contribute regions, and the weight comes from the
        // first such owner's CalculatedColumnInfo times fc; with no such set, weight stays 0.
        IEnumerable<BodySet> sets = PrilaFens.WinMain.MBuilding.ApplyConversions(this, RegionList);
        if (sets != null)
        {
            var rebarSets = sets.Where(set => set.GetOwner() is CalculatedColumn);
            regions.AddRange(rebarSets.SelectMany(set => set.GetRegions()));
            var firstSet = rebarSets.FirstOrDefault();
            if (firstSet != null)
            {
                weight = fc * PrilaFens.WinMain.MBuilding.ApplyConversions(firstSet.GetOwner(), CalculatedColumn.CalculatedColumnInfo);
            }
        }

        IEnumerable<BDSRRIS> placements = PrilaFens.WinMain.MBuilding.ApplyConversions(this, PointList);
        if (placements != null)
        {
            foreach (var cp in placements)
            {
                // A single placement adds one bar at its first element, using the rebar's diameter
                // or, when no rebar is set, the section's diameter.
                if (cp != null && cp.GetSource().Kind == EntityKind.Single)
                {
                    var np = (Point2D)cp.Elements[0];
                    if (cp.GetRebar() != null)
                    {
                        var diameter = cp.GetRebar().GetDiameter();
                        bars.Add(new ValueTuple<double, double, double, double, double>(np.X, np.Y, Math.PI * diameter * diameter / 4d, i ? 1.25 * fc * cp.GetSecondValue() : fc * cp.GetSecondValue(), fc * cp.GetThirdValue()));
                    }
                    else
                    {
                        var diameter = cp.GetSection().GetDiameter();
                        bars.Add(new ValueTuple<double, double, double, double, double>(np.X, np.Y, Math.PI * diameter * diameter / 4d, i ? 1.25 * fc * cp.GetSecondValue() : fc * cp.GetSecondValue(), fc * cp.GetThirdValue()));
                    }
                }
                else if (cp != null && cp.GetSource().Kind == EntityKind.Grid)
                {
                    Point2D corner = cp.Elements[0];
                    Point2D endX = cp.Elements[1];
                    Point2D endY = cp.Elements[2];
                    double countX = cp.Elements[3];
                    double countY = cp.Elements[4];
                    Rebar cornerBar = cp.Elements[5];
                    Rebar sideBar = cp.Elements[6];
                    Rebar edgeBar = cp.Elements[7];
                    // The inset is the edge bar's diameter plus half the larger of the side and
                    // corner diameters; for example, 10 + 20/2 = 20 for diameters 10, 16 and 20.
                    var inset = edgeBar.GetDiameter() + Math.Max(sideBar.GetDiameter(), cornerBar.GetDiameter()) / 2d;
                    var lineX = new Segment2D(corner, endX);
                    // PointAt is passed the ratio (length − inset) / length, which shortens each
                    // end towards corner.
                    endX = lineX.PointAt((lineX.Length - inset) / lineX.Length);
                    var lineY = new Segment2D(corner, endY);
                    endY = lineY.PointAt((lineY.Length - inset) / lineY.Length);
                    // Start is corner minus both shortened vectors, and each step is twice a
                    // vector divided by (count − 1). So the grid runs from corner − vX − vY to
                    // corner + vX + vY, with corner at its middle.
                    var start = new Point2D(corner.X - (endX.X - corner.X) - (endY.X - corner.X), corner.Y - (endX.Y - corner.Y) - (endY.Y - corner.Y));
                    var stepXx = 2d * (endX.X - corner.X) / (countX - 1d);
                    var stepXy = 2d * (endX.Y - corner.Y) / (countX - 1d);
                    var stepYx = 2d * (endY.X - corner.X) / (countY - 1d);
                    var stepYy = 2d * (endY.Y - corner.Y) / (countY - 1d);

                    for (var ix = 0; ix < countX; ix++)
                    {
                        for (var iy = 0; iy < countY; iy++)
                        {
                            var point = new Point2D(start.X + ix * stepXx + iy * stepYx,
                                start.Y + ix * stepXy + iy * stepYy);

                            var onEdgeX = ix == 0 || ix == countX - 1d;
                            var onEdgeY = iy == 0 || iy == countY - 1d;
                            // Only perimeter points become bars; the four extreme points use
                            // cornerBar and the rest use sideBar. For example, countX 3 and countY
                            // 4 give 12 points, 2 of them interior, so 10 bars: 4 corner and 6
                            // side.
                            if (!onEdgeX && !onEdgeY) continue;
                            var bar = onEdgeX && onEdgeY ? cornerBar : sideBar;
                            var diameter = bar.GetDiameter();
                            bars.Add(new ValueTuple<double, double, double, double, double>(point.X, point.Y, Math.PI * diameter * diameter / 4d, i ? 1.25 * fc * cp.GetSecondValue() : fc * cp.GetSecondValue(), fc * cp.GetThirdValue()));
                        }
                    }
                }
                else if (cp != null && cp.GetSource().Kind == EntityKind.Circle)
                {
                    Point2D center = cp.Elements[0];
                    Point2D edge = cp.Elements[1];
                    double count = cp.Elements[2];
                    Rebar mainBar = cp.Elements[3];
                    Rebar coverBar = cp.Elements[4];
                    var inset = coverBar.GetDiameter() + mainBar.GetDiameter() / 2d;
                    // Bars sit on a circle shrunk by the cover bar's diameter plus half the main
                    // bar's diameter, spaced at k·2π/count; for example, count 8 gives 45 degrees
                    // apart.
                    var radius = edge.DistanceTo(center) - inset;
                    for (var k = 0; k < count; k++)
                    {
                        var point = new Point2D(center.X + radius * Math.Cos(k * Math.PI * 2d / count),
                            center.Y + radius * Math.Sin(k * Math.PI * 2d / count));
                        var diameter = mainBar.GetDiameter();

                        bars.Add(new ValueTuple<double, double, double, double, double>(point.X, point.Y,
                            Math.PI * diameter * diameter / 4d, i ? 1.25 * fc * cp.GetSecondValue() : fc * cp.GetSecondValue(), fc * cp.GetThirdValue()));
                    }
                }
                else if (cp != null && cp.GetSource().Kind == EntityKind.Line)
                {
                    Point2D lineStart = cp.Elements[0];
                    Point2D lineEnd = cp.Elements[1];
                    double count = cp.Elements[2];
                    bool includeEnds = cp.Elements[3];
                    Rebar lineBar = cp.Elements[4];
                    var stepX = (lineEnd.X - lineStart.X) / (count - 1d);
                    var stepY = (lineEnd.Y - lineStart.Y) / (count - 1d);
                    for (var k = 0; k < count; k++)
                    {
                        // The points include both ends of the line, but the two end points become
                        // bars only when includeEnds is true; for example, count 5 without ends
                        // gives bars at k = 1, 2 and 3.
                        if (k != 0 && k != count - 1d || includeEnds)
                        {
                            var point = new Point2D(lineStart.X + k * stepX,
                                lineStart.Y + k * stepY);
                            var diameter = lineBar.GetDiameter();

                            bars.Add(new ValueTuple<double, double, double, double, double>(point.X, point.Y,
                                Math.PI * diameter * diameter / 4d, i ? 1.25 * fc * cp.GetSecondValue() : fc * cp.GetSecondValue(), fc * cp.GetThirdValue()));
                        }
                    }
                }
            }
        }
        // flag is always false at this point, and gravity is passed in the s position.
        return CreateStressInput(false, false, bars, regions, weight, flag, gravity, e, i, 0d, 0d);
    }

    /// <summary>
    /// Builds the input from CreateRegionInput when b is null. Returns (1, 1, 1, empty) when either
    /// of b's two checked collections is empty. Otherwise it profiles 72 angles from 0 to 355 in
    /// steps of 5, using 34 divisions.
    /// </summary>
    internal ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>> ComputeScaledGrid(dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd b, double e, bool i, bool m, bool p, bool r)
    {
        var scaled = new Dictionary<double, List<ValueTuple<double, double, double>>>();
        var strengthRatio = 1d;
        var ratiox = 1d;
        var ratioy = 1d;
        var divisions = 34d;
        double angleStep = 5;
        var angles = new List<double>();
        var angle = 0d;
        while (angle < 360d) { angles.Add(angle); angle += angleStep; }
        if (b == null) { b = CreateRegionInput(e, p, r); }

        if (b.dje_z3UKXNDZZJLNNZJ2_ejd.Count() == 0) { return new ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>>(strengthRatio, ratiox, ratioy, scaled); }
        if (b.dje_z3XZYNFK8NL5DX8Z_ejd.Count() == 0) return new ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>>(strengthRatio, ratiox, ratioy, scaled);
        var basicall = FrameSectionData.BuildProfile(b, b.dje_zR39B2NX62VRBVW2_ejd, angles, b.dje_z3XZYNFK8NL5DX8Z_ejd, b.dje_z3UKXNDZZJLNNZJ2_ejd, b.dje_zD5NNWJ6A_ejd, b.dje_zGQS9X79QTMFMEENSSR274_ejd, divisions, b.dje_zDHPNVHXE_ejd, p, b.dje_zCTP8GS8FFVURJQQ_ejd, 0d, 0d);
        // Takes the largest absolute value of each tuple component across all lists in the
        // profile.
        var maxv = basicall.SelectMany(pair => pair.Value.Select(v => Math.Abs(v.Item1))).Max();
        var maxvv = basicall.SelectMany(pair => pair.Value.Select(v => Math.Abs(v.Item2))).Max();
        var maxvvv = basicall.SelectMany(pair => pair.Value.Select(v => Math.Abs(v.Item3))).Max();
        // With i set, Item1 is scaled so its peak matches the larger peak of the other two
        // components; for example, peaks of 10 and 200 give 20.
        strengthRatio = i ? (Math.Max(maxvv, maxvvv)) / maxv : 1;

        var stren = strengthRatio;
        // With m set, the component with the smaller peak is scaled up to match the other. For
        // example, peaks of 200 and 50 give ratioy 4; equal peaks leave both ratios at 1.
        if (m)
        {
            if (maxvv > maxvvv)
                ratioy = maxvv / maxvvv;
            else
                ratiox = maxvvv / maxvv;
        }

        foreach (var pair in basicall)
        {
            scaled[pair.Key] = new List<ValueTuple<double, double, double>>(pair.Value.Select(v => new ValueTuple<double, double, double>(v.Item1 * stren, v.Item2 * ratiox, v.Item3 * ratioy)));
        }

        return new ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>>(strengthRatio, ratiox, ratioy, scaled);
    }
}
