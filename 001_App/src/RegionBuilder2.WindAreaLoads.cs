/*
 * Adds wind area loads to the frame members of each wind load case. For each frame element that is
 * an area-load action in the wind state and holds an AreaLoadRecord, it reads the record's angle,
 * slope direction, support side and two switches, and picks a pressure coefficient. It then walks
 * every DynamicValue that has style entries and appends scaled load segments to each member's
 * LoadMap under that element. KeyMatcher carries the angle-and-layer filter shared by both passes.
 * The method only adds to LoadMap lists and never clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    private void DistributeLoads()
    {
        ChoiceValue category = ApplyConversions(GetSource().GetCategorySettings(), new ConversionKey[] { ChoiceField.ChoiceKey });
        switch (category.Kind)
        {
            case ChoiceKind.First2:
            case ChoiceKind.Second: break;
            case ChoiceKind.Third: break;
            case ChoiceKind.Fourth: break;
        }
        double referenceValue = ApplyConversions(GetSource().GetTextLayout(), new ConversionKey[] { PanelParameter.ReferenceValue });
        // The converted value is divided by 100, so a stored 2500 gives 25.0.
        double windSpeed = (double)ApplyConversions(GetSource().GetTextLayout(), new ConversionKey[] { PanelParameter.WindSpeed }) / 100.0;
        foreach (LoadCaseElement element in GetSource().FrameElements)
        {
            CalcItemHandle handle = element.GetCalcerValue(LoadCaseElement.ActionKindProperty);
            CalcerState state = element.GetCalcerValue(LoadCaseElement.StateProperty);
            // Elements that are not area loads, have no state, are not in the wind state, or have
            // no value holder are skipped without effect.
            if (handle.ItemType == CalcItemType.AreaLoad && state != null && state.Attribute == AttributeCode.Wind && element.ValueHolder != null)
            {
                AreaLoadRecord record;
                // A holder whose value is not an AreaLoadRecord is skipped as well.
                if ((record = element.ValueHolder.GetValue() as AreaLoadRecord) != null)
                {
                    // A fresh matcher is built for each element, so one element's angle and layer
                    // never leak into the next.
                    RegionBuilder2.KeyMatcher matcher = new RegionBuilder2.KeyMatcher();
                    LoadAngleInfo angle = ApplyConversions(record, new ConversionKey[] { AreaLoadRecord.AngleKey });
                    ElementCoordinates coordinates = ApplyConversions(record, new ConversionKey[] { AreaLoadRecord.CoordinatesKey });
                    ElementSupport support = ApplyConversions(record, new ConversionKey[] { AreaLoadRecord.SupportKey });
                    bool applyStyle = ApplyConversions(record, new ConversionKey[] { AreaLoadRecord.UseStyleKey });
                    bool applyDirection = ApplyConversions(record, new ConversionKey[] { AreaLoadRecord.UseDirectionKey });
                    // Only the Windward side counts as windward; every other side value takes the
                    // leeward coefficient.
                    bool isWindward = support.Side == SideFlag.Windward;
                    double factor = 2.0;
                    double coefficient = 1.0;
                    // Slope direction and side pick the coefficient, for example Moderate leeward
                    // gives -0.45 and Steep windward gives 0.7. Any other direction keeps 1.0.
                    switch (coordinates.Direction)
                    {
                        case LoadDirection.Flat:
                            coefficient = ((!isWindward) ? -0.15 : 0.0);
                            break;
                        case LoadDirection.Moderate:
                            coefficient = ((!isWindward) ? -0.45 : 0.3);
                            break;
                        case LoadDirection.Steep:
                            coefficient = ((!isWindward) ? -0.7 : 0.7);
                            break;
                    }
                    // These defaults stand for any angle code not listed below: angle 0 on the
                    // primary layer.
                    matcher.key = 0.0;
                    matcher.kind = RegionBuilder2.LayerKey.Primary;
                    // Each code maps to an exact radian constant. These must equal, bit for bit,
                    // the keys stored in the caches, because KeyMatcher compares them with ==.
                    switch (angle.AngleCode)
                    {
                        case LoadAngleCode.PrimaryZero:
                            matcher.key = 0.0;
                            matcher.kind = RegionBuilder2.LayerKey.Primary;
                            break;
                        case LoadAngleCode.PrimaryPi:
                            matcher.key = 3.141592653589793;
                            matcher.kind = RegionBuilder2.LayerKey.Primary;
                            break;
                        case LoadAngleCode.PrimaryHalfPi:
                            matcher.key = 1.5707963267948966;
                            matcher.kind = RegionBuilder2.LayerKey.Primary;
                            break;
                        case LoadAngleCode.PrimaryMinusHalfPi:
                            matcher.key = -1.5707963267948966;
                            matcher.kind = RegionBuilder2.LayerKey.Primary;
                            break;
                        case LoadAngleCode.SecondaryZero:
                            matcher.key = 0.0;
                            matcher.kind = RegionBuilder2.LayerKey.Secondary;
                            break;
                        case LoadAngleCode.SecondaryPi:
                            matcher.key = 3.141592653589793;
                            matcher.kind = RegionBuilder2.LayerKey.Secondary;
                            break;
                        case LoadAngleCode.SecondaryHalfPi:
                            matcher.key = 1.5707963267948966;
                            matcher.kind = RegionBuilder2.LayerKey.Secondary;
                            break;
                        case LoadAngleCode.SecondaryMinusHalfPi:
                            matcher.key = -1.5707963267948966;
                            matcher.kind = RegionBuilder2.LayerKey.Secondary;
                            break;
                    }
                    // The list is built once per element and holds only values whose StyleCache is
                    // non-empty. A value with direction entries but an empty StyleCache is
                    // therefore left out of the direction pass too.
                    DynamicValue[] values = (from b in this.GetAllItemsWithChildren()
                                             where b is DynamicValue value && value.StyleCache.Any()
                                             select b).Cast<DynamicValue>().ToArray();
                    if (applyStyle)
                    {
                        foreach (DynamicValue value in values)
                        {
                            // Each style entry with the matcher's angle and layer is applied to
                            // every member load of the same value.
                            foreach (KeyValuePair<ValueTuple<double, double, RegionBuilder2.LayerKey, bool, RegionBuilder2.ElementKind>, ValueTuple<double, string, Vector3D>> entry in from b in value.StyleCache
                                                                                                                                                                                  where matcher.MatchesEntry(b)
                                                                                                                                                                                  select b)
                            {
                                foreach (ValueTuple<FramePlanItem, double, double, double, double> load in value.MemberLoads)
                                {
                                    FramePlanItem frame = load.Item1;
                                    List<ValueTuple<Vector3D, double, double, double, double>> loads;
                                    // The list is keyed by the element. Segments from several
                                    // entries and values for one element therefore pile into one
                                    // list on the member.
                                    if (!frame.LoadMap.TryGetValue(element, out loads))
                                    {
                                        loads = new List<ValueTuple<Vector3D, double, double, double, double>>();
                                        frame.LoadMap[element] = loads;
                                    }
                                    // The entry's vector and the load's two positions are kept.
                                    // Both end magnitudes are multiplied by the entry's weight, so
                                    // weight 0.5 turns ends 4 and 6 into 2 and 3.
                                    loads.Add(new ValueTuple<Vector3D, double, double, double, double>(entry.Value.Item3, load.Item2, load.Item3, load.Item4 * entry.Value.Item1, load.Item5 * entry.Value.Item1));
                                }
                            }
                        }
                    }
                    if (applyDirection)
                    {
                        foreach (DynamicValue value2 in values)
                        {
                            // Direction entries are matched on the angle alone, so both layers'
                            // records pick up the same entries.
                            foreach (KeyValuePair<double, ValueTuple<double, Vector3D>> entry2 in from b in value2.DirectionCache
                                                                                                  where matcher.MatchesSimpleEntry(b)
                                                                                                  select b)
                            {
                                foreach (ValueTuple<FramePlanItem, double, double, double, double> load2 in value2.MemberLoads)
                                {
                                    FramePlanItem frame2 = load2.Item1;
                                    List<ValueTuple<Vector3D, double, double, double, double>> loads2;
                                    // The list is created before the magnitude test below. A
                                    // member can therefore end up with an empty list for this
                                    // element.
                                    if (!frame2.LoadMap.TryGetValue(element, out loads2))
                                    {
                                        loads2 = new List<ValueTuple<Vector3D, double, double, double, double>>();
                                        frame2.LoadMap[element] = loads2;
                                    }
                                    // For example, weight 0.8 on a steep leeward face gives -0.8 ×
                                    // 2 × -0.7 = 1.12. Weight 0.5 on a moderate windward face
                                    // gives -0.5 × 2 × 0.3 = -0.3.
                                    double scale = -entry2.Value.Item1 * factor * coefficient;
                                    // Only scales whose size is above 1 are added, so 1.12 is kept
                                    // and -0.3 is dropped. A flat windward face has coefficient 0,
                                    // so it never adds a direction load.
                                    if (Math.Abs(scale) > 1.0)
                                    {
                                        loads2.Add(new ValueTuple<Vector3D, double, double, double, double>(entry2.Value.Item2, load2.Item2, load2.Item3, load2.Item4 * scale, load2.Item5 * scale));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // The capture of DistributeLoads' two filters: the wind angle and the face layer the record
    // chose. A face's style entry is keyed by the wind angle it was worked out for (its first
    // value, ComputeLoads' AddWeightedEntry and the neighbour copies) and its layer; a direction
    // entry by the wind angle alone (AddOffsetEntry). The angles are the exact constants both
    // sides use, compared exactly as AnalysisDrawing picks the same entries for its wind arrows.
    private sealed class KeyMatcher
    {
        /// <summary>
        /// The wind angle in radians, copied from one of the constants DistributeLoads sets.
        /// </summary>
        public double key;

        /// <summary>
        /// The face layer chosen by the record's angle code. Only MatchesEntry checks it.
        /// </summary>
        public RegionBuilder2.LayerKey kind;

        /// <summary>
        /// Compares only the key's first value (the angle) and third value (the layer). The other
        /// key parts play no part in matching.
        /// </summary>
        internal bool MatchesEntry(KeyValuePair<ValueTuple<double, double, RegionBuilder2.LayerKey, bool, RegionBuilder2.ElementKind>, ValueTuple<double, string, Vector3D>> b)
        {
            return b.Key.Item1 == this.key && b.Key.Item3 == this.kind;
        }

        /// <summary>
        /// A direction entry matches on its angle key alone, with no layer check.
        /// </summary>
        internal bool MatchesSimpleEntry(KeyValuePair<double, ValueTuple<double, Vector3D>> b)
        {
            return b.Key == this.key;
        }
    }
}
