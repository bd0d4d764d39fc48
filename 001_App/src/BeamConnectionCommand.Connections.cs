/*
 * Provides small holder classes whose methods act as LINQ predicates and selectors for finding
 * nodes that meet at segment endpoints. A node becomes a (node, Segment2D) pair built from its
 * offset endpoints. Predicates test whether an end of a reference segment lies within 0.01 of an
 * end of the candidate's segment. Builders turn a matching pair into a (node, flag, signed angle,
 * segment) tuple through ComputeSignedAngle on the owning BeamConnectionCommand. Other holders
 * filter nodes by kind and sub-kind references or by membership in the analysis spec, and every
 * holder reads its fields on each call, so they must be set before its methods run.
 */
using System;
using System.Linq;
using devDept.Geometry;

internal sealed partial class BeamConnectionCommand : ToolBase
{
    private sealed partial class EndpointConnector
    {
        /// <summary>
        /// Tags the pair with flag false and the signed angle from Reference to the pair's segment,
        /// passing the same false to ComputeSignedAngle on the command reached through
        /// Builder.Resolver.owner.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) AddMidpointHit((NodeMerger, Segment2D) item)
        {
            return (item.Item1, false, Builder.Resolver.owner.ComputeSignedAngle(Reference, item.Item2, false), item.Item2);
        }

        /// <summary>
        /// Compares the P1 ends of both segments, Reference.P1 against the pair's P1, with
        /// tolerance 0.01.
        /// </summary>
        internal bool IsStartMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(Reference.P1, item.Item2.P1, 0.01);
        }

