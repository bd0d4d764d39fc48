/*
 * Checks whether a 2D segment overlaps segments already collected, exposes the class's geometry
 * and report collections through plain get/set pairs, and defines many small private classes used
 * as predicates and projections. Each of these classes captures context in public fields and
 * exposes methods that are wrapped in Func delegates for LINQ calls such as Any, Select and
 * SequenceEqual. Several filters reach back through chained Scope, Holder or Context fields to the
 * shared shellItemsByKey and pointItemsByKeyAndIndex maps and compare the stored entry with a
 * captured object by reference. DelegateCache pairs one shared Instance with static Func fields
 * that callers fill on first use, through the `field ?? (field = new Func(...))` pattern seen in
 * ToPointChain and BodyPointsOf, so later calls reuse the same delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class CodeFilters
{
    /// <summary>
    /// Checks the candidate e against each segment in b and returns true without adding it when e
    /// overlaps one of them: both endpoints of e lie on that segment's infinite line, and at least
    /// one endpoint of either segment falls strictly inside the other. Otherwise e is appended to b
    /// and the result is false. A true result therefore means e was rejected, and b is changed only
    /// on the false path.
    /// </summary>
    private bool TryAddSegment(List<(double X1, double Y1, double X2, double Y2)> b, (double X1, double Y1, double X2, double Y2) e)
    {
        bool result;
        foreach ((double X1, double Y1, double X2, double Y2) segment in b)
        {
            // Projection parameter t of e's start onto the segment: the dot product of (start −
            // segment start) with the segment direction, divided by the squared length. For
            // segment (0,0)-(10,0) and start (5,0), t = (10·5)/100 = 0.5, which is interior. A
            // zero-length segment makes the divisor 0, so the result is NaN or infinite.
            double startParameter = ((segment.Y2 - segment.Y1) * (e.Y1 - segment.Y1) + (segment.X2 - segment.X1) * (e.X1 - segment.X1)) / ((segment.X2 - segment.X1) * (segment.X2 - segment.X1) + (segment.Y2 - segment.Y1) * (segment.Y2 - segment.Y1));
            // Perpendicular distance from e's start to the segment's line, computed as |cross
            // product| / length. For segment (0,0)-(10,0) and point (5,3), this gives |−3·10| / 10
            // = 3. For a zero-length segment it is 0/0 = NaN, and NaN < 1E-05 is false, so such
            // stored segments never cause a rejection.
            double startDistance = Math.Abs(e.X1 * (segment.Y2 - segment.Y1) - e.Y1 * (segment.X2 - segment.X1) + segment.X2 * segment.Y1 - segment.Y2 * segment.X1) / Math.Sqrt(Math.Pow(segment.Y2 - segment.Y1, 2.0) + Math.Pow(segment.X2 - segment.X1, 2.0));
            double endParameter = ((segment.Y2 - segment.Y1) * (e.Y2 - segment.Y1) + (segment.X2 - segment.X1) * (e.X2 - segment.X1)) / ((segment.X2 - segment.X1) * (segment.X2 - segment.X1) + (segment.Y2 - segment.Y1) * (segment.Y2 - segment.Y1));
            double endDistance = Math.Abs(e.X2 * (segment.Y2 - segment.Y1) - e.Y2 * (segment.X2 - segment.X1) + segment.X2 * segment.Y1 - segment.Y2 * segment.X1) / Math.Sqrt(Math.Pow(segment.Y2 - segment.Y1, 2.0) + Math.Pow(segment.X2 - segment.X1, 2.0));
            // The reverse projections place the stored segment's endpoints on e. They catch a
            // longer e that swallows the segment: for e (0,0)-(10,0) and segment (4,0)-(6,0), e's
            // endpoints give t = −2 and 3 on the segment, but the segment start gives 0.4 on e, so
            // the overlap is still found.
            double otherStartParameter = ((e.Y2 - e.Y1) * (segment.Y1 - e.Y1) + (e.X2 - e.X1) * (segment.X1 - e.X1)) / ((e.X2 - e.X1) * (e.X2 - e.X1) + (e.Y2 - e.Y1) * (e.Y2 - e.Y1));
            double otherEndParameter = ((e.Y2 - e.Y1) * (segment.Y2 - e.Y1) + (e.X2 - e.X1) * (segment.X2 - e.X1)) / ((e.X2 - e.X1) * (e.X2 - e.X1) + (e.Y2 - e.Y1) * (e.Y2 - e.Y1));
            // Both endpoints must be within the 1E-05 distance tolerance, and a parameter must lie
            // strictly between 1E-05 and 0.99999. Segments that only touch end to end are
            // therefore accepted. For (0,0)-(10,0) against e (10,0)-(20,0), the parameters are 1,
            // 2, −1 and 0, none interior, so e is added. An exact duplicate gives 0, 1, 0, 1 and
            // is also added.
            if (startDistance < 1E-05 && endDistance < 1E-05 && ((startParameter > 1E-05 && startParameter < 0.99999) || (endParameter > 1E-05 && endParameter < 0.99999) || (otherStartParameter > 1E-05 && otherStartParameter < 0.99999) || (otherEndParameter > 1E-05 && otherEndParameter < 0.99999)))
            {
                result = true;
                return result;
            }
        }
        // Reached when b is empty or no stored segment overlapped; the caller's list is modified
        // in place.
        b.Add(e);
        result = false;
        return result;
    }

    /// <summary>
    /// Getters hand back the stored reference itself, so changes a caller makes to the returned
    /// list show up in this object. Setters replace the reference rather than copying elements.
    /// </summary>
    internal List<Curve> GetLoops()
    {
        return this.Loops;
    }

    internal void SetLoops(List<Curve> b)
    {
        this.Loops = b;
    }

    internal RegionBuilder2 GetSurface()
    {
        return this.Surface;
    }

    internal void SetSurface(RegionBuilder2 b)
    {
        this.Surface = b;
    }

    internal AnnotationToolCommand GetPlacement()
    {
        return this.Placement;
    }

    internal void SetPlacement(AnnotationToolCommand b)
    {
        this.Placement = b;
    }

    internal AttributeSet GetAttributes()
    {
        return this.Attributes;
    }

    internal void SetAttributes(AttributeSet b)
    {
        this.Attributes = b;
    }

    internal List<SectionCalcReport> GetCells()
    {
        return this.Cells;
    }

    internal void SetCells(List<SectionCalcReport> b)
    {
        this.Cells = b;
    }

    internal List<SectionCalcReport> GetSecondaryCells()
    {
        return this.SecondaryCells;
    }

    internal void SetSecondaryCells(List<SectionCalcReport> b)
    {
        this.SecondaryCells = b;
    }

    internal List<CommandGroup> GetFragments()
    {
        return this.Fragments;
    }

    internal void SetFragments(List<CommandGroup> b)
    {
        this.Fragments = b;
    }

    internal List<NamedSeries> GetPaths()
    {
        return this.Paths;
    }

    internal void SetPaths(List<NamedSeries> b)
    {
        this.Paths = b;
    }

    internal List<AssignmentRecord> GetContours()
    {
        return this.Contours;
    }

    internal void SetContours(List<AssignmentRecord> b)
    {
        this.Contours = b;
    }

    /// <summary>
    /// These collections are returned through IEnumerable types; the underlying object is still the
    /// field's own instance.
    /// </summary>
    internal IEnumerable<LabelPosition> GetVertices()
    {
        return this.Vertices;
    }

    internal IEnumerable<SegmentEntry> GetConnectors()
    {
        return this.Connectors;
    }

    internal IEnumerable<Link> GetLinks()
    {
        return this.Links;
    }

    /// <summary>
    /// The lookup is keyed by object, so keys are matched by whatever equality the key objects
    /// themselves define.
    /// </summary>
    internal Dictionary<object, LabelPosition> GetVertexLookup()
    {
        return this.VertexLookup;
    }

    internal void SetVertexLookup(Dictionary<object, LabelPosition> b)
    {
        this.VertexLookup = b;
    }

    /// <summary>
    /// Maps each ranked (position, index) pair of the series to a Point3D with the same X, Y and Z,
    /// dropping the index. On the first call, the VertexPoint3 delegate is created over
    /// DelegateCache.Instance and stored for reuse.
    /// </summary>
    private PointChain ToPointChain(NamedSeries b)
    {
        return new PointChain(b.GetRankedPositions().Select(CodeFilters.DelegateCache.VertexPoint3 ?? (CodeFilters.DelegateCache.VertexPoint3 = new Func<(LabelPosition, int), Point3D>(CodeFilters.DelegateCache.Instance.ToPoint3))), false);
    }

    /// <summary>
    /// MatchesProfile accepts a report whose element label equals the label built from the captured
    /// cell's section and the version reached through Scope.Scope.
    /// </summary>
    private sealed class LinkContext
    {
        public FramePlanItem Cell;

        public CodeFilters.CodeMatchers Scope;

        internal bool MatchesProfile(SectionCalcReport b)
        {
            return b.GetElementLabel() == SectionCalcReport.BuildElementLabel(this.Cell.GetSection(), this.Scope.Scope.Version);
        }
    }

    /// <summary>
    /// Same label test as LinkContext, but the label is built from the captured section's Layer.
    /// </summary>
    private sealed class SectionFilter
    {
        public BoundedGeometryItem Section;

        public CodeFilters.CodeMatchers Scope;

        internal bool MatchesSection(SectionCalcReport b)
        {
            return b.GetElementLabel() == SectionCalcReport.BuildElementLabel(this.Section.Layer, this.Scope.Scope.Version);
        }
    }

    /// <summary>
    /// A curve passes when FindPoint returns a non-null result for the captured point.
    /// </summary>
    private sealed class PointHitFilter
    {
        public Point3D Point;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }
    }

    /// <summary>
    /// Captures a span key, a point and a curve. The link and point tests below use these captured
    /// values.
    /// </summary>
    private sealed class EdgeRef
    {
        public (Segment3D, double, double) Span;

        public Point3D Point;

        public Curve Curve;

        public CodeFilters.CodeMatchers Scope;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        /// <summary>
        /// The cast to object makes the shell-item test a reference comparison against the entry
        /// stored under Span in the owner's shellItemsByKey. The curve must match as well.
        /// </summary>
        internal bool MatchesLink(Link b)
        {
            return (object)b.GetShellItem() == this.Scope.Scope.Owner.shellItemsByKey[this.Span] && b.GetCurve() == this.Curve;
        }
    }

    /// <summary>
    /// The comparison is inclusive: with MinHeight.Z = 3, a curve at elevation 3 passes and one at
    /// 2.9 does not.
    /// </summary>
    private sealed class MinHeightFilter
    {
        public Point3D MinHeight;

        internal bool IsAboveMinHeight(Curve b)
        {
            return b.GetElevation() >= this.MinHeight.Z;
        }
    }

    private sealed class IndexedVertexMapper
    {
        public int Offset;

        public CodeFilters.SegmentProjector Converter;

        /// <summary>
        /// Pairs the position with Offset minus the curve's index. For example, Offset 5 and curve
        /// index 2 give index 3.
        /// </summary>
        internal (LabelPosition, int) ToIndexedVertex((Curve Curve, LabelPosition Position) b)
        {
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }
    }

    private sealed class ContourRef
    {
        public DynamicValue Profile;

        public CodeFilters.CodeMatchers Scope;

        public Func<CommandGroup, bool> Predicate;

        /// <summary>
        /// Matches a command group whose label equals the name of the captured profile's finish.
        /// </summary>
        internal bool IsSameOwner(CommandGroup b)
        {
            return b.GetLabel() == this.Profile.GetFinish().GetName();
        }
    }

    private sealed class HatchRef
    {
        public HatchFill Owner;

        public CodeFilters.CodeMatchers Scope;

        public Func<(object, PointChain, int), bool> Predicate;

        /// <summary>
        /// MatchesOwner tests a group label against the owner's contour text. IsOwnerEntry compares
        /// the key's first item with Owner by reference, since Item1 is typed object.
        /// </summary>
        internal bool MatchesOwner(CommandGroup b)
        {
            return b.GetLabel() == this.Owner.GetContour().ToText();
        }

        internal bool IsOwnerEntry((object, PointChain, int) b)
        {
            return b.Item1 == this.Owner;
        }
    }

    private sealed class EdgeMatcher
    {
        public string Label;

        public LabelPosition Start;

        public LabelPosition End;

        public int Index;

        /// <summary>
        /// Compares only the first character of the names, so "B2" and "B7" match on that test.
        /// Both endpoints must match in the same order, so a reversed edge does not match. First()
        /// throws InvalidOperationException when either name is empty.
        /// </summary>
        internal bool MatchesEdge(SegmentEntry b)
        {
            return b.GetName().First() == this.Label.First() && b.GetPrimary() == this.Start && b.GetSecondary() == this.End && b.GetWeight() == this.Index;
        }
    }

    private sealed class PointFilter
    {
        public Point3D Point;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }
    }

    private sealed class ContourEntryFilter
    {
        public AssignmentRecord Contour;

        public CodeFilters.FlagRef Holder;

        /// <summary>
        /// The &amp;&amp; short-circuits, so pointItemsByKeyAndIndex is indexed only for keys whose
        /// first item is Holder.Context.Owner. The stored item is then compared by reference with
        /// the contour's point item.
        /// </summary>
        internal bool MatchesContourEntry((object, PointChain, int) b)
        {
            return b.Item1 == this.Holder.Context.Owner && (object)this.Contour.GetPointItem() == this.Holder.Context.Context.Scope.Owner.pointItemsByKeyAndIndex[b];
        }
    }

    private sealed class SegmentEndFilter
    {
        public Segment3D Segment;

        /// <summary>
        /// StartsOnCurve and EndsOnCurve test the segment's P0 and P1 separately, so each end can
        /// be matched to a different curve.
        /// </summary>
        internal bool StartsOnCurve(Curve b)
        {
            return b.FindPoint(this.Segment.P0) != null;
        }

        internal bool EndsOnCurve(Curve b)
        {
            return b.FindPoint(this.Segment.P1) != null;
        }
    }

    /// <summary>
    /// Combines a point-hit test, a cell-label test built from Kind and the scope version, and a
    /// link test keyed by the captured segment.
    /// </summary>
    private sealed class CellLinkFilter
    {
        public Segment3D Segment;

        public Point3D Point;

        public NamedItem3 Kind;

        public Curve Curve;

        public CodeFilters.CodeMatchers Scope;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        internal bool MatchesCell(SectionCalcReport b)
        {
            return b.GetElementLabel() == SectionCalcReport.BuildElementLabel(this.Kind, this.Scope.Scope.Version);
        }

        /// <summary>
        /// Here shellItemsByKey is indexed with a Segment3D. EdgeRef uses a tuple span as the key
        /// and LinkPointFilter uses a section.
        /// </summary>
        internal bool MatchesLink(Link b)
        {
            return (object)b.GetShellItem() == this.Scope.Scope.Owner.shellItemsByKey[this.Segment] && b.GetCurve() == this.Curve;
        }
    }

    private sealed class GeometryEntry
    {
        public HatchFill Owner;

        public Func<ExtrudedPath, bool> Predicate;

        /// <summary>
        /// Matches a path whose solid is the captured hatch fill, compared by reference.
        /// </summary>
        internal bool MatchesOwner(ExtrudedPath b)
        {
            return (object)b.GetSolid() == this.Owner;
        }
    }

    private sealed class PlanarPathBuilder
    {
        public double Height;

        public int Offset;

        public bool Flag;

        public List<(LabelPosition Position, int Index)> Entries;

        /// <summary>
        /// Keeps X and Y and replaces Z with Height. With Height 3, (1, 2, 7) becomes (1, 2, 3).
        /// </summary>
        internal Point3D Lift(Point3D b)
        {
            return new Point3D(b.X, b.Y, this.Height);
        }

        internal (LabelPosition, int) ToIndexedVertex((Curve Curve, LabelPosition Position) b)
        {
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }

        /// <summary>
        /// A path matches only when its selection flag equals Flag and its ranked positions equal
        /// Entries pairwise, with the same count and order. Each tuple pair is compared with
        /// default equality on both components.
        /// </summary>
        internal bool MatchesPath(NamedSeries b)
        {
            return b.IsSelected == this.Flag && b.GetRankedPositions().SequenceEqual<(LabelPosition, int)>(this.Entries);
        }
    }

    private sealed class ChainHint
    {
        public string Prefix;

        public CodeFilters.DocumentRef Holder;

        internal bool MatchesLabel(ExtrudedPath b)
        {
            // The expected name is Prefix joined with the string form of the holder's Serial. For
            // example, Prefix "P" and Serial 12 give "P12".
            return b.GetName() == this.Prefix + this.Holder.Context.Serial.ToString();
        }
    }

    private sealed class ChainPoint
    {
        public Point3D Point;

        public Curve Curve;

        public CodeFilters.ContourPoint Context;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        /// <summary>
        /// Builds a ParentContourFilter bound to this point and the record, then scans every key of
        /// the shared pointItemsByKeyAndIndex until one belongs to Context.Points and maps to the
        /// record's point item. The scan runs before the curve test, so it costs one pass over the
        /// keys even when the curve differs. Because the keys come from the map itself, the indexer
        /// inside the filter is always given a key that is present.
        /// </summary>
        internal bool MatchesContour(AssignmentRecord b)
        {
            CodeFilters.ParentContourFilter filter = new CodeFilters.ParentContourFilter();
            filter.Parent = this;
            filter.Contour = b;
            return this.Context.Filter.Scope.Scope.Owner.pointItemsByKeyAndIndex.Keys.Any(new Func<(object, PointChain, int), bool>(filter.MatchesContourEntry)) && filter.Contour.GetCurve() == this.Curve;
        }
    }

    private sealed class ContourEntryHolderFilter
    {
        public AssignmentRecord Contour;

        public CodeFilters.CalcerNode Holder;

        /// <summary>
        /// Same test as ContourEntryFilter, but the key's first item must be Holder.Context.Store.
        /// </summary>
        internal bool MatchesContourEntry((object, PointChain, int) b)
        {
            return b.Item1 == this.Holder.Context.Store && (object)this.Contour.GetPointItem() == this.Holder.Context.Context.Scope.Owner.pointItemsByKeyAndIndex[b];
        }
    }

    private sealed class LinkPointFilter
    {
        public Point3D Point;

        public Curve Curve;

        public CodeFilters.SectionFilter Filter;

        internal bool HitsPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        /// <summary>
        /// Looks up the shell item by the captured filter's Section and compares it by reference.
        /// The link's curve must also equal Curve.
        /// </summary>
        internal bool MatchesLink(Link b)
        {
            return (object)b.GetShellItem() == this.Filter.Scope.Scope.Owner.shellItemsByKey[this.Filter.Section] && b.GetCurve() == this.Curve;
        }
    }

    private sealed class ContourEntryHolderFilterB
    {
        public AssignmentRecord Contour;

        public CodeFilters.LinkScopeB Holder;

        /// <summary>
        /// Here the owner comes from Holder.Context.Owner and the map is reached through
        /// Holder.Context.Scope.Scope.
        /// </summary>
        internal bool MatchesContourEntry((object, PointChain, int) b)
        {
            return b.Item1 == this.Holder.Context.Owner && (object)this.Contour.GetPointItem() == this.Holder.Context.Scope.Scope.Owner.pointItemsByKeyAndIndex[b];
        }
    }

    private sealed class RegionFilter
    {
        public ProfileSketch Region;

        internal bool MatchesRegion(ExtrudedPath b)
        {
            // Matches a path whose geometry is the captured sketch, compared by reference.
            return (object)b.GetGeometry() == this.Region;
        }
    }

    private sealed class ContourPoint
    {
        public List<Point3D> Points;

        public CodeFilters.ContourRef Filter;

        public Func<(object, PointChain, int), bool> Predicate;

        /// <summary>
        /// Reference test on the list: a different list holding the same points does not match.
        /// </summary>
        internal bool IsPointsEntry((object, PointChain, int) b)
        {
            return b.Item1 == this.Points;
        }
    }

    private sealed class ContourLink
    {
        public int Offset;

        public bool Flag;

        public List<(LabelPosition Position, int Index)> Entries;

        /// <summary>
        /// Same Offset-minus-curve-index mapping and path test as PlanarPathBuilder, without the
        /// Lift step.
        /// </summary>
        internal (LabelPosition, int) ToIndexedVertex((Curve Curve, LabelPosition Position) b)
        {
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }

        internal bool MatchesPath(NamedSeries b)
        {
            return b.IsSelected == this.Flag && b.GetRankedPositions().SequenceEqual<(LabelPosition, int)>(this.Entries);
        }
    }

    private sealed class ParentContourFilter
    {
        public AssignmentRecord Contour;

        public CodeFilters.ChainPoint Parent;

        internal bool MatchesContourEntry((object, PointChain, int) b)
        {
            // Reaches the point list and the shared map through the parent ChainPoint. A key
            // passes only when its first item is that list and its stored item is the contour's
            // point item.
            return b.Item1 == this.Parent.Context.Points && (object)this.Contour.GetPointItem() == this.Parent.Context.Filter.Scope.Scope.Owner.pointItemsByKeyAndIndex[b];
        }
    }

    private sealed class ArcRun
    {
        public int Offset;

        public bool Flag;

        public List<(LabelPosition Position, int Index)> Entries;

        /// <summary>
        /// Same index mapping as ContourLink. For example, Offset 4 and curve index 4 give 0.
        /// </summary>
        internal (LabelPosition, int) ToIndexedVertex((Curve Curve, LabelPosition Position) b)
        {
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }

        internal bool MatchesPath(NamedSeries b)
        {
            return b.IsSelected == this.Flag && b.GetRankedPositions().SequenceEqual<(LabelPosition, int)>(this.Entries);
        }
    }

    private sealed class RowRef
    {
        public BoundedGeometryItem Section;

        /// <summary>
        /// HitsStart and HitsEnd look up the section's first and second points on a curve. Each
        /// test is independent of the other.
        /// </summary>
        internal bool HitsStart(Curve b)
        {
            return b.FindPoint(this.Section.GetFirstPoint()) != null;
        }

        internal bool HitsEnd(Curve b)
        {
            return b.FindPoint(this.Section.GetSecondPoint()) != null;
        }
    }

    private sealed class DeltaLink
    {
        public string Label;

        public LabelPosition Start;

        public LabelPosition End;

        public int Index;

        /// <summary>
        /// Same test as EdgeMatcher: first name characters, ordered endpoints and weight must all
        /// match.
        /// </summary>
        internal bool MatchesEdge(SegmentEntry b)
        {
            return b.GetName().First() == this.Label.First() && b.GetPrimary() == this.Start && b.GetSecondary() == this.End && b.GetWeight() == this.Index;
        }
    }

    /// <summary>
    /// Instance is the one object the cached delegates are bound to. The static Func fields start
    /// null and are assigned on first use by their callers, then reused.
    /// </summary>
    [Serializable]
    private sealed class DelegateCache
    {
        public static readonly CodeFilters.DelegateCache Instance = new CodeFilters.DelegateCache();

        public static Func<StructuralMember, bool> IsValidProfile;

        public static Func<FrameAnalysis, int> MeasureOrder;

        public static Func<FrameAnalysis, int> MeasureWeight;

        public static Func<FrameAnalysis, int> MeasureRank;

        public static Func<Curve, int> CurveIndex;

        public static Func<Curve, int> CurveOrder;

        public static Func<StructuralMember, bool> IsSplineEntity;

        public static Func<Curve, int> CurveRank;

        public static Func<StructuralMember, bool> IsNotDimension;

        public static Func<Curve, int> CurveSlot;

        public static Func<Curve, int> CurveSlotB;

        public static Func<Curve, int> CurveSlotC;

        public static Func<StructuralMember, bool> IsSheetEntity;

        public static Func<StructuralMember, bool> IsLaneEntity;

        public static Func<StructuralMember, bool> IsRegionEntity;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexIndex;

        public static Func<(LabelPosition Position, int Index), int> VertexIndex;

        public static Func<(LabelPosition Position, int Index), double> VertexHeight;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPoint;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroid;

        public static Func<(double X, double Y), double> CentroidX;

        public static Func<(double X, double Y), double> CentroidY;

        public static Func<HatchFill, bool> HasOwnerJoin;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexOrder;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexB;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightB;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPointB;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroidB;

        public static Func<(double X, double Y), double> CentroidXB;

        public static Func<(double X, double Y), double> CentroidYB;

        public static Func<DynamicValue, bool> IsUnboundProfile;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexOrderB;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexC;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightC;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPointC;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroidC;

        public static Func<(double X, double Y), double> CentroidXC;

        public static Func<(double X, double Y), double> CentroidYC;

        public static Func<StructuralMember, bool> IsEntityC;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexOrderC;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexD;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightD;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPointD;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroidD;

        public static Func<(double X, double Y), double> CentroidXD;

        public static Func<(double X, double Y), double> CentroidYD;

        public static Func<StructuralMember, bool> IsEntityD;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexOrderD;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexE;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightE;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPointE;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroidE;

        public static Func<(double X, double Y), double> CentroidXE;

        public static Func<(double X, double Y), double> CentroidYE;

        public static Func<(Curve Curve, LabelPosition Position), int> CurveVertexOrderE;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexF;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightF;

        public static Func<(LabelPosition Position, int Index), (double X, double Y)> VertexPointF;

        public static Func<IGrouping<(double X, double Y), (LabelPosition Position, int Index)>, (double X, double Y)> GroupCentroidF;

        public static Func<(double X, double Y), double> CentroidXF;

        public static Func<(double X, double Y), double> CentroidYF;

        public static Func<RequestHandlerBase, bool> IsClosedCurveKind;

        public static Func<PersistentBase, bool> IsClosedSurfaceKind;

        public static Func<StructuralMember, bool> IsEntityE;

        public static Func<StructuralMember, bool> IsEntityF;

        public static Func<StructuralMember, bool> IsEntityG;

        public static Func<Point3D, double> PointHeight;

        public static Func<HatchFill, bool> IsOwnerJoinB;

        public static Func<Point3D, double> PointHeightB;

        public static Func<DynamicValue, bool> IsProfileB;

        public static Func<Point3D, double> PointHeightC;

        public static Func<StructuralMember, bool> IsEntityH;

        public static Func<Point3D, double> PointHeightD;

        public static Func<StructuralMember, bool> IsEntityI;

        public static Func<Point3D, double> PointHeightE;

        public static Func<Link, bool> IsLinkEntry;

        public static Func<AssignmentRecord, bool> IsContourEntry;

        public static Func<OffsetState, IEnumerable<(DynamicValue Value, bool)>> SweepProfiles;

        public static Func<(DynamicValue Value, bool), DynamicValue> ProfileOfPair;

        public static Func<OffsetState, IEnumerable<FramePlanItem>> SweepLanes;

        public static Func<FramePlanItem, bool> IsLaneEntry;

        public static Func<ProfileBinding, IEnumerable<(LabelPosition Position, int Index)>> SolidVertices;

        public static Func<(LabelPosition Position, int Index), bool> IsVertexEntryKey;

        public static Func<(LabelPosition Position, int Index), int> VertexIndexG;

        public static Func<(LabelPosition Position, int Index), double> VertexHeightG;

        public static Func<ProfileBinding, bool> IsSolidEntry;

        public static Func<ProfileBinding, (double Y, double X)> SolidPlanarPoint;

        public static Func<OffsetState, (double Length, double Weight, double Angle)> SweepTriple;

        public static Func<(double Length, double Weight, double Angle), double> TripleFirst;

        public static Func<IGrouping<double, (double Length, double Weight, double Angle)>, double> TripleGroupKey;

        public static Func<(double Length, double Weight, double Angle), double> TripleThird;

        public static Func<IGrouping<double, (double Length, double Weight, double Angle)>, double> TripleGroupKeyB;

        public static Func<ProfileBinding, int> SolidIndex;

        public static Func<ProfileBinding, double> SolidHeight;

        public static Func<NamedItem2, bool> IsLayerEntry;

        public static Func<(double X, double Y), double> PairFirst;

        public static Func<IGrouping<double, (double X, double Y)>, double> PairGroupKey;

        public static Func<(double X, double Y), (double X, double Y)> PairSwap;

        public static Func<(double X, double Y), double> PairSecond;

        public static Func<Point3D, double> PointZ;

        public static Func<(DynamicValue Value, bool), IEnumerable<double>> PairProfileLengths;

        public static Func<Group, bool> IsGroupEntity;

        public static Func<ProfileBinding, int> SolidIndexB;

        public static Func<ProfileBinding, double> SolidHeightB;

        public static Func<devDept.Eyeshot.Entities.Region, IEnumerable<Point3D>> RegionPoints;

        public static Func<CalcerInterop.BodySet, IEnumerable<Point3D>> BodyPoints;

        public static Func<(LabelPosition Position, int Index), Point3D> VertexPoint3;

        public DelegateCache()
        {
        }

        /// <summary>
        /// The as-cast makes every type other than DynamicValue return false. A DynamicValue passes
        /// when CollectionHelpers.HasItems accepts its ParameterRanges and BaseSegment is set.
        /// </summary>
        internal bool IsPlacedProfileEntity(StructuralMember b)
        {
            DynamicValue value = b as DynamicValue;
            return value != null && CollectionHelpers.HasItems<(double, double)>(value.ParameterRanges) && value.BaseSegment != null;
        }

        internal int MeasureMass(FrameAnalysis b)
        {
            return b.Ordinal;
        }

        /// <summary>
        /// Each of these curve helpers returns GetIndex() unchanged, so any ordering or grouping
        /// built on them follows the curve index.
        /// </summary>
        internal int CurveIndexOf(Curve b)
        {
            return b.GetIndex();
        }

        internal bool IsSplineType(StructuralMember b)
        {
            return b is SegmentProfile;
        }

        internal int CurveRankOf(Curve b)
        {
            return b.GetIndex();
        }

        /// <summary>
        /// Since `null is ConnectionNode` is false, a null member also yields true here.
        /// </summary>
        internal bool IsNotDimensionType(StructuralMember b)
        {
            return !(b is ConnectionNode);
        }

        internal int CurveSlotOf(Curve b)
        {
            return b.GetIndex();
        }

        internal int CurveSlotBOf(Curve b)
        {
            return b.GetIndex();
        }

        internal bool IsSheetType(StructuralMember b)
        {
            return b is BoundedGeometryItem;
        }

        internal bool IsLaneType(StructuralMember b)
        {
            return b is FramePlanItem;
        }

        internal int CurveVertexIndexOf((Curve Curve, LabelPosition Position) b)
        {
            return b.Curve.GetIndex();
        }

        /// <summary>
        /// Drops Z and keeps only the planar coordinates, so vertices stacked at the same X and Y
        /// produce equal tuples.
        /// </summary>
        internal (double X, double Y) VertexXY((LabelPosition Position, int Index) b)
        {
            return ValueTuple.Create<double, double>(b.Position.GetPositionX(), b.Position.GetPositionY());
        }

        /// <summary>
        /// Returns the group's key, which is the shared (X, Y) the vertices were grouped by, rather
        /// than an average of the members.
        /// </summary>
        internal (double X, double Y) CentroidOfGroup(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidXOf((double X, double Y) b)
        {
            return b.X;
        }

        internal double CentroidYOf((double X, double Y) b)
        {
            return b.Y;
        }

        internal int VertexIndexOf((LabelPosition Position, int Index) b)
        {
            return b.Index;
        }

        /// <summary>
        /// Height is the position's Z coordinate. The vertex index is not used.
        /// </summary>
        internal double VertexHeightOf((LabelPosition Position, int Index) b)
        {
            return b.Position.GetPositionZ();
        }

        internal (double X, double Y) VertexXYB((LabelPosition Position, int Index) b)
        {
            return ValueTuple.Create<double, double>(b.Position.GetPositionX(), b.Position.GetPositionY());
        }

        internal (double X, double Y) CentroidOfGroupB(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidXOfB((double X, double Y) b)
        {
            return b.X;
        }

        internal double CentroidYOfB((double X, double Y) b)
        {
            return b.Y;
        }

        internal int VertexIndexOfB((LabelPosition Position, int Index) b)
        {
            return b.Index;
        }

        internal (double X, double Y) VertexXYC((LabelPosition Position, int Index) b)
        {
            return ValueTuple.Create<double, double>(b.Position.GetPositionX(), b.Position.GetPositionY());
        }

        internal (double X, double Y) CentroidOfGroupC(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidYOfC((double X, double Y) b)
        {
            return b.Y;
        }

        internal (double X, double Y) VertexXYD((LabelPosition Position, int Index) b)
        {
            return ValueTuple.Create<double, double>(b.Position.GetPositionX(), b.Position.GetPositionY());
        }

        internal (double X, double Y) CentroidOfGroupD(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidXOfD((double X, double Y) b)
        {
            return b.X;
        }

        internal bool IsRegionType(StructuralMember b)
        {
            return b is ProfileSketch;
        }

        internal int CurveVertexIndexOfB((Curve Curve, LabelPosition Position) b)
        {
            return b.Curve.GetIndex();
        }

        internal double VertexHeightOfB((LabelPosition Position, int Index) b)
        {
            return b.Position.GetPositionZ();
        }

        internal (double X, double Y) VertexXYE((LabelPosition Position, int Index) b)
        {
            return ValueTuple.Create<double, double>(b.Position.GetPositionX(), b.Position.GetPositionY());
        }

        internal (double X, double Y) CentroidOfGroupE(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidXOfE((double X, double Y) b)
        {
            return b.X;
        }

        internal double CentroidYOfE((double X, double Y) b)
        {
            return b.Y;
        }

        internal int CurveVertexIndexOfC((Curve Curve, LabelPosition Position) b)
        {
            return b.Curve.GetIndex();
        }

        internal int VertexIndexOfC((LabelPosition Position, int Index) b)
        {
            return b.Index;
        }

        internal (double X, double Y) CentroidOfGroupF(IGrouping<(double X, double Y), (LabelPosition Position, int Index)> b)
        {
            return b.Key;
        }

        internal double CentroidXOfF((double X, double Y) b)
        {
            return b.X;
        }

        internal double CentroidYOfF((double X, double Y) b)
        {
            return b.Y;
        }

        /// <summary>
        /// Both IsClosed helpers pass the call through unchanged; they only give the call a
        /// delegate-compatible shape.
        /// </summary>
        internal bool IsClosedCurveKindOf(RequestHandlerBase b)
        {
            return b.IsClosed();
        }

        internal bool IsClosedSurfaceKindOf(PersistentBase b)
        {
            return b.IsClosed();
        }

        internal bool IsSheetTypeB(StructuralMember b)
        {
            return b is BoundedGeometryItem;
        }

        internal bool IsLaneTypeB(StructuralMember b)
        {
            return b is FramePlanItem;
        }

        internal bool HasLoops(StructuralMember b)
        {
            // The as-cast rejects non-DynamicValue members before ContourSegments is read.
            DynamicValue value = b as DynamicValue;
            return value != null && value.ContourSegments.Count > 0;
        }

        /// <summary>
        /// As an ascending sort key, the negated Z puts the highest point first. For Z values 5 and
        /// 2, the keys are −5 and −2, so 5 comes first.
        /// </summary>
        internal double NegatedZ(Point3D b)
        {
            return -b.Z;
        }

        internal bool HasOwnerJoinOf(HatchFill b)
        {
            // A hatch fill passes when it has a contour.
            return b.GetContour() != null;
        }

        internal double NegatedZB(Point3D b)
        {
            return -b.Z;
        }

        internal bool IsUnboundProfileOf(DynamicValue b)
        {
            // A profile counts here only when Joint is null.
            return b.Joint == null;
        }

        internal double NegatedZC(Point3D b)
        {
            return -b.Z;
        }

        internal double NegatedZD(Point3D b)
        {
            return -b.Z;
        }

        internal DynamicValue ProfileOfPairOf((DynamicValue Value, bool) b)
        {
            // Keeps the DynamicValue and discards the paired flag.
            return b.Value;
        }

        /// <summary>
        /// Each state yields its start lane, then its end lane.
        /// </summary>
        internal IEnumerable<FramePlanItem> LanesOf(OffsetState b)
        {
            // Each call allocates a new two-element array. Null lanes are passed through as they
            // are.
            return new FramePlanItem[]
            {
                b.start,
                b.end
            };
        }

        internal bool IsLinkType(ProfileBinding b)
        {
            return b is Link;
        }

        internal (double Length, double Weight, double Angle) SweepTripleOf(OffsetState b)
        {
            // Returns the segment length, the length times the width of the first candidate's
            // profile, and the tangent angle. For length 4 and width 0.5, the second value is 2.
            // First() throws InvalidOperationException when candidates is empty.
            return ValueTuple.Create<double, double, double>(b.segment.Length, b.segment.Length * b.candidates.First<(DynamicValue, bool)>().Item1.GetWidth(), b.segment.Tan().Angle);
        }

        internal double TripleGroupKeyOf(IGrouping<double, (double Length, double Weight, double Angle)> b)
        {
            return b.Key;
        }

        internal double TripleSecondOf((double Length, double Weight, double Angle) b)
        {
            return b.Weight;
        }

        /// <summary>
        /// Negates the first-ranked index so an ascending sort lists larger indices first. For
        /// indices 3 and 7, the keys are −3 and −7, so 7 comes first.
        /// </summary>
        internal int NegatedSolidIndex(ProfileBinding b)
        {
            return -b.GetProfile().GetFirstRanked().Item2;
        }

        internal double NegatedSolidHeight(ProfileBinding b)
        {
            // Same negation trick on the first-ranked position's Z, putting higher profiles first
            // in an ascending sort.
            return -b.GetProfile().GetFirstRanked().Item1.GetPositionZ();
        }

        internal bool IsNamedLayer(NamedItem2 b)
        {
            // A layer passes only when its Name equals the string StringDecoder returns for this
            // fixed argument.
            return b.Name == StringDecoder.GetString(994831489);
        }

        internal double PairFirstOf((double X, double Y) b)
        {
            return b.X;
        }

        internal double PairSecondOf((double X, double Y) b)
        {
            return b.Y;
        }

        internal int NegatedSolidIndexB(ProfileBinding b)
        {
            return -b.GetProfile().GetFirstRanked().Item2;
        }

        internal IEnumerable<Point3D> BodyPointsOf(CalcerInterop.BodySet b)
        {
            // Flattens the points of every region in the set. The RegionPoints delegate is created
            // once and then reused, and the result is produced lazily as it is enumerated.
            return Enumerable.SelectMany<devDept.Eyeshot.Entities.Region, Point3D>(b.GetRegions(), CodeFilters.DelegateCache.RegionPoints ?? (CodeFilters.DelegateCache.RegionPoints = new Func<devDept.Eyeshot.Entities.Region, IEnumerable<Point3D>>(CodeFilters.DelegateCache.Instance.RegionPointsOf)));
        }

        internal IEnumerable<Point3D> RegionPointsOf(devDept.Eyeshot.Entities.Region b)
        {
            // The null-conditional call plus ?? yields an empty array both for a null region and
            // for a null point result. SelectMany therefore never receives a null sequence.
            return b?.GetPointsForBb() ?? new Point3D[0];
        }

        internal Point3D ToPoint3((LabelPosition Position, int Index) b)
        {
            // Builds a new point on each call from the position's three coordinates. The index
            // half of the pair is ignored.
            return new Point3D(b.Position.GetPositionX(), b.Position.GetPositionY(), b.Position.GetPositionZ());
        }
    }
}
