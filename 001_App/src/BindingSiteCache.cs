/*
 * Models a T-shaped section whose dimensions are stored as calcer literals under the static keys
 * declared below, with the flange thickness tied to a depth-indexed value from StepTables. The
 * constructor seeds the literals, records the combined thickness in stressLimit, creates rebar
 * groups and attaches site builders. Validate keeps flange thickness, stem thickness and the table
 * value consistent, using stressLimit to tell which of the two thicknesses was edited.
 * ResolveZoneFactors derives flange and web slenderness ratios to pick a zone, and
 * CollectDependencies registers the property calcers plus a data source for each existing rebar
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed partial class BindingSiteCache : EvaluatorBase
{
    private CalcerList<Dialogs.ICalcerHost> calcerList;
    /// <summary>
    /// Holds the last accepted flange thickness; Validate compares the current flange literal
    /// against it to decide whether the flange or the stem value was changed.
    /// </summary>
    private readonly CalcerHolder<double> stressLimit;
    /// <summary>
    /// When restoring, a group stays null unless its bar area and spacing were both positive, and
    /// haunchBars is only created on a fresh build, so readers must allow for nulls.
    /// </summary>
    internal RebarGroup topBars;
    internal RebarGroup bottomBars;
    internal RebarGroup haunchBars;
    internal RebarGroup compressionBars;
    internal (double, double)[] elasticCurve;
    internal (double, double)[] tensionCurve;
    internal (double, double)[] compressionCurve;
    internal (double, double)[] crackCurve;
    internal BindingSiteCache(CalcerNode owner, AnnotationToolCommand command, string name, double depth, Dimension dimension, SectionKind kind, bool isRestoring, bool buildCalcers, double topWidth, double stemThickness, double flangeBarArea, double flangeBarSpacing, double stemBarArea, double stemBarSpacing, bool modifyTensionInertia, bool skipLeftFlange) : base(owner, command, name, dimension, isRestoring)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, "T Rectangular");
        SetCalcerLiteral(depthKey, false, (object)depth);
        // Flange thickness is stored as this table value plus the stem thickness; for example a
        // table value of 4 and a stem of 2 give 6.
        double tableValue = StepTables.LookupValue(kind, ComponentIndex.FlangeWidth, depth);
        SetCalcerLiteral(flangeThicknessKey, false, (object)(tableValue + stemThickness));
        SetCalcerLiteral(stemThicknessKey, false, (object)stemThickness);
        SetCalcerLiteral(topWidthKey, false, (object)topWidth);
        SetCalcerLiteral(tensionModifierKey, false, (object)modifyTensionInertia);
        SetCalcerLiteral(baseCalcerKey, false, new SectionState(kind));
        // stressLimit starts equal to the flange literal, so the first Validate sees no flange
        // edit and goes down the stem branch.
        stressLimit = new CalcerHolder<double>(this, GetContext(), true, false);
        stressLimit.SetStored(tableValue + stemThickness);
        // Both area and spacing must be positive to seed flange bars; otherwise the groups are
        // left for the block below.
        if (flangeBarArea > 0d && flangeBarSpacing > 0d)
        {
            topBars = new RebarGroup(this, command, "Flange Left", "Flange Left", 0, isRestoring);
            // With skipLeftFlange the left group still exists but has no entry.
            if (!skipLeftFlange)
                topBars.InsertEntryAfter(null, flangeBarArea, flangeBarSpacing);
            bottomBars = new RebarGroup(this, command, "Flange Right", "Flange Right", 0, isRestoring);
            bottomBars.InsertEntryAfter(null, flangeBarArea, flangeBarSpacing);
        }
        if (stemBarArea > 0d && stemBarSpacing > 0d)
        {
            compressionBars = new RebarGroup(this, command, "Stem", "Stem", 0, isRestoring);
            compressionBars.InsertEntryAfter(null, stemBarArea, stemBarSpacing);
        }
        // On a fresh build every group still missing gets an empty group; a restore leaves them as
        // they are.
        if (!isRestoring)
        {
            if (topBars == null)
                topBars = new RebarGroup(this, command, "Flange Left", "Flange Left", 0, isRestoring);
            if (bottomBars == null)
                bottomBars = new RebarGroup(this, command, "Flange Right", "Flange Right", 0, isRestoring);
            if (haunchBars == null)
                haunchBars = new RebarGroup(this, command, "Haunch Left", "Haunch Left", 0, isRestoring);
            if (compressionBars == null)
                compressionBars = new RebarGroup(this, command, "Stem", "Stem", 0, isRestoring);
            // The arithmetic site group and the value refresh run only on a fresh build that asks
            // for calcers.
            if (buildCalcers)
            {
                new BindingSiteCache.ArithmeticSiteGroup(GetSiteHost(NamedItem3.ArithmeticKey, true), NamedItem3.ArithmeticKey);
                RefreshValues();
            }
        }
        // These four builders are attached on every construction, restoring or not.
        new DynamicGeometryOperations(GetSiteHost(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
        new SegmentLayoutBuilder(GetSiteHost(NamedItem3.SegmentKey, false), NamedItem3.SegmentKey, this);
        new SectionShapeBuilder(GetSiteHost(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
        new RuleEvaluator(GetSiteHost(NamedItem3.IsEnabled, false), NamedItem3.IsEnabled, this);
    }
    /// <summary>
    /// Static keys identify each stored value; the constructor and Validate read and write the
    /// literals through them.
    /// </summary>
    internal static readonly CalcerKey baseCalcerKey = new CalcerKey(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)11, "Material"), "Design Type", "Design Type", "T Rectangular", default((bool, byte, byte, byte, byte)?)), typeof(SectionState), null, false, false);
    internal static readonly TypedValueNode depthKey = new TypedValueNode(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)12, "Dimensions"), "t3", "t3", "T Rectangular", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode flangeThicknessKey = new TypedValueNode(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)12, "Dimensions"), "t3f", "t3f", "T Rectangular", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode stemThicknessKey = new TypedValueNode(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)12, "Dimensions"), "t3s", "t3s", "T Rectangular", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode topWidthKey = new TypedValueNode(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)12, "Dimensions"), "tw", "tw", "T Rectangular", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);
    internal static readonly CalcerKey tensionModifierKey = new CalcerKey(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)11, "Modifiers"), "Modifire inertia for tension", "Mod inertia for tension", "T Rectangular", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey colorKey = new CalcerKey(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)11, "General"), "Color", string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(int), null, false, false);
    internal static readonly CalcerKey lowLiteral = new CalcerKey(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)11, "General"), "Notes", string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(double), null, false, false);
    internal static readonly CalcerKey unitWeightKey = new CalcerKey(typeof(BindingSiteCache), new CalcerDescriptor(new ResourceKey((byte)11, "General"), "TotalWeightPerUnitVolume", string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(double), null, false, false);
    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double factor)
    {
        // Values are read through builder.ApplyConversions here, not through GetValue as in
        // Validate.
        SectionState state = (SectionState)builder.ApplyConversions(this, baseCalcerKey);
        double depth = (double)builder.ApplyConversions(this, depthKey), topWidth = (double)builder.ApplyConversions(this, topWidthKey), flangeWidth = 0d, webThickness = 0d, flangeThickness = 0d;
        // For a kind other than TypeA, TypeB or TypeC all three dimensions stay 0, so both ratios
        // below divide by zero and come out non-finite under double arithmetic.
        if (state.Kind == SectionKind.TypeA)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.TypeA, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.TypeA, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.TypeA, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.TypeA, ComponentIndex.Weight, depth);
        }
        else if (state.Kind == SectionKind.TypeB)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.TypeB, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.TypeB, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.TypeB, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.TypeB, ComponentIndex.Weight, depth);
        }
        else if (state.Kind == SectionKind.TypeC)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.TypeC, ComponentIndex.FlangeWidth, depth);
            webThickness = StepTables.LookupValue(SectionKind.TypeC, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.TypeC, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.TypeC, ComponentIndex.Weight, depth);
        }
        // Half the flange width over flange thickness; a width of 8 and a thickness of 0.5 give 8.
        double flangeRatio = flangeWidth * 0.5 / flangeThickness;
        // Clear web height between the two flanges over web thickness; depth 10, flange 0.5 and
        // web 0.3 give 9 / 0.3 = 30.
        double webRatio = (depth - 2d * flangeThickness) / webThickness;
        // Square root of a fixed constant, passed unchanged to SelectZone.
        double reduction = System.Math.Sqrt(0.8695652173913044);
        // All four rebar groups, including any null ones, go to ComputeMaxRatio; the caller gets
        // the zone together with both ratios.
        return new System.ValueTuple<ItemKind2, double, double>(NamedItem3.SelectZone(SectionShape.Tee, option, flangeRatio, webRatio, reduction, factor, ComputeMaxRatio(builder, new RebarGroup[]{topBars, bottomBars, compressionBars, haunchBars})), flangeRatio, webRatio);
    }
    internal override void Validate(BuildOptions options)
    {
        // Checks and corrects the literals in place, adding messages to options rather than
        // throwing.
        double depth = (double)GetValue(depthKey);
        SectionState state = (SectionState)GetValue(baseCalcerKey);
        // A depth missing from the first column of the table for this kind is replaced by 10, and
        // the rest of the method uses 10.
        if (!StepTables.SelectFirstColumn(state.Kind).Contains(depth))
        {
            SetCalcerLiteral(depthKey, false, (object)10d);
            depth = 10d;
        }
        double tableValue = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeWidth, depth);
        double stemThickness = (double)GetValue(stemThicknessKey);
        double flangeThickness = (double)GetValue(flangeThicknessKey);
        // A flange literal that differs from stressLimit means the flange was edited, so the stem
        // is derived from it: table 4 and a new flange of 7 give a stem of 3.
        if (flangeThickness != stressLimit.GetStored())
        {
            // A flange below the table value would give a negative stem, so the error is reported,
            // the previous flange restored, base validation run, and the stem check below is
            // skipped.
            if (flangeThickness - tableValue < 0d)
            {
                options.SetHasErrors(true);
                options.GetErrors().Add("T3F + T3 > Shape Depth");
                SetCalcerLiteral(flangeThicknessKey, false, (object)stressLimit.GetStored());
                base.Validate(options);
                return;
            }
            stressLimit.SetStored(flangeThickness);
            // The local stemThickness keeps the value read earlier, so the check below does not
            // see this update.
            SetCalcerLiteral(stemThicknessKey, false, (object)(flangeThickness - tableValue));
        }
        else
        {
            // The flange was not edited, so a stem that no longer matches drives the flange: stem
            // 2.5 and table 4 give flange 6.5, stored in both the literal and stressLimit.
            if (stemThickness != flangeThickness - tableValue)
            {
                stressLimit.SetStored(stemThickness + tableValue);
                SetCalcerLiteral(flangeThicknessKey, false, (object)(stemThickness + tableValue));
            }
        }
        // Tests the stem as read before the branches above; a negative value is reported and reset
        // to 0, but validation still continues into the base class.
        if (stemThickness < 0d)
        {
            options.SetHasErrors(true);
            options.GetErrors().Add("T3F + T3 > Shape Depth");
            SetCalcerLiteral(stemThicknessKey, false, (object)0d);
        }
        base.Validate(options);
    }
    /// <summary>
    /// Base entries come first, then seven property calcers in a fixed order, then one data source
    /// for each rebar group that is not null.
    /// </summary>
    protected override void CollectDependencies(Dictionary<object, Dialogs.IPropertyItem> entries)
    {
        base.CollectDependencies(entries);
        AddCalcer(BuildValueCell());
        AddCalcer(CreateThirdCalcer());
        AddCalcer(EvaluateTuple());
        AddCalcer(EvaluateDouble());
        AddCalcer(CreateFirstCalcer());
        AddCalcer(CreateSecondCalcer());
        AddCalcer(CreateAxisCalcer());
        if (topBars != null)
            AddCalcer(topBars.CreateDataSource());
        if (bottomBars != null)
            AddCalcer(bottomBars.CreateDataSource());
        if (haunchBars != null)
            AddCalcer(haunchBars.CreateDataSource());
        if (compressionBars != null)
            AddCalcer(compressionBars.CreateDataSource());
    }
    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        // Offers the command's calc list filtered to Dimension items whose primary item is not
        // Hidden, shown grouped and using this instance's context and case texts.
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, GetCommand().BuildCalcList().Where((ConvertedValue b) =>
            b is Dimension && !(b.GetPrimaryItem() == CalcerTypeCodeValue.Hidden)), ColumnMode.Grouped, false, true, false, false, true, GetContext(), CaseTexts, false, "T", ButtonStyle.Flat, null, false, null);
    }
}
