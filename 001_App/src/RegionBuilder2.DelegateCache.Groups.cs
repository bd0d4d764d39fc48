/*
 * Supplies small instance methods whose single-argument shapes fit LINQ callbacks: projections
 * that pull fields out of entities, points and value tuples, type-and-flag predicates over
 * structural members and solver objects, and key and name selectors for grouped results. None of
 * them keeps state except SelectRegionsOfSurface, which fills the CachedRegionSelector field once
 * with a delegate to Instance.ToRegion and reuses it afterwards. Several members share one body
 * with another member under a different name, so a change to one test does not reach its twin.
 * Most predicates cast with as or test with is and return false for null or unrelated types, while
 * the readers dereference their argument directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using MathNet.Numerics.LinearAlgebra;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Reads the weight half of a point-weight pair; ReadPoint below reads the other half, so
        /// the two together can split the same (Point3D, double) entries into separate sequences.
        /// </summary>
        internal double ReadWeight(ValueTuple<Point3D, double> entry)
        {
            return entry.Item2;
        }

        internal Point3D ReadPoint(ValueTuple<Point3D, double> entry)
        {
            return entry.Item1;
        }

        /// <summary>
        /// A grouping is already a sequence of its members, so returning it unchanged lets
        /// SelectMany flatten grouped profiles back into one stream while the double key is
        /// dropped. GroupCurveEntities, GroupSolidEntities, GroupProfileEntities and the HatchFill
        /// variants below do the same for their element types.
        /// </summary>
        internal IEnumerable<RegionProfile> GroupLinearEntities(IGrouping<double, RegionProfile> group)
        {
            return group;
        }

        internal IEnumerable<RegionProfile> GroupCurveEntities(IGrouping<double, RegionProfile> group)
        {
            return group;
        }

        internal IEnumerable<RegionProfile> GroupSolidEntities(IGrouping<double, RegionProfile> group)
        {
            return group;
        }

        internal IEnumerable<HatchFill> GroupSurfaceEntities(IGrouping<double, HatchFill> group)
        {
            return group;
        }

        internal IEnumerable<HatchFill> GroupMeshEntities(IGrouping<double, HatchFill> group)
        {
            return group;
        }

        /// <summary>
        /// True for either RegionProfile or HatchFill; IsProfile and IsSurface below each test one
        /// of the two types alone.
        /// </summary>
        internal bool IsCurveOrSurface(StructuralMember member)
        {
            return member is RegionProfile || member is HatchFill;
        }

        /// <summary>
        /// Reads CharacteristicLength without a null check, so a null member throws
        /// NullReferenceException.
        /// </summary>
        internal double ReadMeasure(StructuralMember member)
        {
            return member.CharacteristicLength;
        }

        internal IEnumerable<HatchFill> GroupFaceEntities(IGrouping<double, HatchFill> group)
        {
            return group;
        }

        /// <summary>
        /// The selector is created on the first call and stored in CachedRegionSelector by the
        /// null-coalescing assignment, so later calls reuse one delegate bound to Instance rather
        /// than to this object. Select is lazy: GetRegion runs only when the result is enumerated,
        /// once per entry on each enumeration. Enumerable.Select throws ArgumentNullException when
        /// hatch.Regions is null, which is exactly the condition HasRegionSource tests.
        /// </summary>
        internal IEnumerable<Region> SelectRegionsOfSurface(HatchFill hatch)
        {
            return Enumerable.Select<RegionEntry, Region>(hatch.Regions, CachedRegionSelector ?? (CachedRegionSelector = new Func<RegionEntry, Region>(Instance.ToRegion)));
        }

        /// <summary>
        /// Same body as ToPrimaryRegion; GetRegion is called afresh for each entry passed in.
        /// </summary>
        internal Region ToRegion(RegionEntry entry)
        {
            return entry.GetRegion();
        }

        internal IEnumerable<RegionProfile> GroupProfileEntities(IGrouping<double, RegionProfile> group)
        {
            return group;
        }

        internal IEnumerable<Region> ProfileRegions(RegionProfile profile)
        {
            return profile.sourceRegions;
        }

        /// <summary>
        /// Builds a new Region on every call, so two calls on the same curve give two distinct
        /// Region objects.
        /// </summary>
        internal Region WrapCurveAsRegion(ICurve curve)
        {
            return new Region(curve);
        }

        /// <summary>
        /// IsProfileItem and IsCurveItem run the same test; IsSurface, IsSurfaceItem and
        /// IsSurfaceItem2 likewise share the HatchFill test.
        /// </summary>
        internal bool IsProfile(StructuralMember member)
        {
            return member is RegionProfile;
        }

        internal bool IsSurface(StructuralMember member)
        {
            return member is HatchFill;
        }

        internal bool IsProfileItem(StructuralMember member)
        {
            return member is RegionProfile;
        }

        internal bool IsSurfaceItem(StructuralMember member)
        {
            return member is HatchFill;
        }

        /// <summary>
        /// The first two slots are always the constants 1 and 1.0; only the region and the offset
        /// come from the entry, each read once per call.
        /// </summary>
        internal ValueTuple<int, double, Region, double> CreateRegionTuple(RegionEntry entry)
        {
            return new ValueTuple<int, double, Region, double>(item1: 1, item2: 1.0, item3: entry.GetRegion(), item4: entry.GetOffset());
        }

        /// <summary>
        /// False for members that are not a RegionProfile and for profiles with skipCutting set; a
        /// profile with skipCutting false passes.
        /// </summary>
        internal bool IsVisibleProfile(StructuralMember member)
        {
            RegionProfile profile = member as RegionProfile;
            return profile != null && !profile.skipCutting;
        }

        internal double ReadProfileHeight(RegionProfile profile)
        {
            return profile.stepDepth;
        }

        /// <summary>
        /// Returns the double key a GroupBy produced, the value that GroupProfileEntities and its
        /// siblings discard.
        /// </summary>
        internal double ReadGroupKey(IGrouping<double, RegionProfile> group)
        {
            return group.Key;
        }

        /// <summary>
        /// Yields the region array half of a (profile, regions) pair; as a SelectMany selector it
        /// spreads each array's regions into one sequence and the profile is lost.
        /// </summary>
        internal IEnumerable<Region> ReadTupleRegions(ValueTuple<RegionProfile, Region[]> entry)
        {
            return entry.Item2;
        }

        /// <summary>
        /// Passes only an EdgeRef whose source is a LoadCaseElement and whose style kind is
        /// Dimension or Leader; GetStyle is called once per compared kind. IsDimensionOfType has
        /// the identical test, and IsAnnotationLabel and IsLabelOfType share the CompositeMember
        /// test.
        /// </summary>
        internal bool IsDimensionedAnnotation(object value)
        {
            EdgeRef edge = value as EdgeRef;
            return edge != null && edge.GetSource() is LoadCaseElement && (edge.GetStyle().Kind == EdgeStyleKind.Dimension || edge.GetStyle().Kind == EdgeStyleKind.Leader);
        }

        internal bool IsAnnotationLabel(object value)
        {
            return value is CompositeMember;
        }

        /// <summary>
        /// Members that are not a HatchFill fail. A hatch passes when its contour name differs from
        /// the fixed string StringDecoder returns for the given constant; string inequality
        /// compares by value, so a null name also passes.
        /// </summary>
        internal bool IsSurfaceWithBody(StructuralMember member)
        {
            HatchFill hatch = member as HatchFill;
            return hatch != null && hatch.GetContour().GetName() != StringDecoder.GetString(994825215);
        }

        internal Region ToPrimaryRegion(RegionEntry entry)
        {
            return entry.GetRegion();
        }

        internal bool IsDimensionOfType(object value)
        {
            EdgeRef edge = value as EdgeRef;
            return edge != null && edge.GetSource() is LoadCaseElement && (edge.GetStyle().Kind == EdgeStyleKind.Dimension || edge.GetStyle().Kind == EdgeStyleKind.Leader);
        }

        internal bool IsLabelOfType(object value)
        {
            return value is CompositeMember;
        }

        internal bool IsMeshItem(StructuralMember member)
        {
            return member is BoundedGeometryItem;
        }

        /// <summary>
        /// Checks only the runtime type of the owner: a null owner gives false, while a null
        /// bodySet throws NullReferenceException.
        /// </summary>
        internal bool IsBdssmOfType(Dialogs.BodySet bodySet)
        {
            return bodySet.GetOwner() is ConvertedValue;
        }

        /// <summary>
        /// Strictly positive: a third item of 0.0 fails here and passes HasZeroThird, while a
        /// negative value fails both. HasPositiveLength has the same body.
        /// </summary>
        internal bool HasPositiveThird(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item3 > 0.0;
        }

        internal double ReadThirdItem(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item3;
        }

        internal bool HasPositiveLength(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item3 > 0.0;
        }

        /// <summary>
        /// ReadSecondaryLength returns the same fourth item.
        /// </summary>
        internal double ReadFourthItem(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item4;
        }

        /// <summary>
        /// Exact comparison with no tolerance: 1E-12 fails, and -0.0 passes because it compares
        /// equal to 0.0.
        /// </summary>
        internal bool HasZeroThird(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item3 == 0.0;
        }

        internal double ReadSecondaryLength(ValueTuple<double, double, double, double> tuple)
        {
            return tuple.Item4;
        }

        /// <summary>
        /// GetPrimaryKey is called up to twice, once for each type test.
        /// </summary>
        internal bool IsTaggedQuad(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            // The member passes when its primary key is either an IFlaggedElement or an IPlaceholder.
            // Members that are not a DynamicValue return false.
            return value != null && (value.GetPrimaryKey() is IFlaggedElement || value.GetPrimaryKey() is IPlaceholder);
        }

        /// <summary>
        /// All four checks must hold, and the &amp;&amp; chain stops at the first failure, so
        /// IsCapped is not called when the primary key is not an AreaRef.
        /// </summary>
        internal bool IsClosedQuad(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.GetPrimaryKey() is AreaRef && value.IsCapped() && value.IsReversed;
        }

        /// <summary>
        /// Always returns a new point flattened onto Z = 0, e.g. (3, 4, 7) becomes (3, 4, 0).
        /// ToPlanarPoint, ToPlanarOrigin and ToPlanarFlat have the same body.
        /// </summary>
        internal Point3D ToPlanar(Point3D point)
        {
            return new Point3D(point.X, point.Y, 0.0);
        }

        internal bool IsTextEntity(StructuralMember member)
        {
            return member is PointSetEntity;
        }

        internal Point3D ToPlanarPoint(Point3D point)
        {
            return new Point3D(point.X, point.Y, 0.0);
        }

        /// <summary>
        /// Tests for an ITagged primary key, whereas IsTaggedQuad above accepts IFlaggedElement or
        /// IPlaceholder keys.
        /// </summary>
        internal bool IsQuadWithKind(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.GetPrimaryKey() is ITagged;
        }

        internal Point3D ToPlanarOrigin(Point3D point)
        {
            return new Point3D(point.X, point.Y, 0.0);
        }

        internal bool IsFaceEntity2(StructuralMember member)
        {
            return member is FramePlanItem;
        }

        /// <summary>
        /// Keeps Item1 and Items 4 to 6 of the seven-part tuple and drops Items 2, 3 and 7, which
        /// ReadSecondOfSeven, ReadThirdOfSeven and ReadSeventhOfSeven read separately. For (p, 1,
        /// 2, 3, 4, 5, 6) the result is (p, 3, 4, 5).
        /// </summary>
        internal ValueTuple<SegmentProfile, double, double, double> ProjectTupleFields(ValueTuple<SegmentProfile, double, double, double, double, double, double> tuple)
        {
            return new ValueTuple<SegmentProfile, double, double, double>(tuple.Item1, tuple.Item4, tuple.Item5, tuple.Item6);
        }

        internal double ReadSecondOfSeven(ValueTuple<SegmentProfile, double, double, double, double, double, double> tuple)
        {
            return tuple.Item2;
        }

        internal double ReadThirdOfSeven(ValueTuple<SegmentProfile, double, double, double, double, double, double> tuple)
        {
            return tuple.Item3;
        }

        internal double ReadSeventhOfSeven(ValueTuple<SegmentProfile, double, double, double, double, double, double> tuple)
        {
            return tuple.Item7;
        }

        /// <summary>
        /// Requires IsSymmetric and a strictly positive PlanLength; a symmetric item with
        /// PlanLength 0 fails.
        /// </summary>
        internal bool IsPositiveFace(StructuralMember member)
        {
            FramePlanItem item = member as FramePlanItem;
            return item != null && item.IsSymmetric && item.PlanLength > 0.0;
        }

        internal bool IsCurveItem(StructuralMember member)
        {
            return member is RegionProfile;
        }

        internal bool IsSurfaceItem2(StructuralMember member)
        {
            return member is HatchFill;
        }

        internal bool HasRegionSource(HatchFill hatch)
        {
            return hatch.Regions != null;
        }

        /// <summary>
        /// The Z comparison is exact, so a start Z of 2.0 against an end Z of 2.0000001 fails; the
        /// item also needs a non-null CurveSpec and HasDepth false. IsFaceWithDepth and
        /// IsFaceWithDepthFlag take the HasDepth true side.
        /// </summary>
        internal bool IsFlatFace(StructuralMember member)
        {
            FramePlanItem item = member as FramePlanItem;
            return item != null && item.CurveSpec != null && !item.HasDepth() && item.StartPoint.Z == item.EndPoint.Z;
        }

        internal bool IsFaceWithDepth(StructuralMember member)
        {
            FramePlanItem item = member as FramePlanItem;
            return item != null && item.HasDepth() && item.IsSymmetric;
        }

        /// <summary>
        /// Passes capped, symmetric DynamicValue members whose finish reports IsRootItem true;
        /// IsSolidNonEmpty below needs IsRootItem false plus an OffsetKind primary key, so the two
        /// tests split on that finish result.
        /// </summary>
        internal bool IsSolidCompound(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.IsCapped() && value.IsSymmetric && value.GetFinish().IsRootItem();
        }

        /// <summary>
        /// Needs both IsSingleLevel and IsSymmetric; HasVoidFace below accepts IsSingleLevel alone
        /// or IsMixed.
        /// </summary>
        internal bool IsSolidUnder(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.IsSingleLevel() && value.IsSymmetric;
        }

        internal double ReadFaceZ(FramePlanItem item)
        {
            return item.GetCenter().Z;
        }

        /// <summary>
        /// Uses only the first listed point; Enumerable.First throws InvalidOperationException when
        /// GetPointList yields nothing.
        /// </summary>
        internal double ReadFirstZ(DynamicValue value)
        {
            return Enumerable.First<Point3D>(value.GetPointList()).Z;
        }

        /// <summary>
        /// StartRegion may be null, which HasValue checks; SecondaryRegion and HasSecondaryRegion
        /// form the same pair for EndRegion.
        /// </summary>
        internal Region PrimaryRegion(FramePlanItem item)
        {
            return item.StartRegion;
        }

        internal bool HasValue(Region region)
        {
            return region != null;
        }

        internal Region SecondaryRegion(FramePlanItem item)
        {
            return item.EndRegion;
        }

        internal bool HasSecondaryRegion(Region region)
        {
            return region != null;
        }

        internal bool HasVoidFace(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && (value.IsSingleLevel() || value.IsMixed());
        }

        internal double ReadSegmentLength(Segment3D segment)
        {
            return segment.Length;
        }

        /// <summary>
        /// GetSamplePoints works on any StructuralMember, while GetSolidPoints needs a
        /// DynamicValue, which HasSolidPoints ensures together with IsCapped.
        /// </summary>
        internal IEnumerable<Point3D> GetPoints(StructuralMember member)
        {
            return member.GetSamplePoints();
        }

        internal bool HasSolidPoints(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.IsCapped();
        }

        internal IEnumerable<Point3D> GetSolidPoints(DynamicValue value)
        {
            return value.GetPointList();
        }

        /// <summary>
        /// ToTuple2D and FromTuple2D together drop Z: (1, 2, 9) becomes (1, 2) and then Point2D(1,
        /// 2). A value tuple compares element by element, so the pair can serve as an equality or
        /// grouping key for XY positions.
        /// </summary>
        internal ValueTuple<double, double> ToTuple2D(Point3D point)
        {
            return new ValueTuple<double, double>(point.X, point.Y);
        }

        internal Point2D FromTuple2D(ValueTuple<double, double> tuple)
        {
            return new Point2D(tuple.Item1, tuple.Item2);
        }

        /// <summary>
        /// The X and Y readers from here down are same-body variants for Point2D and Point3D; each
        /// returns the coordinate unchanged, with no rounding.
        /// </summary>
        internal double ReadX(Point2D point)
        {
            return point.X;
        }

        internal double ReadXCoordinate(Point2D point)
        {
            return point.X;
        }

        internal double ReadY(Point2D point)
        {
            return point.Y;
        }

        internal double ReadYCoordinate(Point2D point)
        {
            return point.Y;
        }

        internal double ReadPlanarX(Point3D point)
        {
            return point.X;
        }

        internal double ReadPlanarXCoordinate(Point3D point)
        {
            return point.X;
        }

        internal double ReadPlanarY(Point3D point)
        {
            return point.Y;
        }

        internal double ReadPlanarYCoordinate(Point3D point)
        {
            return point.Y;
        }

        internal double ReadOriginX(Point3D point)
        {
            return point.X;
        }

        internal double ReadOriginXCoordinate(Point3D point)
        {
            return point.X;
        }

        internal double ReadOriginY(Point3D point)
        {
            return point.Y;
        }

        internal double ReadOriginYCoordinate(Point3D point)
        {
            return point.Y;
        }

        /// <summary>
        /// Unlike the FramePlanItem tests above, GetPrimaryKey is called on the member without a
        /// cast, and the &amp;&amp; skips it when the member is not a FramePlanItem.
        /// </summary>
        internal bool IsFaceWithKind(StructuralMember member)
        {
            return member is FramePlanItem && member.GetPrimaryKey() is NodeMerger;
        }

        /// <summary>
        /// ReadCountA, ReadCountB and ReadCountC all call GetOrdinal, while ReadLengthB reads the
        /// Ordinal property instead.
        /// </summary>
        internal int ReadCountA(FrameAnalysis analysis)
        {
            return analysis.GetOrdinal();
        }

        internal int ReadCountB(FrameAnalysis analysis)
        {
            return analysis.GetOrdinal();
        }

        internal int ReadCountC(FrameAnalysis analysis)
        {
            return analysis.GetOrdinal();
        }

        internal bool IsSolidNonEmpty(StructuralMember member)
        {
            DynamicValue value = member as DynamicValue;
            return value != null && value.GetPrimaryKey() is OffsetKind && value.IsCapped() && !value.GetFinish().IsRootItem();
        }

        internal bool IsFaceWithDepthFlag(StructuralMember member)
        {
            FramePlanItem item = member as FramePlanItem;
            return item != null && item.HasDepth();
        }

        /// <summary>
        /// GetPolylineSegments returns the same GetOutlines result.
        /// </summary>
        internal IEnumerable<Point3D[]> GetPolylines(FramePlanItem item)
        {
            return item.GetOutlines();
        }

        internal IEnumerable<Point3D[]> GetPolylineSegments(FramePlanItem item)
        {
            return item.GetOutlines();
        }

        /// <summary>
        /// Takes only the first two doubles and drops Items 3 and 4 and the bool; a new two-element
        /// array is made on each call, so SelectMany over these yields two values per tuple.
        /// </summary>
        internal IEnumerable<double> ToDoubles(ValueTuple<double, double, double, double, bool> tuple)
        {
            return new double[] { tuple.Item1, tuple.Item2 };
        }

        /// <summary>
        /// Strict bound: a span of 4.999 passes and 5.0 fails.
        /// </summary>
        internal bool IsShortSpan(ValueTuple<int, double, int> tuple)
        {
            return tuple.Item2 < 5.0;
        }

        internal double ReadSpan(ValueTuple<int, double, int> tuple)
        {
            return tuple.Item2;
        }

        /// <summary>
        /// Elevation is read both here and in ReadLengthAAlt.
        /// </summary>
        internal double ReadLengthA(FrameAnalysis analysis)
        {
            return analysis.Elevation;
        }

        internal int ReadLengthB(FrameAnalysis analysis)
        {
            return analysis.Ordinal;
        }

        internal IEnumerable<ConnectionNode> GetDimensionItems(FrameAnalysis analysis)
        {
            return analysis.Fragments;
        }

        internal PointKey ReadAxnKey(ConnectionNode node)
        {
            return node.PointMarker;
        }

        /// <summary>
        /// GroupBy on ReadAxnKey followed by FirstAxn keeps the first node for each distinct
        /// PointMarker, since GroupBy keeps source order within a group. Groups from GroupBy always
        /// hold at least one element, so First does not throw there; an empty IGrouping would raise
        /// InvalidOperationException.
        /// </summary>
        internal ConnectionNode FirstAxn(IGrouping<PointKey, ConnectionNode> group)
        {
            return Enumerable.First(group);
        }

        internal PointKey ReadAxnKeyAlt(ConnectionNode node)
        {
            return node.PointMarker;
        }

        /// <summary>
        /// Exact test: 0.0 and -0.0 fail, while NaN passes because NaN != 0.0 is true.
        /// HasNonZeroFifthAlt repeats it.
        /// </summary>
        internal bool HasNonZeroFifth(ValueTuple<PointKey, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item5 != 0.0;
        }

        internal double ReadFirstDouble(ValueTuple<double, double> tuple)
        {
            return tuple.Item1;
        }

        internal double ReadMeg(FrameAnalysis analysis)
        {
            return analysis.Depth;
        }

        internal bool HasNonZeroFifthAlt(ValueTuple<PointKey, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item5 != 0.0;
        }

        /// <summary>
        /// Passes a FrameElement whose ends share X and Y exactly but differ in Z, e.g. start (0,
        /// 0, 0) and end (0, 0, 3); an end at (0.001, 0, 3) fails because no tolerance is used, and
        /// equal Z values fail too.
        /// </summary>
        internal bool IsAxfChanged(SolverBase solver)
        {
            FrameElement frame = solver as FrameElement;
            return frame != null && (frame.EndNode.Z != frame.StartNode.Z && frame.EndNode.X == frame.StartNode.X && frame.EndNode.Y == frame.StartNode.Y);
        }

        internal bool IsLo(SolverBase solver)
        {
            return solver is QuadShellElement;
        }

        internal IEnumerable<int> GetIntIndices(PowerLawLoad load)
        {
            return load.FlagValues;
        }

        internal double ReadLengthAAlt(FrameAnalysis analysis)
        {
            return analysis.Elevation;
        }

        /// <summary>
        /// IsAlc and IsAlcAlt share the Node2 test, as IsOpenAlc and IsOpenAlcAlt share the
        /// not-closed test.
        /// </summary>
        internal bool IsAlc(SolverBase solver)
        {
            return solver is Node2;
        }

        internal bool IsOpenAlc(SolverBase solver)
        {
            Node2 node = solver as Node2;
            return node != null && !node.IsClosed;
        }

        internal PointKey ReadAlcPou(Node2 node)
        {
            return node.Key;
        }

        internal bool IsOpenAlcAlt(SolverBase solver)
        {
            Node2 node = solver as Node2;
            return node != null && !node.IsClosed;
        }

        internal bool IsAlcAlt(SolverBase solver)
        {
            return solver is Node2;
        }

        internal PointKey ReadAlcPouAlt(Node2 node)
        {
            return node.Key;
        }

        /// <summary>
        /// Magnitude of the node's Key, not of its X and Y.
        /// </summary>
        internal double ReadAlcPouLength(Node2 node)
        {
            return node.Key.Magnitude();
        }

        /// <summary>
        /// Both conditions must hold: Weight strictly above zero, so 0 fails, and no Support
        /// assigned.
        /// </summary>
        internal bool HasPositiveAlcWithoutPoz(SolverBase solver)
        {
            Node2 node = solver as Node2;
            return node != null && node.Weight > 0.0 && node.Support == null;
        }

        /// <summary>
        /// Guard for BuildFaceIndexes: Anchor must exist and all three DOF sets must be non-empty.
        /// </summary>
        internal bool HasFaceRegions(ElementGroup2 group)
        {
            return group.Anchor != null && !group.Anchor.DofUX.IsEmpty && !group.Anchor.DofUY.IsEmpty && !group.Anchor.DofRZ.IsEmpty;
        }

        /// <summary>
        /// Concatenates the column indices of Anchor.members at positions 0, 1 and 5 and removes
        /// repeats, e.g. {2, 3}, {3, 4} and {9, 2} give 2, 3, 4 and 9 once each. Anchor must be
        /// non-null and members must reach index 5, or the call throws; the group itself is paired
        /// with the array unchanged.
        /// </summary>
        internal ValueTuple<ElementGroup2, int[]> BuildFaceIndexes(ElementGroup2 group)
        {
            return new ValueTuple<ElementGroup2, int[]>(group, Enumerable.ToArray<int>(Enumerable.Distinct<int>(Enumerable.Concat<int>(Enumerable.Concat<int>(group.Anchor.members[0].GetColumnIndices(), group.Anchor.members[1].GetColumnIndices()), group.Anchor.members[5].GetColumnIndices()))));
        }

        /// <summary>
        /// Negation of the Node2 test, so a null solver gives true.
        /// </summary>
        internal bool IsNotNode(SolverBase solver)
        {
            return !(solver is Node2);
        }

        /// <summary>
        /// Direct cast: a non-Assignment value throws InvalidCastException, and null casts to null
        /// and then throws NullReferenceException at GetName. ReadNameB is identical.
        /// </summary>
        internal string ReadNameA(object value)
        {
            return ((Assignment)value).GetName();
        }

        internal string ReadNameB(object value)
        {
            return ((Assignment)value).GetName();
        }

        internal IEnumerable<Node2> GetAlcItems(SolverBase solver)
        {
            return solver.GetTargets();
        }

        internal double ReadAlcPos(Node2 node)
        {
            return node.Y;
        }

        internal double ReadAlcPor(Node2 node)
        {
            return node.X;
        }

        /// <summary>
        /// As an ascending sort key, -Y orders nodes by descending Y: Y values 1, 5, 3 give keys
        /// -1, -5, -3 and the order 5, 3, 1. NegativeAlcPor does the same for X.
        /// </summary>
        internal double NegativeAlcPos(Node2 node)
        {
            return -node.Y;
        }

        internal double ReadAlcPorAlt(Node2 node)
        {
            return node.X;
        }

        internal double ReadAlcPorB(Node2 node)
        {
            return node.X;
        }

        internal double ReadAlcPosB(Node2 node)
        {
            return node.Y;
        }

        internal double NegativeAlcPor(Node2 node)
        {
            return -node.X;
        }

        internal double ReadAlcPosC(Node2 node)
        {
            return node.Y;
        }

        /// <summary>
        /// Reads only Item1 of LengthLabel; ReadMdtFirst does the same with ScaleLabel.
        /// </summary>
        internal double ReadMdsFirst(FrameAnalysis analysis)
        {
            return analysis.LengthLabel.Item1;
        }

        internal double ReadMdtFirst(FrameAnalysis analysis)
        {
            return analysis.ScaleLabel.Item1;
        }

        /// <summary>
        /// Inputs that are not a TermAssignment, including null, give false.
        /// </summary>
        internal bool HasNonNullMember(Assignment assignment)
        {
            TermAssignment terms = assignment as TermAssignment;
            return terms != null && terms.LeadingTerms != null;
        }

        internal bool IsSpecialKind(BaseNode node)
        {
            return node is Accessor;
        }

        /// <summary>
        /// Its (value, index) shape matches Select's indexed overload, so each value keeps its
        /// original position through later filtering with IsNearZero and reading with ReadIntItem.
        /// </summary>
        internal ValueTuple<double, int> MakeDoubleInt(double value, int index)
        {
            return new ValueTuple<double, int>(value, index);
        }

        /// <summary>
        /// Strict bound on the absolute value: -5E-07 passes and exactly 1E-06 fails.
        /// </summary>
        internal bool IsNearZero(ValueTuple<double, int> tuple)
        {
            return Math.Abs(tuple.Item1) < 1E-06;
        }

        internal int ReadIntItem(ValueTuple<double, int> tuple)
        {
            return tuple.Item2;
        }

        internal int ReadXdg(WeightedNode node)
        {
            return node.ColumnIndex;
        }

        /// <summary>
        /// Rounds Item1 to three decimals with Math.Round's default rounding of midpoints to even,
        /// e.g. 2.71828 becomes 2.718; the other items are ignored.
        /// </summary>
        internal double RoundFirst(ValueTuple<double, double, Vector<double>> tuple)
        {
            return Math.Round(tuple.Item1, 3);
        }

        /// <summary>
        /// Each step narrows further: a FrameElement that is not shear flexible, whose
        /// solverSettings is a FramePlanItem, whose primary key is a NodeMerger. Failing any step
        /// falls through to false.
        /// </summary>
        internal bool IsWrappedPlanar(SolverBase solver)
        {
            FrameElement frame = solver as FrameElement;
            if (frame != null && !frame.IsShearFlexible)
            {
                FramePlanItem item = frame.solverSettings as FramePlanItem;
                if (item != null)
                {
                    return item.GetPrimaryKey() is NodeMerger;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the column's IsActive counts and the string key is ignored; HasAqpgEntry does the
        /// same. A null Value throws.
        /// </summary>
        internal bool HasAqpg(KeyValuePair<string, Column> entry)
        {
            return entry.Value.IsActive();
        }

        internal bool HasAqpgEntry(KeyValuePair<string, Column> entry)
        {
            return entry.Value.IsActive();
        }

        internal Point3D ToPlanarFlat(Point3D point)
        {
            return new Point3D(point.X, point.Y, 0.0);
        }

        /// <summary>
        /// ReadItem4Tuple, ReadItem5Tuple and ReadItem6Tuple read the three measures that
        /// DropTupleMeasures strips off.
        /// </summary>
        internal double ReadItem4Tuple(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item4;
        }

        internal double ReadItem5Tuple(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item5;
        }

        internal double ReadItem6Tuple(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item6;
        }

        /// <summary>
        /// The three-part key compares element by element with each type's default equality, so
        /// tuples fall in one group only when FrameAnalysis, Bucket and LoadPattern all match.
        /// DropTupleMeasuresAlt builds the same key.
        /// </summary>
        internal ValueTuple<FrameAnalysis, Bucket, LoadPattern> DropTupleMeasures(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return new ValueTuple<FrameAnalysis, Bucket, LoadPattern>(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        /// <summary>
        /// Names the group by its LoadPattern only, so groups that differ just in FrameAnalysis or
        /// Bucket share one name.
        /// </summary>
        internal string NameOfGroup(IGrouping<ValueTuple<FrameAnalysis, Bucket, LoadPattern>, ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double>> group)
        {
            return group.Key.Item3.Name;
        }

        internal ValueTuple<FrameAnalysis, Bucket, LoadPattern> DropTupleMeasuresAlt(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return new ValueTuple<FrameAnalysis, Bucket, LoadPattern>(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        internal string NameOfGroupAlt(IGrouping<ValueTuple<FrameAnalysis, Bucket, LoadPattern>, ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double>> group)
        {
            return group.Key.Item3.Name;
        }

        internal double ReadItem5Alt(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item5;
        }

        internal double ReadItem6Alt(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double, double, double> tuple)
        {
            return tuple.Item6;
        }

        /// <summary>
        /// Same naming as NameOfGroup for groups of four-part tuples, whose single measure
        /// ReadItem4Alt reads.
        /// </summary>
        internal string NameOfGroupB(IGrouping<ValueTuple<FrameAnalysis, Bucket, LoadPattern>, ValueTuple<FrameAnalysis, Bucket, LoadPattern, double>> group)
        {
            return group.Key.Item3.Name;
        }

        internal double ReadItem4Alt(ValueTuple<FrameAnalysis, Bucket, LoadPattern, double> tuple)
        {
            return tuple.Item4;
        }

        /// <summary>
        /// The eight-part tuple keeps its last element in Rest. The key keeps Items 1 to 5 and
        /// Item7 and drops Item6 and the Rest entry, which ReadItem6Face and ReadRestFirst read.
        /// </summary>
        internal ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double> ProjectFaceTuple(ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> tuple)
        {
            return new ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double>(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item7);
        }

        /// <summary>
        /// The group name comes from the LoadCaseElement in slot 2, not from the three strings.
        /// </summary>
        internal string NameOfFaceGroup(IGrouping<ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double>, ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>>> group)
        {
            return group.Key.Item2.GetName();
        }

        internal double ReadItem6Face(ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> tuple)
        {
            return tuple.Item6;
        }

        internal NamedItem ReadRestFirst(ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> tuple)
        {
            return tuple.Rest.Item1;
        }

        /// <summary>
        /// Five-part key from the seven-part tuple; the double and the NamedItem stay out of it.
        /// </summary>
        internal ValueTuple<FramePlanItem, LoadCaseElement, string, string, string> ProjectFaceTupleB(ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> tuple)
        {
            return new ValueTuple<FramePlanItem, LoadCaseElement, string, string, string>(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5);
        }

        internal string NameOfFaceGroupB(IGrouping<ValueTuple<FramePlanItem, LoadCaseElement, string, string, string>, ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem>> group)
        {
            return group.Key.Item2.GetName();
        }

        /// <summary>
        /// The double in slot 3 is left out of the key and the string in slot 4 moves to slot 3;
        /// ReadAlpMeasure reads the dropped double.
        /// </summary>
        internal ValueTuple<FramePlanItem, LoadCaseElement, string> ProjectAlpTuple(ValueTuple<FramePlanItem, LoadCaseElement, double, string> tuple)
        {
            return new ValueTuple<FramePlanItem, LoadCaseElement, string>(tuple.Item1, tuple.Item2, tuple.Item4);
        }

        internal string NameOfAlpGroup(IGrouping<ValueTuple<FramePlanItem, LoadCaseElement, string>, ValueTuple<FramePlanItem, LoadCaseElement, double, string>> group)
        {
            return group.Key.Item2.GetName();
        }

        internal double ReadAlpMeasure(ValueTuple<FramePlanItem, LoadCaseElement, double, string> tuple)
        {
            return tuple.Item3;
        }

        /// <summary>
        /// The Ky, So and Qu helpers share one pattern: the first three items form the key, Item4
        /// is the measure and Item5 the NamedItem tail.
        /// </summary>
        internal ValueTuple<RegionProfile, LoadCaseElement, string> ProjectKyTuple(ValueTuple<RegionProfile, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return new ValueTuple<RegionProfile, LoadCaseElement, string>(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        internal NamedItem ReadKyTail(ValueTuple<RegionProfile, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item5;
        }

        internal ValueTuple<HatchFill, LoadCaseElement, string> ProjectSoTuple(ValueTuple<HatchFill, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return new ValueTuple<HatchFill, LoadCaseElement, string>(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        internal string NameOfSoGroup(IGrouping<ValueTuple<HatchFill, LoadCaseElement, string>, ValueTuple<HatchFill, LoadCaseElement, string, double, NamedItem, double>> group)
        {
            return group.Key.Item2.GetName();
        }

        internal double ReadSoLength(ValueTuple<HatchFill, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item4;
        }

        internal NamedItem ReadSoTail(ValueTuple<HatchFill, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item5;
        }

        internal ValueTuple<DynamicValue, LoadCaseElement, string> ProjectQuTuple(ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return new ValueTuple<DynamicValue, LoadCaseElement, string>(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        internal double ReadQuLength(ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item4;
        }

        /// <summary>
        /// Runtime type test on the tail, so a null tail gives false; ReadQuTail and ReadQuTailAlt
        /// return the tail unchanged.
        /// </summary>
        internal bool HasVpTail(ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item5 is Exposure;
        }

        internal NamedItem ReadQuTail(ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item5;
        }

        internal NamedItem ReadQuTailAlt(ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> tuple)
        {
            return tuple.Item5;
        }
    }
}
