/*
 * Holds one shape's numeric settings, offers them for editing as property rows, and turns them
 * into zone factors and a 2D point. The constructor first stores default literals, then attaches
 * four calculators to slots on this node. ResolveZoneFactors reads span, clearance and load
 * through the region builder and derives a ratio from them. Validate resets negative side
 * clearances to zero before the base check runs. The nested PointCalculator reads the same keys
 * from whatever host evaluates it, plus three keys this node neither defaults nor shows, and picks
 * a point formula from the integer mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Dialogs;

/// <summary>
/// Evaluator node whose settings are the static keys below; the property rows and the nested
/// calculator all address values through those same keys.
/// </summary>
[Serializable]
internal sealed class ShapeParameters : EvaluatorBase
{
    internal ShapeParameters(CalcerNode owner, AnnotationToolCommand command, string name, Dimension dimension) : 
            base(owner, command, name, dimension, false)
    {
        // These defaults are also the inputs of the worked examples below: span 30, load 1,
        // reduction 2, safety 2, spacing 1. MinClearance and ClearanceLeft are stored as the int
        // 15, not a double.
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995043557));
        this.SetCalcerLiteral(SpanLimit, false, 30.0);
        this.SetCalcerLiteral(LoadFactor, false, 1.0);
        this.SetCalcerLiteral(MinClearance, false, 15);
        this.SetCalcerLiteral(ClearanceLeft, false, 15);
        this.SetCalcerLiteral(ReductionFactor, false, 2.0);
        this.SetCalcerLiteral(SafetyFactor, false, 2.0);
        this.SetCalcerLiteral(ClearanceRight, false, 0.0);
        this.SetCalcerLiteral(Spacing, false, 1.0);
        this.SetCalcerLiteral(EnableAutoSpacing, false, false);
        this.SetCalcerLiteral(ShowDetails, false, false);
        // Only this calculator is created with true as the second argument to CreateCalcerSlot.
        new PointCalculator(this.CreateCalcerSlot(NamedItem3.BarPosition, true), NamedItem3.BarPosition);
        // The other three slots are created with false, and each of their calculators also
        // receives this node as its last argument.
        new SectionFrameFeature(this.CreateCalcerSlot(NamedItem3.WallSections, false), NamedItem3.WallSections, this);
        new StrengthCalculator(this.CreateCalcerSlot(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
        new BoundCalculator(this.CreateCalcerSlot(NamedItem3.IsEnabled, false), NamedItem3.IsEnabled, this);
    }

    /// <summary>
    /// Each key pairs this type with a descriptor built from decoded resource strings; the integer
    /// 12 or 11 passed to ResourceKey is a fixed argument shared by each key of that kind.
    /// </summary>
    internal static readonly TypedValueNode SpanLimit = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995043468)), StringDecoder.GetString(994764519), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode MinClearance = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995043489)), StringDecoder.GetString(994765130), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode LoadFactor = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995044186)), StringDecoder.GetString(994810866), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ReductionFactor = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995044111)), StringDecoder.GetString(994600752), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SafetyFactor = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995044128)), StringDecoder.GetString(994600956), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ClearanceLeft = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995044309)), StringDecoder.GetString(995044238), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ClearanceRight = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995044249)), StringDecoder.GetString(995044274), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Spacing is the only value node built with AnnotationToolCommand.Literal; every other
    /// TypedValueNode here uses Standard.
    /// </summary>
    internal static readonly TypedValueNode Spacing = new TypedValueNode(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995043933)), StringDecoder.GetString(994815396), string.Empty, StringDecoder.GetString(995043557), null), AnnotationToolCommand.Literal, null, null);
    /// <summary>
    /// The two flags are plain CalcerKeys typed bool, unlike the double settings above, which are
    /// TypedValueNodes.
    /// </summary>
    internal static readonly CalcerKey EnableAutoSpacing = new CalcerKey(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995043958)), StringDecoder.GetString(995043883), string.Empty, StringDecoder.GetString(995043557), null), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowDetails = new CalcerKey(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995043893)), StringDecoder.GetString(995044078), string.Empty, StringDecoder.GetString(995043557), null), typeof(bool), null, false, false);
    /// <summary>
    /// Mode, Tolerance and Offset get no default in the constructor and no property row, and their
    /// fourth descriptor argument is empty, so their values must come from the evaluating host.
    /// </summary>
    internal static readonly CalcerKey Mode = new CalcerKey(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044088)), StringDecoder.GetString(995042094), string.Empty, string.Empty, null), typeof(int), null, false, false);
    internal static readonly CalcerKey Tolerance = new CalcerKey(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044013)), StringDecoder.GetString(994611067), string.Empty, string.Empty, null), typeof(double), null, false, false);
    internal static readonly CalcerKey Offset = new CalcerKey(typeof(ShapeParameters), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995044678)), StringDecoder.GetString(994610978), string.Empty, string.Empty, null), typeof(double), null, false, false);

    /// <summary>
    /// Returns the zone picked by NamedItem3.SelectZone, together with the ratio passed to it
    /// twice. The option and value arguments go straight through to SelectZone.
    /// </summary>
    internal override ValueTuple<ItemKind2, double, double> ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double value)
    {
        // Values are read through the builder's conversions rather than GetValue, so units applied
        // by the builder are already in them.
        double span = builder.ApplyConversions(this, new CalcerKey[] { SpanLimit });
        double clearance = builder.ApplyConversions(this, new CalcerKey[] { MinClearance });
        double load = builder.ApplyConversions(this, new CalcerKey[] { LoadFactor });
        // Both lengths are divided by the load and the larger quotient wins. With the defaults
        // this is Math.Max(15 / 1, 30 / 1) = 30. A load of zero makes the quotients infinite or
        // NaN, and Math.Max passes a NaN through.
        double ratio = Math.Max(clearance / load, span / load);
        double secondRatio = ratio;
        // Fixed factor of about 0.913, independent of any setting.
        double factor = Math.Sqrt(5.0 / 6.0);
        // The shape is always passed as a rectangle, and the same ratio goes in as both ratios.
        // ComputeMaxRatio is called with an empty calcer list.
        return new ValueTuple<ItemKind2, double, double>(NamedItem3.SelectZone(SectionShape.Rectangle, option, ratio, secondRatio, factor, value, this.ComputeMaxRatio(builder, Array.Empty<ElementListCalcer>())), ratio, secondRatio);
    }

    /// <summary>
    /// Clamps negative side clearances before the base validation runs, so the base sees the
    /// corrected values.
    /// </summary>
    internal override void Validate(BuildOptions options)
    {
        double left = this.GetValue(ClearanceLeft);
        double right = this.GetValue(ClearanceRight);
        // Each side is checked on its own, so with both sides negative the same message is added
        // to the error list twice.
        if (left < 0.0)
        {
            options.SetHasErrors(true);
            options.GetErrors().Add(StringDecoder.GetString(995042979));
            // Example: a left clearance of -5 marks the options as having errors and is stored
            // back as 0.0.
            this.SetCalcerLiteral(ClearanceLeft, false, 0.0);
        }
        if (right < 0.0)
        {
            options.SetHasErrors(true);
            options.GetErrors().Add(StringDecoder.GetString(995042979));
            this.SetCalcerLiteral(ClearanceRight, false, 0.0);
        }
        base.Validate(options);
    }

    /// <summary>
    /// Rows are added after the base rows, in this order. Mode, Tolerance and Offset get no row.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, IPropertyItem> items)
    {
        base.RegisterItems(items);
        this.AddPropertyItem(this.BuildValueCell());
        this.AddPropertyItem(this.CreateValueSet());
        this.AddPropertyItem(this.CreateSpanItem());
        this.AddPropertyItem(this.CreateClearanceItem());
        this.AddPropertyItem(this.CreateLoadItem());
        this.AddPropertyItem(this.CreateReductionItem());
        this.AddPropertyItem(this.CreateSafetyItem());
        // Despite the method names, this row edits ClearanceLeft and the next one edits
        // ClearanceRight.
        this.AddPropertyItem(this.CreateStartOffsetItem());
        this.AddPropertyItem(this.CreateSpacingItem());
        this.AddPropertyItem(this.CreateAutoSpacingFlag());
        this.AddPropertyItem(this.CreateDetailsFlag());
    }

    /// <summary>
    /// Offers as choices only Dimension entries from the command's calc list whose primary item is
    /// not Hidden; other entry types are dropped.
    /// </summary>
    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        // Enumerable.Where is deferred, so the filter runs whenever the choice list is enumerated,
        // not when the row is built.
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, Enumerable.Where<ConvertedValue>(this.GetCommand().BuildCalcList(), new Func<ConvertedValue, bool>(delegate(ConvertedValue item)
        {
            bool result;
            if (!(item is Dimension))
            {
                result = false;
            }
            else
            {
                // Only reached for Dimension items, so entries of any other type never reach
                // GetPrimaryItem.
                result = (item.GetPrimaryItem() != CalcerTypeCodeValue.Hidden);
            }
            return result;
        })), ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }

    /// <summary>
    /// Spacing is offered as a pick list of 1, 2 or 4. The constructor default of 1.0 is the first
    /// choice.
    /// </summary>
    internal CalcItem<double> CreateValueSet()
    {
        return CalcItem<double>.GetOrCreate(false, Spacing, Spacing, this, false, true, new double[]
        {
            1.0,
            2.0,
            4.0
        }, ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }

    /// <summary>
    /// The five numeric rows built by this and the following methods differ only in the key they
    /// bind; every other argument is identical.
    /// </summary>
    internal DoublePropertyItem CreateSpanItem()
    {
        return DoublePropertyItem.GetOrCreate(SpanLimit, SpanLimit, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateClearanceItem()
    {
        return DoublePropertyItem.GetOrCreate(MinClearance, MinClearance, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateLoadItem()
    {
        return DoublePropertyItem.GetOrCreate(LoadFactor, LoadFactor, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateReductionItem()
    {
        return DoublePropertyItem.GetOrCreate(ReductionFactor, ReductionFactor, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateSafetyItem()
    {
        return DoublePropertyItem.GetOrCreate(SafetyFactor, SafetyFactor, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateStartOffsetItem()
    {
        return DoublePropertyItem.GetOrCreate(ClearanceLeft, ClearanceLeft, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    internal DoublePropertyItem CreateSpacingItem()
    {
        return DoublePropertyItem.GetOrCreate(ClearanceRight, ClearanceRight, this, false, true, ColumnMode.Stretch, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }

    /// <summary>
    /// The two flag rows pass true where the numeric rows pass false in the eighth and ninth
    /// arguments, and they add left alignment.
    /// </summary>
    internal AlignmentProperty CreateAutoSpacingFlag()
    {
        return AlignmentProperty.GetOrCreate(EnableAutoSpacing, EnableAutoSpacing, this, false, true, ColumnMode.Stretch, false, true, true, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateDetailsFlag()
    {
        return AlignmentProperty.GetOrCreate(ShowDetails, ShowDetails, this, false, true, ColumnMode.Stretch, false, true, true, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// This node reports no child hosts.
    /// </summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return new ICalcerHost[0];
    }

    /// <summary>
    /// Nothing to refresh; values are read on demand by the calculators and by ResolveZoneFactors.
    /// </summary>
    internal override void RefreshValues()
    {
    }

    internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost host)
    {
        new ValuePair(host, this);
        // The base sequence is copied into a new list, so the caller gets a materialized result
        // rather than a lazy enumeration.
        return new List<PropertyBag>(base.ComputeElements(host));
    }

    /// <summary>
    /// Computes a 2D point from this type's keys as seen by the host that evaluates it, not from
    /// the owning node directly.
    /// </summary>
    [Serializable]
    internal sealed class PointCalculator : ValueSourceBase
    {
        internal PointCalculator(CalcerNode owner, CalcerKey node) : 
                base(owner, node, false, StringDecoder.GetString(994725065))
        {
        }

        /// <summary>
        /// Tries every key and keeps going when a lookup fails; result is always set, and the
        /// return value only reports whether all eleven lookups succeeded.
        /// </summary>
        internal override bool TryEvaluate(ICalcerHost host, out object result)
        {
            // Stays true only if every lookup succeeds; a single miss makes the method return
            // false.
            bool found = true;
            dynamic mode;
            if (!host.TryGetValue2(ShapeParameters.Mode, out mode))
            {
                found = false;
            }
            dynamic tolerance;
            if (!host.TryGetValue2(ShapeParameters.Tolerance, out tolerance))
            {
                found = false;
            }
            dynamic offset;
            if (!host.TryGetValue2(ShapeParameters.Offset, out offset))
            {
                found = false;
            }
            dynamic spanValue;
            if (!host.TryGetValue2(ShapeParameters.SpanLimit, out spanValue))
            {
                found = false;
            }
            // A missing or null value becomes 0.0. Otherwise the dynamic value is converted to
            // double at runtime, which also accepts the int literals stored for MinClearance and
            // ClearanceLeft. Mode, Tolerance and Offset are not coalesced this way.
            double span = spanValue ?? 0.0;
            dynamic clearanceValue;
            if (!host.TryGetValue2(ShapeParameters.MinClearance, out clearanceValue))
            {
                found = false;
            }
            double minClearance = clearanceValue ?? 0.0;
            dynamic leftValue;
            if (!host.TryGetValue2(ShapeParameters.ClearanceLeft, out leftValue))
            {
                found = false;
            }
            double clearanceLeft = leftValue ?? 0.0;
            dynamic reductionValue;
            if (!host.TryGetValue2(ShapeParameters.ReductionFactor, out reductionValue))
            {
                found = false;
            }
            double reduction = reductionValue ?? 0.0;
            dynamic safetyValue;
            if (!host.TryGetValue2(ShapeParameters.SafetyFactor, out safetyValue))
            {
                found = false;
            }
            double safety = safetyValue ?? 0.0;
            dynamic loadValue;
            if (!host.TryGetValue2(ShapeParameters.LoadFactor, out loadValue))
            {
                found = false;
            }
            double load = loadValue ?? 0.0;
            dynamic rightValue;
            if (!host.TryGetValue2(ShapeParameters.ClearanceRight, out rightValue))
            {
                found = false;
            }
            double clearanceRight = rightValue ?? 0.0;
            dynamic spacingValue;
            if (!host.TryGetValue2(ShapeParameters.Spacing, out spacingValue))
            {
                found = false;
            }
            double spacing = spacingValue ?? 0.0;
            // Each spacing step above 1 widens the point by 10 units.
            double step = 10.0;
            // The origin is the result for mode 0 and for any mode other than 1 or 2.
            result = new devDept.Geometry.Point2D(0.0, 0.0);
            if (mode == 0)
            {
                result = new devDept.Geometry.Point2D(0.0, 0.0);
            }
            // This is a separate if, not an else-if of the mode 0 test; modes 0 and 1 exclude each
            // other anyway.
            if (mode == 1)
            {
                // Height is the span minus reduction and safety, and width is the load plus the
                // spacing steps. With the defaults: height = 30 - 2 - 2 = 26 and width = 1 + 0 *
                // 10 = 1. At spacing 4 the width is 1 + 3 * 10 = 31. The point is (width *
                // Tolerance, height * Offset).
                double height = span - reduction - safety;
                double width = load + (spacing - 1.0) * step;
                result = new devDept.Geometry.Point2D(width * tolerance, height * offset);
            }
            else if (mode == 2)
            {
                // Width starts from the larger of MinClearance and ClearanceLeft, and height is
                // the full span. With the defaults: width = max(15, 15) + 0 = 15 and height = 30,
                // scaled by Tolerance and Offset as in mode 1.
                double width = Math.Max(minClearance, clearanceLeft) + (spacing - 1.0) * step;
                double height = span;
                result = new devDept.Geometry.Point2D(width * tolerance, height * offset);
            }
            return found;
        }
    }
}