        /// <summary>
        /// Same tuple as AddMidpointHit but with flag true, which also selects the true variant of
        /// ComputeSignedAngle.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) AddEndHit((NodeMerger, Segment2D) item)
        {
            return (item.Item1, true, Builder.Resolver.owner.ComputeSignedAngle(Reference, item.Item2, true), item.Item2);
        }
    }

    /// <summary>
    /// Holds one entity and builds the predicates used to filter other nodes against it. Kind is
    /// compared through GetSourceInfo() and sub-kind through GetStartEndpoint().GetCachedHead(), both by reference.
    /// </summary>
    private sealed class ElementHost
    {
        /// <summary>
        /// The reference node that every predicate in this class compares against.
        /// </summary>
        public NodeMerger entity;
        public BeamConnectionCommand owner;
        public Func<NodeMerger, bool> EntityPredicate;
        public Func<NodeMerger, bool> SameTypePredicate;
        public Func<NodeMerger, bool> ConnectedPredicate;

        /// <summary>
        /// True only when the spec's asct() set contains this entity's GetSourceInfo() value.
        /// </summary>
        internal bool HasMatchingKind(FrameAnalysis analysis)
        {
            // Membership goes through Contains on the spec's GetChildrenCache() result, so it uses
            // equality rather than the ReferenceEquals tests the other predicates apply.
            return analysis.Spec.GetChildrenCache().Contains<object>(entity.GetSourceInfo());
        }

        /// <summary>
        /// Excludes the entity itself, then requires both GetSourceInfo() and GetStartEndpoint().GetCachedHead() to be the same
        /// references as the entity's.
        /// </summary>
        internal bool IsOtherSameKindAndSubKind(NodeMerger other)
        {
            return !ReferenceEquals(other, entity)
                && ReferenceEquals(other.GetSourceInfo(), entity.GetSourceInfo())
                && ReferenceEquals(other.GetStartEndpoint().GetCachedHead(), entity.GetStartEndpoint().GetCachedHead());
        }

        /// <summary>
        /// Has no self-exclusion, so the entity itself passes, unlike the Other predicates.
        /// </summary>
        internal bool IsSameKind(NodeMerger other)
        {
            return ReferenceEquals(other.GetSourceInfo(), entity.GetSourceInfo());
        }

        /// <summary>
        /// Ignores GetSourceInfo(); only the GetStartEndpoint().GetCachedHead() reference and non-identity count.
        /// </summary>
        internal bool IsOtherSubKind(NodeMerger other)
        {
            return !ReferenceEquals(other, entity)
                && ReferenceEquals(other.GetStartEndpoint().GetCachedHead(), entity.GetStartEndpoint().GetCachedHead());
        }

        /// <summary>
        /// Applies the same three tests as IsOtherSameKindAndSubKind, in the same order.
        /// </summary>
        internal bool IsOtherSameKindAndSubKindCheck(NodeMerger other)
        {
            return !ReferenceEquals(other, entity)
                && ReferenceEquals(other.GetSourceInfo(), entity.GetSourceInfo())
                && ReferenceEquals(other.GetStartEndpoint().GetCachedHead(), entity.GetStartEndpoint().GetCachedHead());
        }

        /// <summary>
        /// Same single GetSourceInfo() reference test as IsSameKind, so the entity itself also
        /// passes.
        /// </summary>
        internal bool IsSameKindCheck(NodeMerger other)
        {
            return ReferenceEquals(other.GetSourceInfo(), entity.GetSourceInfo());
        }

        /// <summary>
        /// Same test as IsOtherSubKind.
        /// </summary>
        internal bool IsOtherSubKindCheck(NodeMerger other)
        {
            return !ReferenceEquals(other, entity)
                && ReferenceEquals(other.GetStartEndpoint().GetCachedHead(), entity.GetStartEndpoint().GetCachedHead());
        }
    }

    /// <summary>
    /// Holds a scene and a reference segment; ToSegmentPair projects nodes into segments in that
    /// scene, and four predicate and builder pairs test each end of the reference segment against
    /// each end of a candidate.
    /// </summary>
    private sealed class SegmentTrimContext
    {
        public FrameAnalysis scene;
        public Segment2D segment;
        public ConnectionCandidate owner;

        /// <summary>
        /// The segment is built from GetStartEndpoint() and GetEndEndpoint(), taking ComputeOffsetX and ComputeOffsetY of each under the
        /// current reshaper setting. A change to that setting between calls gives different
        /// coordinates for the same node.
        /// </summary>
        internal (NodeMerger, Segment2D) ToSegmentPair(NodeMerger node)
        {
            return (node, new Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(scene, PrilaFens.WinMain.ApplyReshapers)));
        }

        /// <summary>
        /// P0 against P0 within 0.01, meaning both segments start at the same point.
        /// </summary>
        internal bool IsStartMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P0, item.Item2.P0, 0.01);
        }

        /// <summary>
        /// Flag false is stored and passed to ComputeSignedAngle, reached through
        /// owner.Context.owner, measuring from the reference segment to the candidate's.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateStartTrim((NodeMerger, Segment2D) item)
        {
            return (item.Item1, false, owner.Context.owner.ComputeSignedAngle(segment, item.Item2, false), item.Item2);
        }

        /// <summary>
        /// Reference start P0 against the candidate's end P1.
        /// </summary>
        internal bool IsStartToEndMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P0, item.Item2.P1, 0.01);
        }

        /// <summary>
        /// Same tuple shape as CreateStartTrim, with true in both the tuple and the angle call.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateEndTrim((NodeMerger, Segment2D) item)
        {
            return (item.Item1, true, owner.Context.owner.ComputeSignedAngle(segment, item.Item2, true), item.Item2);
        }

        /// <summary>
        /// Reference end P1 against the candidate's start P0.
        /// </summary>
        internal bool IsEndToStartMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P1, item.Item2.P0, 0.01);
        }

        /// <summary>
        /// Produces exactly what CreateStartTrim produces for the same input.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateStartTrimFromEnd((NodeMerger, Segment2D) item)
        {
            return (item.Item1, false, owner.Context.owner.ComputeSignedAngle(segment, item.Item2, false), item.Item2);
        }

        /// <summary>
        /// P1 against P1, meaning both segments end at the same point.
        /// </summary>
        internal bool IsEndMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P1, item.Item2.P1, 0.01);
        }

        /// <summary>
        /// Produces exactly what CreateEndTrim produces for the same input.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateEndTrimFromStart((NodeMerger, Segment2D) item)
        {
            return (item.Item1, true, owner.Context.owner.ComputeSignedAngle(segment, item.Item2, true), item.Item2);
        }

        /// <summary>
        /// Builds the same segment as ToSegmentPair, so it depends in the same way on the
        /// ApplyReshapers setting at call time.
        /// </summary>
        internal (NodeMerger, Segment2D) ToSegmentPairFromEntity(NodeMerger node)
        {
            return (node, new Segment2D(
                node.GetStartEndpoint().ComputeOffsetX(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetStartEndpoint().ComputeOffsetY(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetX(scene, PrilaFens.WinMain.ApplyReshapers),
                node.GetEndEndpoint().ComputeOffsetY(scene, PrilaFens.WinMain.ApplyReshapers)));
        }
    }

    /// <summary>
    /// Endpoint-matching holder like SegmentTrimContext but with no scene, so segment must already
    /// be built, and angles come from owner.Resolver.owner.
    /// </summary>
    private sealed class EdgeFrameContext
    {
        public Segment2D segment;
        public ElementConnection owner;

        /// <summary>
        /// Start-to-start test, P0 against P0, tolerance 0.01.
        /// </summary>
        internal bool IsStartMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P0, item.Item2.P0, 0.01);
        }

        internal (NodeMerger, bool, double, Segment2D) CreateStartTrim((NodeMerger, Segment2D) item)
        {
            return (item.Item1, false, owner.Resolver.owner.ComputeSignedAngle(segment, item.Item2, false), item.Item2);
        }

        /// <summary>
        /// Reference P0 against the candidate's P1.
        /// </summary>
        internal bool IsStartEndMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P0, item.Item2.P1, 0.01);
        }

        internal (NodeMerger, bool, double, Segment2D) CreateEndTrim((NodeMerger, Segment2D) item)
        {
            return (item.Item1, true, owner.Resolver.owner.ComputeSignedAngle(segment, item.Item2, true), item.Item2);
        }

        /// <summary>
        /// Reference P1 against the candidate's P0.
        /// </summary>
        internal bool IsEndStartMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P1, item.Item2.P0, 0.01);
        }

        /// <summary>
        /// Same result as CreateStartTrim for the same input.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateStartTrimRepeat((NodeMerger, Segment2D) item)
        {
            return (item.Item1, false, owner.Resolver.owner.ComputeSignedAngle(segment, item.Item2, false), item.Item2);
        }

        /// <summary>
        /// End-to-end test, P1 against P1.
        /// </summary>
        internal bool IsEndMatch((NodeMerger, Segment2D) item)
        {
            return AnnotationToolCommand.AreNear2D(segment.P1, item.Item2.P1, 0.01);
        }

        /// <summary>
        /// Same result as CreateEndTrim for the same input.
        /// </summary>
        internal (NodeMerger, bool, double, Segment2D) CreateEndTrimRepeat((NodeMerger, Segment2D) item)
        {
            return (item.Item1, true, owner.Resolver.owner.ComputeSignedAngle(segment, item.Item2, true), item.Item2);
        }
    }

    /// <summary>
    /// True when the selection spec's asct() set contains the entity's GetSourceInfo() value.
    /// </summary>
    private sealed class CandidateElement
    {
        public NodeMerger entity;

        /// <summary>
        /// Same membership test as ElementHost.HasMatchingKind, applied to this element's own
        /// entity.
        /// </summary>
        internal bool IsInSelection(FrameAnalysis analysis)
        {
            return analysis.Spec.GetChildrenCache().Contains<object>(entity.GetSourceInfo());
        }
    }

    /// <summary>
    /// Wraps a NodeMerger so scene objects can be matched against it through MatchesOther rather
    /// than by reference.
    /// </summary>
    private sealed class ModelContext
    {
        public NodeMerger entity;
        public BeamConnectionCommand owner;
        public Func<SceneObject, bool> EntityPredicate;

        internal bool IsSameEntity(SceneObject sceneObject)
        {
            // The as cast yields null for a null input or for any SceneObject that is not a
            // NodeMerger, and both cases return false before MatchesOther is called.
            NodeMerger node = sceneObject as NodeMerger;
            return node != null && node.MatchesOther(entity);
        }
    }
}
