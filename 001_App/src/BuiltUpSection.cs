/*
 * Models a section built from a table-sized profile plus up to two optional plate groups, keeping
 * its size, total level, base level and enabled flag as calcer literals. The constructor seeds
 * those literals from the profile width, creates the plate groups and attaches builders. When
 * children are requested, it also attaches SectionEvaluator and builds the corner points through
 * RefreshValues. Validate keeps total and base consistent, using totalHolder to tell which of the
 * two was edited. RegisterOutputs exposes the editable cells, ComputeElements produces report
 * rows, and SectionEvaluator turns each corner's kind and fractions into a 2D point from table
 * dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Evaluator node whose state lives in calcer literals; the static keys below are shared by the
/// node, its corner children and SectionEvaluator.
/// </summary>
[Serializable]
internal sealed class BuiltUpSection : EvaluatorBase
{
    /// <summary>
    /// Corner children, null until RefreshValues builds them; EnumerateChildren returns an empty
    /// array while it is null.
    /// </summary>
    private CalcerList<ICalcerHost> corners;
    /// <summary>
    /// Last accepted total level; Validate compares the current total against it to tell a total
    /// edit from a base edit, and restores it when a total is rejected.
    /// </summary>
    private readonly CalcerHolder<double> totalHolder;
    /// <summary>
    /// Plate group, created with one entry when both its width and thickness are positive and
    /// created empty when not restoring, so it can stay null only when restoring; passed to
    /// ComputeMaxRatio and reported by ComputeElements.
    /// </summary>
    internal ElementCollection PrimaryChild;
    internal ElementCollection SecondaryChild;
    internal (double, double)[] PrimaryRange;
    internal (double, double)[] SecondaryRange;

    internal BuiltUpSection(CalcerNode parent, AnnotationToolCommand command, string name, double size, Dimension dimension, bool isRestoring, bool createChildren, SectionKind kind, double baseLevel, double primaryWidth, double primaryThickness, double secondaryWidth, double secondaryThickness)
        : base(parent, command, name, dimension, isRestoring)
    {
        // The kind is stored under the point descriptor as a SectionState, which is how
        // BuildKindOptions and ComputeElements read it back.
        SetCalcerLiteral(LineLoadCommand.pointDescriptor, false, new SectionState(kind));
        double width = SteelSectionTables.GetValue(kind, Axis.Width, size);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994749264));
        SetCalcerLiteral(InputLiteral, false, size);
        // Total starts as base plus the table width for this kind and size, e.g. base 5 and width
        // 10 give total 15.
        SetCalcerLiteral(TotalLiteral, false, baseLevel + width);
        SetCalcerLiteral(BaseLiteral, false, baseLevel);
        SetCalcerLiteral(EnabledLiteral, false, true);
        totalHolder = new CalcerHolder<double>(this, GetContext(), true, false);
        // Seeding the holder with the same total means the first Validate sees no total edit.
        totalHolder.StoreValue(baseLevel + width);
        // A group with zero or negative width or thickness is skipped here, so no zero-sized plate
        // entry is inserted.
        if (primaryWidth > 0d && primaryThickness > 0d)
        {
            PrimaryChild = CreatePlateGroup(command, StringDecoder.GetString(995055583), isRestoring);
            PrimaryChild.InsertEntryAfter(null, primaryWidth, primaryThickness);
        }
        if (secondaryWidth > 0d && secondaryThickness > 0d)
        {
            SecondaryChild = CreatePlateGroup(command, StringDecoder.GetString(995055570), isRestoring);
            SecondaryChild.InsertEntryAfter(null, secondaryWidth, secondaryThickness);
        }
        // A fresh section always ends up with both groups, empty where no plate was given; when
        // restoring, groups are left as built above.
        if (!isRestoring)
        {
            if (PrimaryChild == null)
            {
                PrimaryChild = CreatePlateGroup(command, StringDecoder.GetString(995055583), isRestoring);
            }
            if (SecondaryChild == null)
            {
                SecondaryChild = CreatePlateGroup(command, StringDecoder.GetString(995055570), isRestoring);
            }
            if (createChildren)
            {
                // The evaluator attaches to the profile point calcer, then RefreshValues creates
                // the corners it evaluates; without createChildren no corners exist until
                // RefreshValues runs.
                new SectionEvaluator(EnsureCalcer(NamedItem3.ProfilePointKey, true), NamedItem3.ProfilePointKey);
                RefreshValues();
            }
        }
        // These four builders are attached in every case, including when restoring.
        new ProfileBuilder(EnsureCalcer(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
        new OutlineBuilder(EnsureCalcer(NamedItem3.OutlineKey, false), NamedItem3.OutlineKey, this);
        new ProfileFeature(EnsureCalcer(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
        new ValidationBinding(EnsureCalcer(NamedItem3.IsEnabled, false), NamedItem3.IsEnabled, this);
    }

    /// <summary>
    /// Section size; valid values are the scaled first column of the IBeam table, which Validate
    /// enforces and BuildInputSeries offers.
    /// </summary>
    internal static readonly TypedValueNode InputLiteral = new TypedValueNode(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045356)), StringDecoder.GetString(994831115), StringDecoder.GetString(995041461), StringDecoder.GetString(994749264), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Total level, kept equal to base plus table width by Validate.
    /// </summary>
    internal static readonly TypedValueNode TotalLiteral = new TypedValueNode(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045249)), StringDecoder.GetString(995043294), StringDecoder.GetString(995043307), StringDecoder.GetString(994749264), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Base level; Validate rejects negative values.
    /// </summary>
    internal static readonly TypedValueNode BaseLiteral = new TypedValueNode(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995045306)), StringDecoder.GetString(994765081), StringDecoder.GetString(995043249), StringDecoder.GetString(994749264), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly LiteralKey EnabledLiteral = new LiteralKey(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044975)), StringDecoder.GetString(994775590), StringDecoder.GetString(995053015), StringDecoder.GetString(994749264), null), typeof(bool), null, false, false);
    /// <summary>
    /// Per-corner keys set by CreateCorner and read by SectionEvaluator: kind selects the formula
    /// (0 origin, 1 inner, 2 outer), while offset and scale are the fractions applied to the
    /// horizontal and vertical extents.
    /// </summary>
    internal static readonly LiteralKey KindLiteral = new LiteralKey(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044864)), StringDecoder.GetString(995042094), string.Empty, string.Empty, null), typeof(int), null, false, false);
    internal static readonly LiteralKey OffsetLiteral = new LiteralKey(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044917)), StringDecoder.GetString(994611067), string.Empty, string.Empty, null), typeof(double), null, false, false);
    internal static readonly LiteralKey ScaleLiteral = new LiteralKey(typeof(BuiltUpSection), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995045102)), StringDecoder.GetString(994610978), string.Empty, string.Empty, null), typeof(double), null, false, false);

    private ElementCollection CreatePlateGroup(AnnotationToolCommand command, string groupName, bool isRestoring)
    {
        // Each group starts with no items; entries are added through InsertEntryAfter.
        return new ElementCollection(this, command, groupName, groupName, 0, isRestoring, Array.Empty<ICalcerHost>());
    }

    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 region, DesignOption option, double factor)
    {
        // Size passes through the region's conversions, then the IBeam table supplies width, web
        // thickness and flange thickness.
        double size = region.ApplyConversions(this, new LiteralKey[] { InputLiteral });
        double width = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.Width, size);
        double webThickness = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.WebThickness, size);
        double flangeThickness = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.FlangeThickness, size);
        // Example: size 20, width 10, flange 1 and web 0.5 give flangeRatio 10 and webRatio (20 -
        // 2) / 0.5 = 36, so size acts as the overall depth from which both flanges are removed.
        double flangeRatio = width / flangeThickness;
        double webRatio = (size - 2d * flangeThickness) / webThickness;
        // Square root of 5/6, about 0.913, passed as a fixed value.
        double shearFactor = Math.Sqrt(0.8333333333333334);
        // The zone choice also takes the largest ratio ComputeMaxRatio finds over both plate
        // groups; the two ratios are returned with it.
        ItemKind2 zone = NamedItem3.SelectZone(SectionShape.IBeam, option, flangeRatio, webRatio, shearFactor, factor, ComputeMaxRatio(region, new ElementCollection[] { PrimaryChild, SecondaryChild }));
        return (zone, flangeRatio, webRatio);
    }

    internal override void Validate(BuildOptions options)
    {
        double size = GetCalcerValue(InputLiteral);
        // A size not found in the table column is replaced by 10, and validation continues with
        // that value.
        if (!SteelSectionTables.GetScaledFirstColumn(SectionKind.IBeam).Contains(size))
        {
            SetCalcerLiteral(InputLiteral, false, 10d);
            size = 10d;
        }
        double width = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.Width, size);
        double baseLevel = GetCalcerValue(BaseLiteral);
        double total = GetCalcerValue(TotalLiteral);
        // A total differing from the stored one means the total was edited, so base follows as
        // total minus width. With width 10 and stored total 15, total 20 is accepted and base
        // becomes 10. Total 8 would give a negative base, so an error is logged, total goes back
        // to 15 and validation ends after the base class runs.
        if (total != totalHolder.GetStoredValue())
        {
            if (total - width < 0d)
            {
                options.SetHasErrors(true);
                options.GetErrors().Add(StringDecoder.GetString(995042979));
                SetCalcerLiteral(TotalLiteral, false, totalHolder.GetStoredValue());
                base.Validate(options);
                return;
            }
            totalHolder.StoreValue(total);
            SetCalcerLiteral(BaseLiteral, false, total - width);
        }
        else if (baseLevel != total - width)
        {
            // Total is unchanged but base no longer matches, so the base was edited and total
            // follows: base 7 with width 10 gives total 17.
            totalHolder.StoreValue(baseLevel + width);
            SetCalcerLiteral(TotalLiteral, false, baseLevel + width);
        }
        // Checks the base as read at the start, before any change above; a negative value is
        // logged as an error and replaced by 0.
        if (baseLevel < 0d)
        {
            options.SetHasErrors(true);
            options.GetErrors().Add(StringDecoder.GetString(995042979));
            SetCalcerLiteral(BaseLiteral, false, 0d);
        }
        base.Validate(options);
    }

    protected override void RegisterOutputs(Dictionary<object, IOutputItem> outputs)
    {
        // Base outputs go first; plate group sources are added only for groups that exist.
        base.RegisterOutputs(outputs);
        AddOutput(BuildValueCell());
        AddOutput(BuildEnabledFlag());
        AddOutput(BuildKindOptions());
        AddOutput(BuildInputSeries());
        AddOutput(BuildTotalScalar());
        AddOutput(BuildBaseScalar());
        if (PrimaryChild != null)
        {
            AddOutput(PrimaryChild.CreateDataSource());
        }
        if (SecondaryChild != null)
        {
            AddOutput(SecondaryChild.CreateDataSource());
        }
    }

    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        // Candidates are the command's Dimension items, excluding those whose primary item is
        // Derived.
        IEnumerable<ConvertedValue> dimensions = GetCommand().BuildCalcList()
            .Where(item => item is Dimension && item.GetPrimaryItem() != CalcerTypeCodeValue.Derived);
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, dimensions, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<SectionState> BuildKindOptions()
    {
        // Keyed by the pair (2, point descriptor) while bound to the point descriptor literal;
        // choices come from SectionState.GetOptions.
        return CalcItem<SectionState>.GetOrCreate(false, new ValueTuple<int, LiteralKey>(2, LineLoadCommand.pointDescriptor), LineLoadCommand.pointDescriptor, this, DefaultFlag, true, SectionState.GetOptions(), ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<double> BuildInputSeries()
    {
        // Offers the same column Validate checks, so any size picked here passes that check.
        return CalcItem<double>.GetOrCreate(false, InputLiteral, InputLiteral, this, DefaultFlag, true, SteelSectionTables.GetScaledFirstColumn(SectionKind.IBeam), ColumnMode.Fill, false, false, false, false, false, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildTotalScalar()
    {
        return DoublePropertyItem.GetOrCreate(TotalLiteral, TotalLiteral, this, DefaultFlag, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildBaseScalar()
    {
        return DoublePropertyItem.GetOrCreate(BaseLiteral, BaseLiteral, this, DefaultFlag, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal AlignmentProperty BuildEnabledFlag()
    {
        // Edits the enabled literal, which SectionEvaluator uses to pick the sign of the inner
        // corner shift.
        return AlignmentProperty.GetOrCreate(EnabledLiteral, EnabledLiteral, this, DefaultFlag, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        if (corners == null)
        {
            return new ICalcerHost[0];
        }
        return corners;
    }

    internal override void RefreshValues()
    {
        // Runs once; later calls keep the existing corners.
        if (corners != null)
        {
            return;
        }
        // Kind 0 is the single centre point; kind 1 makes six inner points and kind 2 eight outer
        // points, each with horizontal and vertical fractions of -0.5, 0 or 0.5 passed as offset
        // and scale.
        CalcerKeys2 center = CreateCorner(StringDecoder.GetString(994800054), 0, 0d, 0d);
        CalcerKeys2 innerTopLeft = CreateCorner(StringDecoder.GetString(995041876), 1, -0.5, 0.5);
        CalcerKeys2 innerTopRight = CreateCorner(StringDecoder.GetString(995041902), 1, 0.5, 0.5);
        CalcerKeys2 innerMiddleLeft = CreateCorner(StringDecoder.GetString(995041888), 1, -0.5, 0d);
        CalcerKeys2 innerMiddleRight = CreateCorner(StringDecoder.GetString(995041914), 1, 0.5, 0d);
        CalcerKeys2 innerBottomLeft = CreateCorner(StringDecoder.GetString(995041804), 1, -0.5, -0.5);
        CalcerKeys2 innerBottomRight = CreateCorner(StringDecoder.GetString(995041798), 1, 0.5, -0.5);
        CalcerKeys2 outerTopLeft = CreateCorner(StringDecoder.GetString(995041816), 2, -0.5, 0.5);
        CalcerKeys2 outerTopCenter = CreateCorner(StringDecoder.GetString(995041810), 2, 0d, 0.5);
        CalcerKeys2 outerTopRight = CreateCorner(StringDecoder.GetString(995041828), 2, 0.5, 0.5);
        CalcerKeys2 outerMiddleLeft = CreateCorner(StringDecoder.GetString(995041854), 2, -0.5, 0d);
        CalcerKeys2 outerMiddleRight = CreateCorner(StringDecoder.GetString(995041840), 2, 0.5, 0d);
        CalcerKeys2 outerBottomLeft = CreateCorner(StringDecoder.GetString(995041994), 2, -0.5, -0.5);
        CalcerKeys2 outerBottomCenter = CreateCorner(StringDecoder.GetString(995042012), 2, 0d, -0.5);
        CalcerKeys2 outerBottomRight = CreateCorner(StringDecoder.GetString(995042006), 2, 0.5, -0.5);
        // Fifteen entries whose order differs from creation order: inner and outer corners run
        // clockwise from top-left, followed by their remaining centre and middle points.
        corners = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[]
        {
            center, innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft, innerMiddleLeft, innerMiddleRight,
            outerTopLeft, outerTopRight, outerBottomRight, outerBottomLeft, outerTopCenter, outerBottomCenter, outerMiddleLeft, outerMiddleRight
        });
    }

    private CalcerKeys2 CreateCorner(string label, int kind, double offset, double scale)
    {
        // Label, kind and both fractions are stored on the new corner for later evaluation.
        CalcerKeys2 corner = new CalcerKeys2(this, GetContext());
        corner.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, label);
        corner.SetCalcerLiteral(KindLiteral, true, kind);
        corner.SetCalcerLiteral(OffsetLiteral, true, offset);
        corner.SetCalcerLiteral(ScaleLiteral, true, scale);
        return corner;
    }

    internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost host)
    {
        ValuePair reader = new ValuePair(host, this);
        // Rows start with the base class output; if size or state cannot be read, only those rows
        // are returned.
        List<PropertyBag> rows = new List<PropertyBag>(base.ComputeElements(host));
        dynamic sizeValue;
        if (!reader.TryRead(InputLiteral, out sizeValue))
        {
            return rows;
        }
        double size = sizeValue;
        dynamic stateValue;
        if (!reader.TryRead(LineLoadCommand.pointDescriptor, out stateValue))
        {
            return rows;
        }
        SectionState state = stateValue;
        string prefix = string.Empty;
        // Only IBeam and Channel get a prefix; any other kind leaves it empty.
        switch (state.Kind)
        {
            case SectionKind.IBeam:
                prefix = StringDecoder.GetString(994760628);
                break;
            case SectionKind.Channel:
                prefix = StringDecoder.GetString(995044995);
                break;
        }
        // Size is multiplied by 10 for the text, e.g. size 2.5 is reported as 25.
        rows.Add(CreateReportRow(prefix + (size * 10d).ToString()));
        AddPlateRows(rows, host, PrimaryChild);
        AddPlateRows(rows, host, SecondaryChild);
        return rows;
    }

    private static void AddPlateRows(List<PropertyBag> rows, ICalcerHost host, ElementCollection plates)
    {
        if (plates == null)
        {
            return;
        }
        // One row per plate, with width and thickness each scaled by 10; width 1.5 and thickness
        // 0.5 report 15 and 5 between the fixed text pieces.
        foreach (ElementDescriptor plate in plates.items)
        {
            ValuePair plateReader = new ValuePair(host, plate);
            dynamic widthValue;
            // Width is read from the depth key and thickness from the end value key.
            plateReader.TryRead(ElementDescriptor.DepthKey, out widthValue);
            double width = widthValue;
            dynamic thicknessValue;
            plateReader.TryRead(ElementDescriptor.EndValue, out thicknessValue);
            double thickness = thicknessValue;
            rows.Add(CreateReportRow(StringDecoder.GetString(995056078) + (width * 10d).ToString() + StringDecoder.GetString(994823860) + (thickness * 10d).ToString()));
        }
    }

    private static PropertyBag CreateReportRow(string value)
    {
        // Every row shares the same title and weight 2, with a fixed first pair and the given text
        // as the second pair's value.
        return new PropertyBag(StringDecoder.GetString(995059556), 2d, new ValueTuple<string, string>[]
        {
            (StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
            (StringDecoder.GetString(994796021), value)
        });
    }

    /// <summary>
    /// Point evaluator for corners: reads the corner's kind and fractions plus the section's size,
    /// total, enabled and base values, and places the point using IBeam table dimensions.
    /// </summary>
    [Serializable]
    internal sealed class SectionEvaluator : PointEvaluator
    {
        internal SectionEvaluator(CalcerNode owner, LiteralKey key)
            : base(owner, key, false, StringDecoder.GetString(994725065))
        {
        }

        internal override bool TryEvaluate(ICalcerHost host, out object point)
        {
            // Each missing value clears found, but evaluation continues and found is what every
            // path returns.
            bool found = true;
            dynamic kind;
            if (!host.TryGetValue2(KindLiteral, out kind))
            {
                found = false;
            }
            dynamic offset;
            if (!host.TryGetValue2(OffsetLiteral, out offset))
            {
                found = false;
            }
            dynamic scale;
            if (!host.TryGetValue2(ScaleLiteral, out scale))
            {
                found = false;
            }
            dynamic sizeValue;
            if (!host.TryGetValue2(InputLiteral, out sizeValue))
            {
                found = false;
            }
            double size = sizeValue;
            dynamic totalValue;
            if (!host.TryGetValue2(TotalLiteral, out totalValue))
            {
                found = false;
            }
            double total = totalValue;
            dynamic baseValue;
            if (!host.TryGetValue2(BaseLiteral, out baseValue))
            {
                found = false;
            }
            double baseLevel = baseValue;
            dynamic enabledValue;
            if (!host.TryGetValue2(EnabledLiteral, out enabledValue))
            {
                found = false;
            }
            bool enabled = enabledValue;
            // Kind 0, or any kind other than 1 and 2, leaves the point at the origin.
            point = new Point2D(0d, 0d);
            double factor = 2d;
            if (kind == 0)
            {
                point = new Point2D(0d, 0d);
            }
            if (kind == 1)
            {
                double webThickness = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.WebThickness, size);
                double width = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.Width, size);
                double clearDepth = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.ClearDepth, size);
                dynamic shift;
                // The inner horizontal extent is width plus total minus twice the web thickness
                // when enabled, and total minus width plus twice the web thickness when not.
                // Example: width 10, total 15 and web 0.5 give 24 when enabled, so offset 0.5
                // yields x 12; clear depth 18 with scale 0.5 yields y 9.
                if (!enabled)
                {
                    shift = -width + totalValue + 2d * webThickness;
                }
                else
                {
                    shift = width + totalValue - 2d * webThickness;
                }
                double along = shift;
                double across = clearDepth;
                point = new Point2D(along * offset, across * scale);
                return found;
            }
            if (kind == 2)
            {
                // With factor 2 the outer width is the table width plus total; width 10, total 15,
                // size 20, offset -0.5 and scale 0.5 give the point (-12.5, 10).
                double outerWidth = SteelSectionTables.GetValue(SectionKind.IBeam, Axis.Width, size) + (factor - 1d) * total;
                double height = size;
                point = new Point2D(outerWidth * offset, height * scale);
                return found;
            }
            return found;
        }
    }
}
