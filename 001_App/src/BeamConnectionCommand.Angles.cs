/*
 * Computes signed angles between plan-view segments of structural nodes that meet at a shared
 * endpoint, and supplies the predicates and selectors used to filter those candidates. Node
 * endpoints become Segment2D values on a given storey through ComputeOffsetX/Y with
 * PrilaFens.WinMain.ApplyReshapers. Matcher classes then test whether a candidate touches the
 * reference segment's start or end within 0.01 and pair it with its angle from ComputeSignedAngle.
 * The resulting tuples carry the node, whether its direction was reversed, the angle and the
 * segment, and AngleFilters sorts them into angle bands. Neighbor predicates relate nodes through
 * reference identity of source info and of the cached head of their start endpoint.
 */
using System;
using System.Linq;

internal sealed partial class BeamConnectionCommand : ToolBase
{
    /// <summary>
    /// Returns the signed angle from the direction of first to the direction of second, each taken
    /// from Tan() and normalized before SignedAngleBetween. When reverseSecond is true, second is
    /// rebuilt with its endpoints swapped, so its direction turns by half a turn. For example, with
    /// first along (1,0), a second along (0,1) and its reverse along (0,-1) give angles of equal
    /// size and opposite sign. The reassignment is local to this call, so the caller's segment is
    /// not replaced.
    /// </summary>
    private double ComputeSignedAngle(devDept.Geometry.Segment2D first, devDept.Geometry.Segment2D second, bool reverseSecond)
    {
        if (reverseSecond) { second = new devDept.Geometry.Segment2D(second.P1, second.P0); }
        devDept.Geometry.Vector2D firstDirection = first.Tan();
        devDept.Geometry.Vector2D secondDirection = second.Tan();
        firstDirection.Normalize();
        secondDirection.Normalize();
        return devDept.Geometry.Vector2D.SignedAngleBetween(firstDirection, secondDirection);
    }

    /// <summary>
    /// Holds one node and tests whether a frame's spec lists that node's source info among its
    /// cached children.
    /// </summary>
    private sealed class ElementCandidate
    {
        /// <summary>
        /// Node whose GetSourceInfo result ContainsTarget looks up.
        /// </summary>
        public NodeMerger target;

        /// <summary>
        /// The membership test is done with object Contains, so it relies on the reference or
        /// equality semantics of what GetSourceInfo returns.
        /// </summary>
        internal bool ContainsTarget(FrameAnalysis frame)
        {
            return frame.Spec.GetChildrenCache().Contains<object>(target.GetSourceInfo());
        }
    }

    /// <summary>
    /// Matches candidate nodes against a reference segment on one storey. BuildEntryWithSegment or
    /// BuildEntryForSegment turns a node into a (node, segment) pair. Each of the four match
    /// predicates tests one pairing of endpoints, and the angle method after it builds the (node,
    /// reversed, angle, segment) tuple. Reversal is chosen so that the candidate's direction always
    /// points away from the shared point: start-to-start and end-to-start keep it, while
    /// start-to-end and end-to-end swap it.
    /// </summary>
    private sealed class ConnectionMatcher
    {
        /// <summary>
        /// Storey on which node endpoints are evaluated when segments are built.
        /// </summary>
        public FrameAnalysis Storey;
        /// <summary>
        /// Segment whose P0 and P1 the match predicates compare against; the angle calls never
        /// reverse its direction.
        /// </summary>
        public devDept.Geometry.Segment2D Reference;
        /// <summary>
        /// Gives access to the command instance through Context.owner, which is needed to call
        /// ComputeSignedAngle.
        /// </summary>
        public NearestSelection Owner;

        /// <summary>
        /// The segment is built with P0 from GetStartEndpoint and P1 from GetEndEndpoint, both evaluated on Storey with
        /// reshapers applied. Every endpoint test below depends on that orientation.
        /// </summary>
        internal (NodeMerger, devDept.Geometry.Segment2D) BuildEntryWithSegment(NodeMerger node)
        {
            // Start endpoint gives P0 and end endpoint gives P1, so Tan() on this segment points
            // from start to end.
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }

