/*
 * Supplies one shared set of small predicates, key selectors and converters that RegionBuilder2's
 * queries use to filter structural members by runtime type and flags, to pull coordinates and
 * section readings, and to flatten groupings of hatch fills and region profiles. Two methods
 * change model state: InitializeSegment fixes a wire's base segment and spacing once, and
 * SplitWireIntoEdges then cuts that segment into new edges in the owner model, recording each
 * intersection on both the edge and the wire. ApplyEdgeOffsets later reads those edge records and
 * applies their intervals to the wires. The static RegionSelector is built lazily from Instance
 * and reused across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// The single instance that the cached RegionSelector delegate is bound to, so the delegate
		/// stays valid whichever caller first builds it.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();

		// The selector delegates SelectStripRegions and SelectRegionsOfSurface build on first use.
		public static Func<RegionEntry, Region> RegionSelector;

		public static Func<RegionEntry, Region> CachedRegionSelector;

		/// <summary>
		/// The is test gives false for null as well as for any type other than ConnectionNode, so
		/// callers need no separate null check.
		/// </summary>
		internal bool IsLineEntity(StructuralMember member)
		{
			return member is ConnectionNode;
		}

		internal bool IsClosedWire(StructuralMember member)
		{
			// The as cast yields null for non-wires, and the && short-circuit stops IsCapped from
			// running on them.
			DynamicValue wire = member as DynamicValue;
			return wire != null && wire.IsCapped();
		}

		internal bool IsWire(StructuralMember member)
		{
			return member is DynamicValue;
		}

		/// <summary>
		/// Keeps the argument order, so the first tuple is the one GetPairValue later reads back
		/// through GetFirst.
		/// </summary>
		internal Pair<(Point3D, PointTag), (Point3D, PointTag)> MakeSegmentPair((Point3D, PointTag) first, (Point3D, PointTag) second)
		{
			return new Pair<(Point3D, PointTag), (Point3D, PointTag)>(first, second);
		}

		internal (Point3D, PointTag) GetPairValue(Pair<(Point3D, PointTag), (Point3D, PointTag)> pair)
		{
			return pair.GetFirst();
		}

		internal bool IsArcEntity(StructuralMember member)
		{
			return member is SegmentProfile;
		}

		/// <summary>
		/// Drops Z and the tag, so ((1, 2, 3), tag) becomes (1, 2); GetTupleZ supplies the dropped
		/// height where needed.
		/// </summary>
		internal (double, double) ToPlanarTuple((Point3D, PointTag) item)
		{
			return (item.Item1.X, item.Item1.Y);
		}

		internal double GetTupleZ((Point3D, PointTag) item)
		{
			return item.Item1.Z;
		}

		/// <summary>
		/// Any needs a non-null StyleCache; an empty cache gives false, as does any member that is
		/// not a DynamicValue.
		/// </summary>
		internal bool HasPatterns(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			return wire != null && wire.StyleCache.Any();
		}

		/// <summary>
		/// True only for a FramePlanItem whose IsSymmetric flag is set; every other type gives
		/// false.
		/// </summary>
		internal bool IsVisibleEdge(StructuralMember member)
		{
			FramePlanItem edge = member as FramePlanItem;
			return edge != null && edge.IsSymmetric;
		}

		internal double GetPlanarX(Point2D point)
		{
			return point.X;
		}

		internal double GetPlanarXAlt(Point2D point)
		{
			return point.X;
		}

		internal bool IsSelectableWire(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			// A wire qualifies only when it is not open and its finish name differs from the
			// string StringDecoder returns for the given key; the && chain skips the name lookup
			// for open wires.
			return wire != null && !wire.IsOpen() && !(wire.GetFinish().GetName() == StringDecoder.GetString(994825215));
		}

		internal IEnumerable<Point3D> GetWirePoints(DynamicValue wire)
		{
			return wire.GetPointList();
		}

		internal double GetPointY(Point3D point)
		{
			return point.Y;
		}

		internal double GetPointX(Point3D point)
		{
			return point.X;
		}

		internal double GetPointYAlt(Point3D point)
		{
			return point.Y;
		}

		/// <summary>
		/// Returns its argument unchanged, for places where a query needs a delegate whose key is
		/// the double itself.
		/// </summary>
		internal double Identity(double value)
		{
			return value;
		}

		/// <summary>
		/// Reads the section's taper; GetMeasurementB reads the same value.
		/// </summary>
		internal double GetMeasurementA(AngleSection section)
		{
			return section.GetTaper();
		}

		internal double GetPointXAlt(Point3D point)
		{
			return point.X;
		}

		internal double GetMeasurementB(AngleSection section)
		{
			return section.GetTaper();
		}

		internal double GetPointYSecond(Point3D point)
		{
			return point.Y;
		}

		internal double GetMeasurementHeight(AngleSection section)
		{
			return section.Height;
		}

		internal double GetMeasurementC(AngleSection section)
		{
			return section.GetSweepAngle();
		}

		internal double GetPointYThird(Point3D point)
		{
			return point.Y;
		}

		internal double GetPointXThird(Point3D point)
		{
			return point.X;
		}

		internal bool HasInsertPoint(DynamicValue wire)
		{
			// Casts Direction to Point3D before the null test, so a wire counts as having an
			// insert point exactly when that cast gives a non-null point.
			return (Point3D)wire.Direction != null;
		}

		/// <summary>
		/// Key selector on the double in the second slot; the wire and vector are ignored, so equal
		/// distances tie whatever wire they belong to.
		/// </summary>
		internal double GetTupleDistance((DynamicValue, double, Vector3D) item)
		{
			return item.Item2;
		}

		internal double GetTupleDistanceAlt((DynamicValue, double, Vector3D) item)
		{
			return item.Item2;
		}

		internal double GetMeasurementD(AngleSection section)
		{
			return section.GetWidth();
		}

		internal double GetMeasurementE(AngleSection section)
		{
			return section.GetMiterLimit();
		}

		internal double GetMeasurementF(AngleSection section)
		{
			return section.GetCornerRadius();
		}

		internal double GetTupleFirst((double, Point3D) item)
		{
			return item.Item1;
		}

		internal double GetTupleFirstAlt((double, Point3D) item)
		{
			return item.Item1;
		}

		/// <summary>
		/// Atan2 of P0 minus P1 lies in [-π, π] and Abs folds it to [0, π], so direction still
		/// matters: P0 = (1, 0), P1 = (0, 0) gives 0, while P0 = (0, 0), P1 = (1, 0) gives π.
		/// </summary>
		internal double GetSegmentAngle((Segment2D, DynamicValue) item)
		{
			return Math.Abs(Math.Atan2(item.Item1.P0.Y - item.Item1.P1.Y, item.Item1.P0.X - item.Item1.P1.X));
		}

		/// <summary>
		/// Returns both endpoints in P0, P1 order, so a SelectMany over segments yields two points
		/// per segment.
		/// </summary>
		internal IEnumerable<Point2D> GetSegmentEnds((Segment2D, DynamicValue) item)
		{
			return new Point2D[] { item.Item1.P0, item.Item1.P1 };
		}

		/// <summary>
		/// True when the point's Y lies at zero within the 1e-07 tolerance as AreClose judges it; X
		/// plays no part.
		/// </summary>
		internal bool IsNearHorizontal(Point2D point)
		{
			return AnnotationToolCommand.AreClose(point.Y, 0d, 1e-07);
		}

		internal double GetPlanarXSecond(Point2D point)
		{
			return point.X;
		}

		internal object GetAttributeValue(StoryInfo story)
		{
			return story.GetAttribute().Value;
		}

		internal IEnumerable<FramePlanItem> GetBlockEntities(FrameAnalysis analysis)
		{
			return analysis.Beams;
		}

		/// <summary>
		/// Yields two (X, Y, Z) triples, start first then end; GetTripleFirst and its variants then
		/// key on the X slot.
		/// </summary>
		internal IEnumerable<(double, double, double)> GetEdgeCorners(FramePlanItem edge)
		{
			return new (double, double, double)[]
			{
				(edge.GetStartPoint().X, edge.GetStartPoint().Y, edge.GetStartPoint().Z),
				(edge.GetEndPoint().X, edge.GetEndPoint().Y, edge.GetEndPoint().Z)
			};
		}

		internal double GetTupleDouble((FramePlanItem, bool, double, bool) item)
		{
			return item.Item3;
		}

		internal IEnumerable<StructuralMember> GetNamedEntities(FrameAnalysis analysis)
		{
			// Where is deferred, so each element's cached result is checked when the sequence is
			// enumerated, not when this method returns; GetEntityTag then reads the same non-null
			// value.
			return analysis.GetElements().Where(member => member.GetCachedResult() != null);
		}

		internal ItemCalcer GetEntityTag(StructuralMember member)
		{
			return member.GetCachedResult();
		}

		internal IEnumerable<StructuralMember> GetBlockItems(FrameAnalysis analysis)
		{
			return analysis.GetElements();
		}

		internal bool IsEdge(StructuralMember member)
		{
			return member is FramePlanItem;
		}

		internal bool IsPlainWire(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			// A plain wire has a finish that is not the root item, is symmetric and is not
			// reversed; IsPlainChain and IsUnlockedPlainWire apply the same test.
			return wire != null && !wire.GetFinish().IsRootItem() && wire.IsSymmetric && !wire.IsReversed;
		}

		/// <summary>
		/// Needs at least four points, since indexes 0 to 3 are read; the rises compare point 3
		/// with point 0 and point 2 with point 1, e.g. heights 0, 0, 2, 1 give startRise 1 and
		/// endRise 2.
		/// </summary>
		internal void InitializeSegment(DynamicValue wire)
		{
			double startRise = wire.GetPointList()[3].Z - wire.GetPointList()[0].Z;
			double endRise = wire.GetPointList()[2].Z - wire.GetPointList()[1].Z;
			Point3D first = wire.GetPointList()[0];
			Point3D second = wire.GetPointList()[1];
			// Only the first call sets these fields; later calls keep the segment, length, Spacing
			// and Gap already stored, even if the points have moved since.
			if (wire.BaseSegment == null)
			{
				wire.BaseSegment = new Segment3D(first, second);
				wire.BaseSegmentLength = wire.BaseSegment.Length;
				// A positive Angle overrides both rises; otherwise each rise is scaled by Cost, so
				// with Angle 0, Cost 0.5 and the rises above, Spacing is 0.5 and Gap is 1.
				wire.Spacing = wire.Angle > 0d ? wire.Angle : startRise * wire.Cost;
				wire.Gap = wire.Angle > 0d ? wire.Angle : endRise * wire.Cost;
			}
		}

		internal bool IsEdgeEntity(StructuralMember member)
		{
			return member is FramePlanItem;
		}

		internal bool IsPlainChain(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			return wire != null && !wire.GetFinish().IsRootItem() && wire.IsSymmetric && !wire.IsReversed;
		}

		internal bool IsEdgeItem(StructuralMember member)
		{
			return member is FramePlanItem;
		}

		/// <summary>
		/// Only symmetric edges act; each pending sample carries in its seventh slot the wire that
		/// SplitWireIntoEdges recorded, and that wire gets the interval held in the sample's third
		/// and fourth slots.
		/// </summary>
		internal void ApplyEdgeOffsets(FramePlanItem edge)
		{
			if (!edge.IsSymmetric)
			{
				return;
			}
			foreach (var sample in edge.PendingSamples)
			{
				sample.Item7.ApplyInterval(sample.Item3, sample.Item4);
			}
		}

		internal bool IsUnlockedPlainWire(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			return wire != null && !wire.GetFinish().IsRootItem() && wire.IsSymmetric && !wire.IsReversed;
		}

		/// <summary>
		/// Requires BaseSegment to be set, as InitializeSegment does, because every range is mapped
		/// through BaseSegment.PointAt; non-symmetric wires are left untouched.
		/// </summary>
		internal void SplitWireIntoEdges(DynamicValue wire)
		{
			if (!wire.IsSymmetric)
			{
				return;
			}
			foreach ((double, double) range in wire.ParameterRanges)
			{
				// Each range is a pair of parameters on the base segment, so one wire can yield
				// several edges, one per range.
				Point3D start = wire.BaseSegment.PointAt(range.Item1);
				Point3D end = wire.BaseSegment.PointAt(range.Item2);
				FrameAnalysis owner = wire.GetOwnerModel();
				FramePlanItem edge = new FramePlanItem(owner.GetSource(), owner.GetFallback(), wire.GetPrimaryKey(), null, null, owner, StringDecoder.GetString(995001544), start, end, 0d, 0d, 0d, null);
				if (!edge.IsDegenerate())
				{
					// A degenerate edge is kept out of the owner's Elements, but the intersection
					// below is still computed and recorded for it.
					owner.Elements.Add(edge);
				}
				// The rises and the first two points are read again on each pass with the same
				// formulas InitializeSegment uses, so the intersection sees the wire's current
				// points.
				double startRise = wire.GetPointList()[3].Z - wire.GetPointList()[0].Z;
				double endRise = wire.GetPointList()[2].Z - wire.GetPointList()[1].Z;
				Point3D first = wire.GetPointList()[0];
				Point3D second = wire.GetPointList()[1];
				var hit = IntersectSegments(start, end, first, second, startRise, endRise);
				// Item1 of the result marks a hit; only then are the remaining values stored, in
				// the same order on both sides, with the edge holding the wire and the wire
				// holding the edge.
				if (hit.Item1)
				{
					edge.PendingSamples.Add((hit.Item2, hit.Item3, hit.Item4, hit.Item5, hit.Item6, hit.Item7, wire, hit.Item8));
					wire.PendingResults.Add((hit.Item2, hit.Item3, hit.Item4, hit.Item5, hit.Item6, hit.Item7, edge, hit.Item8));
				}
			}
		}

		internal bool HasBlockContent(FrameAnalysis analysis)
		{
			// Ordinal 0 always counts as having content, even with no curve or solid items; any
			// other ordinal needs at least one of the two.
			return analysis.Ordinal == 0 || analysis.GetCurveItems().Any() || analysis.GetSolidItems().Any();
		}

		internal bool IsGroupedRegion(StructuralMember member)
		{
			RegionProfile profile = member as RegionProfile;
			// A grouped region is a symmetric RegionProfile that also has skipCutting set;
			// IsFilled checks skipCutting alone.
			return profile != null && profile.IsSymmetric && profile.skipCutting;
		}

		internal Region GetRegion(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal bool IsStripEntity(StructuralMember member)
		{
			HatchFill fill = member as HatchFill;
			return fill != null && fill.IsSymmetric;
		}

		internal double GetTripleFirst((double, double, double) item)
		{
			return item.Item1;
		}

		internal double GetTripleFirstA((double, double, double) item)
		{
			return item.Item1;
		}

		internal double GetTripleFirstB((double, double, double) item)
		{
			return item.Item1;
		}

		internal double GetTripleFirstC((double, double, double) item)
		{
			return item.Item1;
		}

		internal Point2D ToPoint2D(Point3D point)
		{
			return new Point2D(point.X, point.Y);
		}

		internal Point3D ToPoint3D(Point2D point)
		{
			return new Point3D(point.X, point.Y, 0d);
		}

		internal Point3D ToPoint3DFlat(Point2D point)
		{
			return new Point3D(point.X, point.Y, 0d);
		}

		internal bool IsStripItem(StructuralMember member)
		{
			HatchFill fill = member as HatchFill;
			return fill != null && fill.IsSymmetric;
		}

		/// <summary>
		/// Assumes the member is already known to be a HatchFill, as IsStripItem ensures; any other
		/// type makes the as cast null and the Gap read throws.
		/// </summary>
		internal double GetStripValue(StructuralMember member)
		{
			return (member as HatchFill).Gap;
		}

		internal double GetStripWidth(HatchFill fill)
		{
			return fill.CharacteristicLength;
		}

		internal bool IsRegionItem(StructuralMember member)
		{
			RegionProfile profile = member as RegionProfile;
			return profile != null && profile.IsSymmetric;
		}

		internal double GetRegionWidth(RegionProfile profile)
		{
			return profile.CharacteristicLength;
		}

		internal Region GetRegionFromPart(RegionEntry entry)
		{
			return entry.GetRegion();
		}

		/// <summary>
		/// Returning the grouping as a plain sequence exposes only its elements and drops the key;
		/// each AsRegionGroup and AsStripGroup variant does the same.
		/// </summary>
		internal IEnumerable<RegionProfile> GroupRegions(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal bool HasRegionData(RegionProfile profile)
		{
			return profile.GetCategory() != null;
		}

		internal IEnumerable<HatchFill> AsStripGroup(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<HatchFill> AsStripGroupB(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<HatchFill> AsStripGroupC(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<HatchFill> AsStripGroupD(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<RegionProfile> AsRegionGroup(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		/// <summary>
		/// Complement of IsFilled, so the two split any set of profiles into disjoint parts by
		/// skipCutting.
		/// </summary>
		internal bool IsNotFilled(RegionProfile profile)
		{
			return !profile.skipCutting;
		}

		internal double GetRegionOffset(RegionProfile profile)
		{
			return profile.CharacteristicLength;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupB(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal bool IsFilled(RegionProfile profile)
		{
			return profile.skipCutting;
		}

		internal double GetRegionDepth(RegionProfile profile)
		{
			return profile.CharacteristicLength;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupC(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal bool ConvertToBool(Annotation2 annotation)
		{
			// Only a stored value equal to true yields true; any other value yields false.
			return annotation.GetValue(Annotation2.EnabledKey) == true;
		}

		/// <summary>
		/// Reads three calcer values by key and casts each; a value of the wrong type throws, and
		/// the tuple order is name, load case, layer.
		/// </summary>
		internal (string, LoadCaseElement, LayerRecord) BindTupleSpec(BindingSource source)
		{
			string name = (string)source.GetCalcerValue(BindingSource.damageTypeLab);
			LoadCaseElement element = (LoadCaseElement)source.GetCalcerValue(BindingSource.loadCaseItem);
			return (name, element, (LayerRecord)source.GetCalcerValue(BindingSource.delFileKnot));
		}

		internal (string, (LoadCaseElement, string)) ReshapeTriple((string, LoadCaseElement, LayerRecord) item)
		{
			// Nests the load case with the layer's text and keeps the name outside, so ("a", e, L)
			// becomes ("a", (e, L.ToString())); a null layer throws on ToString.
			return (item.Item1, (item.Item2, item.Item3.ToString()));
		}

		internal bool HasNonNullAnchor(ValuationInputs inputs)
		{
			return inputs.Bounds != null;
		}

		internal (string, LoadCaseElement, LayerRecord) BindTupleSpecAlt(BindingSource source)
		{
			string name = (string)source.GetCalcerValue(BindingSource.damageTypeLab);
			LoadCaseElement element = (LoadCaseElement)source.GetCalcerValue(BindingSource.loadCaseItem);
			return (name, element, (LayerRecord)source.GetCalcerValue(BindingSource.delFileKnot));
		}

		internal (string, (LoadCaseElement, string)) ReshapeTripleAlt((string, LoadCaseElement, LayerRecord) item)
		{
			return (item.Item1, (item.Item2, item.Item3.ToString()));
		}

		internal bool HasNonNullBinding(ValuationInputs inputs)
		{
			return inputs.Bounds != null;
		}

		internal bool IsFaceEntity(StructuralMember member)
		{
			return member is RegionHatch;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupD(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal double GetRegionHeight(RegionProfile profile)
		{
			return profile.stepDepth;
		}

		internal IEnumerable<HatchFill> AsStripGroupE(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal double GetStripHeight(HatchFill fill)
		{
			return fill.Density;
		}

		internal IEnumerable<HatchFill> AsStripGroupF(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<Region> SelectStripRegions(HatchFill fill)
		{
			// The ??= pattern builds the delegate on the first call and stores it in the static
			// field, so later calls reuse it; Select is deferred, so regions are read at
			// enumeration.
			return fill.Regions.Select(RegionSelector ?? (RegionSelector = new Func<RegionEntry, Region>(Instance.PartToRegion)));
		}

		internal Region PartToRegion(RegionEntry entry)
		{
			return entry.GetRegion();
		}

		internal IEnumerable<RegionProfile> AsRegionGroupE(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal Region GetRegionOfRegion(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupF(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal Region GetRegionAlt(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal IEnumerable<HatchFill> AsStripGroupG(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<Region> SelectStripRegionsInline(HatchFill fill)
		{
			// Same mapping as SelectStripRegions, but with a lambda instead of the shared static
			// delegate.
			return fill.Regions.Select(entry => entry.GetRegion());
		}

		internal IEnumerable<RegionProfile> AsRegionGroupG(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal Region GetRegionBase(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupH(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal Region GetRegionCore(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal IEnumerable<RegionProfile> AsRegionGroupI(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal bool HasGgu(RegionProfile profile)
		{
			return profile.sourceRegions != null;
		}

		/// <summary>
		/// The expansion object captures the profile, and each source region is passed to
		/// CreateRegionTuple; Select throws at once if sourceRegions is null, so HasGgu is the
		/// matching guard.
		/// </summary>
		internal IEnumerable<(Region, double, double, double)> ExpandRegionTuples(RegionProfile profile)
		{
			RegionExpansion expansion = new RegionExpansion();
			expansion.Source = profile;
			return ((IEnumerable<Region>)expansion.Source.sourceRegions).Select(new Func<Region, (Region, double, double, double)>(expansion.CreateRegionTuple));
		}

		internal IEnumerable<HatchFill> AsStripGroupH(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal bool HasRegionList(HatchFill fill)
		{
			return fill.Regions != null;
		}

		/// <summary>
		/// Same pattern for a hatch strip; Regions must be non-null, which HasRegionList checks.
		/// </summary>
		internal IEnumerable<(RegionEntry, double, double, double)> ExpandStripTuples(HatchFill fill)
		{
			StripExpansion expansion = new StripExpansion();
			expansion.Source = fill;
			return expansion.Source.Regions.Select(new Func<RegionEntry, (RegionEntry, double, double, double)>(expansion.CreateStripTuple));
		}

		internal IEnumerable<RegionProfile> AsRegionGroupJ(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal bool HasRegionRef(RegionProfile profile)
		{
			return profile.outerRegion != null;
		}

		internal (Region, double, double, double) RegionTuple(RegionProfile profile)
		{
			// Uses the same slot layout as the expanded tuples, and ConvertRegionTuple turns strip
			// tuples into this shape, so sequences from profiles and strips share one element
			// type.
			return (profile.outerRegion, profile.stepWidth, profile.leadOut, profile.stepDepth);
		}

		internal (Region, double, double, double) ConvertRegionTuple((RegionEntry, double, double, double) item)
		{
			// Swaps the RegionEntry for its region and keeps the three readings in place.
			return (item.Item1.GetRegion(), item.Item2, item.Item3, item.Item4);
		}

		internal IEnumerable<RegionProfile> AsRegionGroupK(IGrouping<double, RegionProfile> group)
		{
			return group;
		}

		internal Region GetRegionItem(RegionProfile profile)
		{
			return profile.outerRegion;
		}

		internal IEnumerable<HatchFill> AsStripGroupI(IGrouping<double, HatchFill> group)
		{
			return group;
		}

		internal IEnumerable<Region> SelectStripRegionsCopy(HatchFill fill)
		{
			return fill.Regions.Select(entry => entry.GetRegion());
		}

		internal bool HasDataBinding(ValuationInputs inputs)
		{
			return inputs.Bounds != null;
		}

		internal bool GetFlagValue(CacheItem item)
		{
			return item.IsEnabled;
		}

		/// <summary>
		/// Drops the inputs and keeps the two doubles in order; GetTripleThird returns the dropped
		/// part.
		/// </summary>
		internal (double, double) PairFromTriple((double, double, ValuationInputs) item)
		{
			return (item.Item1, item.Item2);
		}

		internal ValuationInputs GetTripleThird((double, double, ValuationInputs) item)
		{
			return item.Item3;
		}

		internal bool IsCircleEntity(StructuralMember member)
		{
			return member is PlacedPoint;
		}

		internal bool IsFaceItem(StructuralMember member)
		{
			return member is RegionHatch;
		}

		internal bool IsSpecialWire(StructuralMember member)
		{
			DynamicValue wire = member as DynamicValue;
			// Needs at least three weighted points, but the && chain reads index 2 only after the
			// capped, root-finish and InitialState tests pass; the last test requires that point's
			// index plus the owner's ordinal to sum to zero, e.g. both zero.
			return wire != null && wire.IsCapped() && wire.GetFinish().IsRootItem() && wire.InitialState != null && wire.WeightedPoints[2].Item2.GetIndex() + wire.GetOwnerModel().GetOrdinal() == 0;
		}

		internal bool HasNoSub((Point3D, RegionBuilder) item)
		{
			// HasNoSub and HasSub are exact complements on SharedState, so together they split a
			// sequence into two parts.
			return item.Item2.SharedState == null;
		}

		internal bool HasSub((Point3D, RegionBuilder) item)
		{
			return item.Item2.SharedState != null;
		}

		internal NamedItem4 GetSub((Point3D, RegionBuilder) item)
		{
			return item.Item2.SharedState;
		}

		internal RegionBuilder GetLink((Point3D, RegionBuilder) item)
		{
			return item.Item2;
		}

		internal bool IsRegionMember(SectionCalculator calculator)
		{
			return CollectionHelpers.HasItems<Region>(calculator.Regions);
		}
	}

	// The twin of RegionExpansion for a hatch strip: each region entry goes with the strip's own
	// readings in the same slots (HatchFill reads Angle, Inset and Density from its contour as
	// RegionProfile reads stepWidth, leadOut and stepDepth).
	private sealed class StripExpansion
	{
		/// <summary>
		/// Must be set before CreateStripTuple runs; ExpandStripTuples sets it right after
		/// construction.
		/// </summary>
		public HatchFill Source;

		/// <summary>
		/// Because ExpandStripTuples uses a deferred Select, Angle, Inset and Density are read when
		/// each tuple is produced, so changes made to the fill before enumeration are picked up.
		/// </summary>
		internal (RegionEntry, double, double, double) CreateStripTuple(RegionEntry b)
		{
			return new ValueTuple<RegionEntry, double, double, double>(b, this.Source.Angle, this.Source.Inset, this.Source.Density);
		}
	}
}
