/*
 * Models a curved frame member through three ModelPoints (start, mid, end) plus a NodeMerger, Arc,
 * that holds the section, offset and chaining data. For move, rotate and mirror, it finds the
 * FrameAnalysis whose spec lists this object's source info. It then transforms that analysis's
 * node positions and builds the new object through one of three lazily created dynamic call sites.
 * The result is merged back into this instance. AddArcSegments turns the three points into an arc
 * and splits it into straight FramePlanItem pieces. The CPI value sets the angle step for that
 * split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;
using Point2D = devDept.Geometry.Point2D;
using Point3D = devDept.Geometry.Point3D;
using Segment2D = devDept.Geometry.Segment2D;
using Line = devDept.Eyeshot.Entities.Line;
using ArcCurve = devDept.Eyeshot.Entities.Arc;
using FactorySite = System.Runtime.CompilerServices.CallSite<DynamicInvoker<System.Runtime.CompilerServices.CallSite, BuildingElement, double, double, double, double, double, double, BuildingLevel, BuildingLevel, BuildingLevel, int, int, int, object, bool, bool, object>>;

[Serializable]
internal sealed class ArcFrame : SceneObject
{
    #region Fields
    private readonly ModelPoint startNode;
    private readonly ModelPoint midNode;
    private readonly ModelPoint endNode;
    /// <summary>
    /// Receives only the start and end coordinates (not the mid point). Supplies the section used
    /// by GetFeatures, CreateCopy and AddArcSegments, and is merged separately in MergeFrom.
    /// </summary>
    internal NodeMerger Arc;
    #endregion

    #region Constructors
    internal ArcFrame(BuildingElement element, bool isNew, double startX, double startY, BuildingLevel startLevel, int startIndex, double midX, double midY, BuildingLevel midLevel, int midIndex, double endX, double endY, BuildingLevel endLevel, int endIndex, ModelProject project, bool fixStart, bool fixEnd, bool chained, NamedItem3 section, double offset, bool isCopy = false, bool suppressEvents = false)
        : base(element.GetOwnedElements(), isNew, element, project, true, true, suppressEvents, new ICalcerHost[] { element.GetOwnerCommand().GetHost() }) {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994648841));
        this.Arc = new NodeMerger(this, element, isNew, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex, project, fixStart, fixEnd, chained, section, offset, isCopy, false);
        // CPI is given 15 here, before the nodes exist; AddArcSegments later reads it as the arc
        // angle step in degrees.
        SetCalcerLiteral(CPI, false, 15);
        this.startNode = new ModelPoint(this, GetOwnerCommand(), null, startX, startY, startLevel, startIndex, false, true, false, null, false, false, 0d);
        this.midNode = new ModelPoint(this, GetOwnerCommand(), null, midX, midY, midLevel, midIndex, false, true, false, null, false, false, 0d);
        this.endNode = new ModelPoint(this, GetOwnerCommand(), null, endX, endY, endLevel, endIndex, false, true, false, null, false, false, 0d);
        GetOwnerCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[] { this });
    }
    #endregion

    #region Properties
    /// <summary>
    /// Describes the CPI value; MergeFrom copies it, CreateProperties exposes it, and
    /// AddArcSegments divides the arc angle by it.
    /// </summary>
    internal static readonly TypedValueNode CPI = new TypedValueNode(
        typeof(ArcFrame),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994648874)), StringDecoder.GetString(994649055), StringDecoder.GetString(994649067), StringDecoder.GetString(994800935), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Paired, null, null);
    internal ModelPoint GetStartNode() { return this.startNode; }
    internal ModelPoint GetMidNode() { return this.midNode; }
    internal ModelPoint GetEndNode() { return this.endNode; }
    #endregion

    #region Methods
    internal override IEnumerable<object> GetNodes() {
        return new ModelPoint[] { startNode, midNode, endNode };
    }

    public override string ToString() {
        // Subtracting int.MinValue shifts Ordinal so that int.MinValue displays as 0, e.g.
        // int.MinValue + 3 displays as 3.
        return StringDecoder.GetString(994648990) + (Ordinal - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }

    internal override IEnumerable<PropertyBag> GetFeatures(ICalcerHost host) {
        ValuePair pair = new ValuePair(host, this);
        dynamic value;
        // Without a source value on the pair there is nothing to compute, so an empty array is
        // returned rather than null.
        if (!pair.TryGetValue(NodeMerger.SourceProperty, out value)) {
            return new PropertyBag[0];
        }
        NamedItem3 source = value;
        return source.ComputeElements(host);
    }

    internal override SceneObject Calculate(double dx, double dy, BuildingElement element) {
        // Node coordinates come from the first analysis whose spec contains this object's source
        // info, not from the nodes' constructor values.
        FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetAnalyses().Where(ContainsSource).FirstOrDefault();
        var states = analysis.GetNodeStates();
        // Each node's position in that analysis is shifted by the same amount, e.g. (2, 3) with dx
        // = 1, dy = -1 becomes (3, 2).
        return CreateCopy(ref OffsetCallSites.OffsetInvokeSite, 994648992, element, analysis,
            states[startNode].X + dx, states[startNode].Y + dy,
            states[midNode].X + dx, states[midNode].Y + dy,
            states[endNode].X + dx, states[endNode].Y + dy);
    }

    internal override SceneObject CalculateAt(Point2D center, double angle, BuildingElement element) {
        FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetAnalyses().Where(ContainsSource).FirstOrDefault();
        var states = analysis.GetNodeStates();
        // All three points go through OffsetPoint with the same center and angle, so their
        // relative layout is transformed as one shape.
        Point2D start = AnnotationToolCommand.OffsetPoint(states[startNode].X, states[startNode].Y, center, angle);
        Point2D mid = AnnotationToolCommand.OffsetPoint(states[midNode].X, states[midNode].Y, center, angle);
        Point2D end = AnnotationToolCommand.OffsetPoint(states[endNode].X, states[endNode].Y, center, angle);
        return CreateCopy(ref RotateCallSites.RotateInvokeSite, 994649013, element, analysis, start.X, start.Y, mid.X, mid.Y, end.X, end.Y);
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement element) {
        FrameAnalysis analysis = PrilaFens.WinMain.MBuilding.GetAnalyses().Where(ContainsSource).FirstOrDefault();
        var states = analysis.GetNodeStates();
        Point2D start = new Point2D(states[startNode].X, states[startNode].Y);
        Point2D mid = new Point2D(states[midNode].X, states[midNode].Y);
        Point2D end = new Point2D(states[endNode].X, states[endNode].Y);
        // Every point is replaced by the ProjectOntoSegment result for that segment before the
        // copy is built.
        start = AnnotationToolCommand.ProjectOntoSegment(start.X, start.Y, segment);
        mid = AnnotationToolCommand.ProjectOntoSegment(mid.X, mid.Y, segment);
        end = AnnotationToolCommand.ProjectOntoSegment(end.X, end.Y, segment);
        return CreateCopy(ref MirrorCallSites.MirrorInvokeSite, 994648654, element, analysis, start.X, start.Y, mid.X, mid.Y, end.X, end.Y);
    }

    private ArcFrame CreateCopy(ref FactorySite site, int memberNameId, BuildingElement element, FrameAnalysis analysis,
        double startX, double startY, double midX, double midY, double endX, double endY) {
        // The site is built on first use and stored through the ref into its holder's static
        // field, so each operation binds once and reuses the binder afterwards.
        if (site == null) {
            site = CreateFactorySite(StringDecoder.GetString(memberNameId));
        }
        var states = analysis.GetNodeStates();
        // Categories and levels are taken from the original nodes' states, so only the X/Y values
        // change. The source value and Arc.chainedParts are carried over as they are.
        object result = site.Target(site, element, startX, startY, midX, midY, endX, endY,
            states[startNode].Category, states[midNode].Category, states[endNode].Category,
            states[startNode].Level, states[midNode].Level, states[endNode].Level,
            (object)Arc.GetValue(NodeMerger.SourceProperty), false, Arc.chainedParts);
        // The dynamic result is converted to ArcFrame at run time.
        ArcFrame copy = (dynamic)result;
        // The copy's state is merged into this object only when the factory returned a different
        // instance, which avoids merging an object into itself.
        if (copy != null && !ReferenceEquals(this, copy)) {
            MergeFrom(copy);
        }
        return copy;
    }

    private static FactorySite CreateFactorySite(string memberName) {
        List<CSharpArgumentInfo> argumentInfo = new List<CSharpArgumentInfo>();
        // There are sixteen argument infos, one per delegate parameter after the CallSite. The
        // first is the receiver (element), followed by six coordinates and six node values, all
        // bound by their compile-time types. The source object uses its runtime type, the literal
        // false is marked constant, and the chained flag is last.
        for (int k = 0; k < 13; k++) {
            argumentInfo.Add(CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null));
        }
        argumentInfo.Add(CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null));
        argumentInfo.Add(CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null));
        argumentInfo.Add(CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null));
        // The member is invoked on the element by name, with typeof(ArcFrame) as the context for
        // member access.
        return FactorySite.Create(Binder.InvokeMember(CSharpBinderFlags.None, memberName, null, typeof(ArcFrame), argumentInfo));
    }

    internal override void MergeFrom(SceneObject other) {
        if (other == null) {
            return;
        }
        base.MergeFrom(other);
        // The base merge has already run, so a non-ArcFrame still contributes its base state; only
        // CPI and Arc are skipped.
        if (!(other is ArcFrame)) {
            return;
        }
        CopyValue(CPI, other);
        this.Arc.MergeFrom(((ArcFrame)other).Arc);
    }

    protected override void CollectState(Dictionary<object, IPropertyItem> items) {
        base.CollectState(items);
        // The CPI item is added first, then every item produced by Arc.
        AddItem(CreateProperties());
        foreach (IPropertyItem item in this.Arc.BuildItems(false)) {
            AddItem(item);
        }
    }

    internal DoublePropertyItem CreateProperties() {
        return DoublePropertyItem.GetOrCreate(CPI, CPI, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// Only the endpoints are compared, in either direction, so A→B matches B→A even if the mid
    /// points differ.
    /// </summary>
    internal override bool MatchesOther(SceneObject candidate) {
        ArcFrame other = candidate as ArcFrame;
        return other != null
            && (startNode.IsSameGeometry(other.startNode) && endNode.IsSameGeometry(other.endNode)
                || endNode.IsSameGeometry(other.startNode) && startNode.IsSameGeometry(other.endNode));
    }

    internal override void ApplyContext(BuildOptions options) {
    }

    internal override IEnumerable<SceneObject> GetChildren() {
        // The frame returns itself as its only child.
        return new SceneObject[] { this };
    }

    internal bool IsClosed() {
        // Closure needs both the same head object (reference equality) and the same cached level
        // at start and end.
        return ReferenceEquals(startNode.GetCachedHead(), endNode.GetCachedHead()) && startNode.GetCachedLevel() == endNode.GetCachedLevel();
    }

    internal void AddArcSegments(FrameAnalysis analysis, bool useSolvedPositions) {
        double angleStep = (double)analysis.ResolveCached(this, new CalcerKey[] { CPI });
        (ModelPoint, Point3D)[] nodePoints = GetNodes().Cast<ModelPoint>()
            .Select(node => (node, new Point3D(analysis.GetNodeStates()[node].X, analysis.GetNodeStates()[node].Y, analysis.GetNodeStates()[node].Z)))
            .ToArray();
        (ModelPoint, Point3D)[] arcPoints;
        // With solved positions, each point is replaced by the three components returned by
        // SolveStressState for its node's head.
        if (useSolvedPositions) {
            arcPoints = nodePoints
                .Select(t => (t.Item1, analysis.SolveStressState(t.Item1.GetCachedHead(), t.Item2.X, t.Item2.Y, t.Item2.Z)))
                .Select(t => (t.Item1, new Point3D(t.Item2.Item1, t.Item2.Item2, t.Item2.Item3)))
                .ToArray();
        }
        else {
            arcPoints = nodePoints;
        }
        ArcCurve arc = new ArcCurve(arcPoints[0].Item2, arcPoints[1].Item2, arcPoints[2].Item2, false);
        // The angle is split into equal steps and rounded up, e.g. 100° with a step of 30 gives
        // ceil(3.33) = 4 segments.
        double segmentCount = Math.Ceiling(arc.AngleInDegrees / angleStep);
        // A zero or negative count, such as from a zero-angle arc, is raised to one segment.
        if (segmentCount <= 0d) {
            segmentCount = 1d;
        }
        NamedItem3 section = (NamedItem3)analysis.ResolveCached(this.Arc, new CalcerKey[] { NodeMerger.SourceProperty });
        // Points are spaced at equal arc length, and each consecutive pair becomes one straight
        // segment, so n points yield n − 1 candidates.
        Point3D[] points = arc.GetPointsByLength(arc.Length() / segmentCount);
        for (int i = 0; i < points.Length - 1; i++) {
            var pnt1 = points[i];
            var pnt2 = points[i + 1];
            FramePlanItem segment = new FramePlanItem(analysis.GetSource(), analysis.GetFallback(), this, this.Arc, section, analysis, StringDecoder.GetString(994648643), pnt1, pnt2, 0d, 0d, 0d, null);
            // Degenerate segments are left out of analysis.Elements.
            if (!segment.IsDegenerate()) {
                analysis.Elements.Add(segment);
            }
        }
    }

    private bool ContainsSource(FrameAnalysis analysis) {
        // Used as the Where filter that picks this frame's analysis in the three copy methods.
        return analysis.Spec.GetChildrenCache().Contains<object>(GetSourceInfo());
    }

    /// <summary>
    /// These holders keep one call site per operation, so the offset, rotate and mirror member
    /// names are never bound to the same site.
    /// </summary>
    private static class OffsetCallSites
    {
        public static FactorySite OffsetInvokeSite;
    }

    private static class RotateCallSites
    {
        public static FactorySite RotateInvokeSite;
    }

    private static class MirrorCallSites
    {
        public static FactorySite MirrorInvokeSite;
    }
    #endregion
}