        internal bool StartPointMatches((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Start-to-start: true when Reference.P0 and the candidate's P0 are near within the
            // 0.01 tolerance passed to AreNear2D.
            return AnnotationToolCommand.AreNear2D(Reference.P0, entry.Item2.P0, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) AngleAtStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Follows StartPointMatches: the candidate already leaves the shared point from its
            // P0, so it is not reversed and false is recorded.
            return (entry.Item1, false, Owner.Context.owner.ComputeSignedAngle(Reference, entry.Item2, false), entry.Item2);
        }

        internal bool StartMatchesEnd((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Start-to-end: the candidate's P1 lies at Reference.P0.
            return AnnotationToolCommand.AreNear2D(Reference.P0, entry.Item2.P1, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) ReversedAngleAtStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Follows StartMatchesEnd: the candidate reaches the shared point at its P1, so it is
            // reversed to point away from it. True is stored so that later steps know the angle
            // belongs to the flipped direction.
            return (entry.Item1, true, Owner.Context.owner.ComputeSignedAngle(Reference, entry.Item2, true), entry.Item2);
        }

        internal bool EndPointMatches((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // End-to-start: Reference.P1 is compared with the candidate's P0.
            return AnnotationToolCommand.AreNear2D(Reference.P1, entry.Item2.P0, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) AngleAtEnd((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Same computation as AngleAtStart; only the predicate it follows differs.
            return (entry.Item1, false, Owner.Context.owner.ComputeSignedAngle(Reference, entry.Item2, false), entry.Item2);
        }

        internal bool EndMatchesEnd((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // End-to-end: both P1 points coincide within 0.01.
            return AnnotationToolCommand.AreNear2D(Reference.P1, entry.Item2.P1, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) ReversedAngleAtEnd((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Same computation as ReversedAngleAtStart, used after EndMatchesEnd.
            return (entry.Item1, true, Owner.Context.owner.ComputeSignedAngle(Reference, entry.Item2, true), entry.Item2);
        }

        internal (NodeMerger, devDept.Geometry.Segment2D) BuildEntryForSegment(NodeMerger node)
        {
            // Builds the same segment as BuildEntryWithSegment, from the same storey and reshaper
            // setting.
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }
    }

    /// <summary>
    /// Pairs an anchor node with a model context. It offers predicates for frames that list the
    /// anchor and for other nodes that share the cached head of its start endpoint.
    /// </summary>
    private sealed class NearestSelection
    {
        public NodeMerger Anchor;
        /// <summary>
        /// Context supplies both entity, whose source info IsNeighborOnSameFloor compares against,
        /// and owner, which ConnectionMatcher uses to reach ComputeSignedAngle.
        /// </summary>
        public ModelContext Context;

        internal bool IsInSameGroup(FrameAnalysis frame)
        {
            // Membership uses object Contains on the frame spec's cached children, so a frame
            // whose cache lacks the anchor's source info yields false.
            return frame.Spec.GetChildrenCache().Contains<object>(Anchor.GetSourceInfo());
        }

        /// <summary>
        /// The anchor itself is excluded by reference identity. The floor is compared against
        /// Context.entity's GetSourceInfo, not the anchor's. A candidate must also share the anchor's
        /// GetStartEndpoint().GetCachedHead() object.
        /// </summary>
        internal bool IsNeighborOnSameFloor(NodeMerger node)
        {
            // All three tests use reference identity, so equal but distinct objects never match.
            return !ReferenceEquals(node, Anchor)
                && ReferenceEquals(node.GetSourceInfo(), Context.entity.GetSourceInfo())
                && ReferenceEquals(node.GetStartEndpoint().GetCachedHead(), Anchor.GetStartEndpoint().GetCachedHead());
        }

        internal bool IsNeighborOnSameLine(NodeMerger node)
        {
            // Looser than IsNeighborOnSameFloor: any other node whose start endpoint has the same
            // cached head object qualifies, whatever its source info.
            return !ReferenceEquals(node, Anchor)
                && ReferenceEquals(node.GetStartEndpoint().GetCachedHead(), Anchor.GetStartEndpoint().GetCachedHead());
        }
    }

    /// <summary>
    /// Builds (node, segment) pairs on a storey and carries the resolver whose owner
    /// EndpointConnector uses for angle computation.
    /// </summary>
    private sealed class ElementConnection
    {
        /// <summary>
        /// Storey used by every MakeSegment method to evaluate endpoint offsets.
        /// </summary>
        public FrameAnalysis Storey;
        /// <summary>
        /// Its owner field is the route EndpointConnector takes to ComputeSignedAngle.
        /// </summary>
        public ElementHost Resolver;
        /// <summary>
        /// Typed like the MakeSegment methods, so any of them can be held here as a delegate.
        /// </summary>
        public Func<NodeMerger, (NodeMerger, devDept.Geometry.Segment2D)> StartPointSelector;
        public Func<NodeMerger, (NodeMerger, devDept.Geometry.Segment2D)> EndPointSelector;

        /// <summary>
        /// All four builders here produce identical segments, P0 from GetStartEndpoint and P1 from GetEndEndpoint. Their
        /// names do not change the geometry.
        /// </summary>
        internal (NodeMerger, devDept.Geometry.Segment2D) MakeSegmentFromStarts(NodeMerger node)
        {
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }

        internal (NodeMerger, devDept.Geometry.Segment2D) MakeSegmentFromStartEnds(NodeMerger node)
        {
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }

        internal (NodeMerger, devDept.Geometry.Segment2D) MakeSegmentFromEndStarts(NodeMerger node)
        {
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }

        internal (NodeMerger, devDept.Geometry.Segment2D) MakeSegmentFromEnds(NodeMerger node)
        {
            return (node, new devDept.Geometry.Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(Storey, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(Storey, PrilaFens.WinMain.ApplyReshapers)));
        }
    }

    /// <summary>
    /// Same shape as NearestSelection, but its floor test uses the anchor's own source info.
    /// </summary>
    private sealed class ConnectionCandidate
    {
        public NodeMerger Anchor;
        public ModelContext Context;

        internal bool IsMemberOfGroup(FrameAnalysis frame)
        {
            return frame.Spec.GetChildrenCache().Contains<object>(Anchor.GetSourceInfo());
        }

        /// <summary>
        /// This differs from NearestSelection.IsNeighborOnSameFloor because it compares against
        /// Anchor.GetSourceInfo() rather than the context entity's.
        /// </summary>
        internal bool IsSameFloorNeighbor(NodeMerger node)
        {
            // A node passes only if it is not the anchor and it shares both the source info object
            // and the start endpoint's cached head object with the anchor.
            return !ReferenceEquals(node, Anchor)
                && ReferenceEquals(node.GetSourceInfo(), Anchor.GetSourceInfo())
                && ReferenceEquals(node.GetStartEndpoint().GetCachedHead(), Anchor.GetStartEndpoint().GetCachedHead());
        }

        internal bool IsSameLineNeighbor(NodeMerger node)
        {
            // Drops the source-info test, so nodes from other sources still count when their start
            // endpoints share the anchor's cached head.
            return !ReferenceEquals(node, Anchor)
                && ReferenceEquals(node.GetStartEndpoint().GetCachedHead(), Anchor.GetStartEndpoint().GetCachedHead());
        }
    }

    /// <summary>
    /// Holds predicates and selectors over node entries and scene items, plus static slots for
    /// delegates. Angle predicates test the angle item of the (node, reversed, angle, segment)
    /// tuples against open bands between π/4 and 3π/4 of either sign. Selectors return that angle
    /// unchanged.
    /// </summary>
    [Serializable]
    private sealed class AngleFilters
    {
        /// <summary>
        /// These static delegate slots start null. Each type matches one of the instance methods
        /// below, so a delegate bound to Shared fits it.
        /// </summary>
        public static Func<object, bool> CachedObjectTest;
        public static Func<SceneObject, bool> CachedItemTestA;
        public static Func<StoryInfo, BuildingElement> CachedStoryGetterA;
        public static Func<SceneObject, bool> CachedItemTestB;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest1;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead1;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest2;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead2;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest3;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead3;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest4;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead4;
        public static Func<SceneObject, bool> CachedItemTestC;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest5;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead5;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest6;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead6;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest7;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead7;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest8;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead8;
        public static Func<StructuralMember, SceneObject> CachedLevelSelector;
        public static Func<SceneObject, bool> CachedItemTestD;
        public static Func<StoryInfo, BuildingElement> CachedStoryGetterB;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest9;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead9;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest10;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead10;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest11;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead11;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest12;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead12;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest13;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead13;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest14;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead14;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest15;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead15;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), bool> CachedRangeTest16;
        public static Func<(NodeMerger, bool, double, devDept.Geometry.Segment2D), double> CachedAngleRead16;

        /// <summary>
        /// Single instance through which the instance methods can be bound; the class keeps no
        /// instance fields.
        /// </summary>
        public static readonly AngleFilters Shared = new AngleFilters();

        internal bool IsActiveFrameObject(object item)
        {
            // A null item or one that is not a NodeMerger yields false without calling HasSameKey.
            return item is NodeMerger node && node.HasSameKey();
        }

        internal bool IsActiveItem(SceneObject item)
        {
            return item is NodeMerger node && node.HasSameKey();
        }

        internal BuildingElement GetStoryOf(StoryInfo story)
        {
            // Returns the story's GetOwnerNode result.
            return story.GetOwnerNode();
        }

        internal bool IsActiveNode(SceneObject item)
        {
            // Same test as IsActiveItem.
            return item is NodeMerger node && node.HasSameKey();
        }

        internal bool IsInPositiveDiagonal((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            // Open band from π/4 to 3π/4, about 0.785 to 2.356. An angle of π/2 ≈ 1.571 passes,
            // while exactly π/4 or 3π/4 fails, and so does NaN.
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal double ReadAngleA((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            // Returns the stored angle unchanged, for use as a numeric key.
            return entry.Item3;
        }

        internal bool IsInNegativeDiagonal((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            // Mirror band from -3π/4 to -π/4. For example, -1.571 passes while -0.5 or -2.5 fails,
            // so an angle whose size is at most π/4 or at least 3π/4 falls in neither band.
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        internal double ReadAngleB((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal double ReadAngleC((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInPositiveDiagonalB((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            // Same band as IsInPositiveDiagonal.
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal double ReadAngleD((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInNegativeDiagonalB((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            // Same band as IsInNegativeDiagonal.
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        internal double ReadAngleE((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInNegativeDiagonalC((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        internal double ReadAngleF((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal SceneObject GetLevelOf(StructuralMember member)
        {
            // Returns the member's GetPrimaryKey result as a SceneObject.
            return member.GetPrimaryKey();
        }

        internal bool IsActiveItemB(SceneObject item)
        {
            // Same NodeMerger and HasSameKey test as IsActiveItem.
            return item is NodeMerger node && node.HasSameKey();
        }

        internal bool IsInPositiveDiagonalC((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal bool IsInNegativeDiagonalD((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        internal double ReadAngleG((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInPositiveDiagonalD((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal double ReadAngleH((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInNegativeDiagonalE((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        internal double ReadAngleI((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInPositiveDiagonalE((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal double ReadAngleJ((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal bool IsInNegativeDiagonalF((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 < -0.7853981633974483 && entry.Item3 > -2.356194490192345;
        }

        /// <summary>
        /// Every positive-band predicate here uses the same bounds, and so does every negative-band
        /// one. A change to a band must be repeated in each variant to keep them in step.
        /// </summary>
        internal bool IsInPositiveDiagonalF((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3 > 0.7853981633974483 && entry.Item3 < 2.356194490192345;
        }

        internal double ReadAngleK((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }

        internal double ReadAngleL((NodeMerger, bool, double, devDept.Geometry.Segment2D) entry)
        {
            return entry.Item3;
        }
    }

    private sealed partial class EndpointConnector
    {
        /// <summary>
        /// Reference segment that the predicates compare against; it is not reversed when angles
        /// are computed.
        /// </summary>
        public devDept.Geometry.Segment2D Reference;
        /// <summary>
        /// Supplies Resolver.owner, the command instance used to call ComputeSignedAngle.
        /// </summary>
        public ElementConnection Builder;

        internal bool StartMatchesStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // Start-to-start within 0.01, as in ConnectionMatcher.StartPointMatches.
            return AnnotationToolCommand.AreNear2D(Reference.P0, entry.Item2.P0, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) AngleAtStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // No reversal: the candidate already leaves the shared point from its P0.
            return (entry.Item1, false, Builder.Resolver.owner.ComputeSignedAngle(Reference, entry.Item2, false), entry.Item2);
        }

        internal bool StartMatchesEnd((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // True when the candidate ends at Reference.P0.
            return AnnotationToolCommand.AreNear2D(Reference.P0, entry.Item2.P1, 0.01);
        }

        internal (NodeMerger, bool, double, devDept.Geometry.Segment2D) ReversedAngleAtStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // The candidate is reversed so that its direction points away from Reference.P0, and
            // true is recorded in the tuple.
            return (entry.Item1, true, Builder.Resolver.owner.ComputeSignedAngle(Reference, entry.Item2, true), entry.Item2);
        }

        internal bool EndMatchesStart((NodeMerger, devDept.Geometry.Segment2D) entry)
        {
            // End-to-start: Reference.P1 is compared with the candidate's P0, within 0.01.
            return AnnotationToolCommand.AreNear2D(Reference.P1, entry.Item2.P0, 0.01);
        }
    }
}
