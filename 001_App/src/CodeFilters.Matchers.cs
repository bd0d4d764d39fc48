/*
 * Nested helper classes of CodeFilters, each holding a few captured values in public fields and
 * exposing predicates or small projections over curves, named entries and tuples. HasLinkedTarget
 * shows how they are used: a predicate's method is wrapped in a Func and passed to Any. Because
 * every predicate reads its fields when it is called, a caller must fill the fields first, and
 * changing a field such as a CodeMatchers counter changes what later calls accept. Several helpers
 * reach the owning CodeFilters through a chain of Context and Scope links (for example CalcerNode
 * to CurveCalcer to CodeMatchers to ExportContext to Owner), so every link must be set before
 * those predicates run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class CodeFilters
{
    /// <summary>The export's shared state: the builder it reads, the ETABS version it writes and the filters' owner.</summary>
    private sealed class ExportContext
    {
        public RegionBuilder2 Options;

        public BuildingDB.DB.EtabsVersion Version;

        /// <summary>
        /// The CodeFilters instance whose pointItemsByKeyAndIndex and shellItemsByKey the nested
        /// predicates reach through their Context and Scope chains.
        /// </summary>
        public CodeFilters Owner;

        // The export's two passes over a story's regions, written as the same two passes over its fills: the slice pass
        // takes a fill that is symmetric and has a contour (the inline filter beside it), the contour pass a fill with a
        // contour (HasOwnerJoinOf). A region's category is read where a fill's contour is (the same two special names).
        internal bool IsActiveItem(RegionProfile region)
        {
            // Both conditions must hold, so a region that has a category but is not symmetric is
            // rejected; every region IsActiveItem accepts is also accepted by IsLiveItem.
            return region.IsSymmetric && region.GetCategory() != null;
        }

        internal bool IsLiveItem(RegionProfile region)
        {
            // Only the category is tested here; symmetry is ignored.
            return region.GetCategory() != null;
        }
    }

    /// <summary>
    /// The name counters of the export. Each Matches method tells whether an item already holds the
    /// name its counter would give next, so the caller steps the counter until the name is free.
    /// </summary>
    private sealed class CodeMatchers
    {
        /// <summary>
        /// The ExportContext that CurveCalcer, HatchBoundary and FlagRef-style helpers step through
        /// to reach the owner's maps.
        /// </summary>
        public ExportContext Scope;

        public int Level;

        public int Group;

        public int Serial;

        public int Sequence;

        public int FirstNumber;

        public int SecondNumber;

        public int ThirdNumber;

        public int FourthNumber;

        /// <summary>
        /// The name is a fixed prefix followed by the counter's ToString, compared with == (ordinal
        /// and case-sensitive). For example, with FirstNumber 7 only the prefix followed by "7"
        /// matches, and a name ending in "07" does not.
        /// </summary>
        internal bool MatchesFirstNumberA(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994804453) + FirstNumber.ToString();
        }

        internal bool MatchesSecondNumberA(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994833601) + SecondNumber.ToString();
        }

        /// <summary>
        /// Same prefix and counter as MatchesFirstNumberA; the A, B and D variants give identical
        /// results for the same entry.
        /// </summary>
        internal bool MatchesFirstNumberB(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994804453) + FirstNumber.ToString();
        }

        internal bool MatchesSecondNumberB(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994833601) + SecondNumber.ToString();
        }

        /// <summary>
        /// ThirdNumber and FourthNumber follow the same prefix-plus-counter rule as the first two
        /// counters, each with its own prefix.
        /// </summary>
        internal bool MatchesThirdNumberA(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994831812) + ThirdNumber.ToString();
        }

        internal bool MatchesFourthNumberA(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994804429) + FourthNumber.ToString();
        }

        internal bool MatchesFirstNumberD(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994804453) + FirstNumber.ToString();
        }

        internal bool MatchesSecondNumberC(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994833601) + SecondNumber.ToString();
        }

        internal bool MatchesThirdNumberB(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994831812) + ThirdNumber.ToString();
        }

        internal bool MatchesFourthNumberB(SegmentEntry b)
        {
            return b.GetName() == StringDecoder.GetString(994804429) + FourthNumber.ToString();
        }

        /// <summary>
        /// Level matchers A, B, D, E, G, H, J and K share one prefix and return the same result for
        /// the same series.
        /// </summary>
        internal bool MatchesLevelA(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelB(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelC(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994804445) + Level.ToString();
        }

        /// <summary>
        /// Group and Sequence names use their own prefixes; the Group variants A to D and the
        /// Sequence variants A and B are interchangeable.
        /// </summary>
        internal bool MatchesGroupA(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831505) + Group.ToString();
        }

        internal bool MatchesLevelD(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelE(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelF(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994804445) + Level.ToString();
        }

        internal bool MatchesGroupB(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831505) + Group.ToString();
        }

        internal bool MatchesLevelG(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelH(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelI(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994804445) + Level.ToString();
        }

        internal bool MatchesSequenceA(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994832893) + Sequence.ToString();
        }

        internal bool MatchesGroupC(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831505) + Group.ToString();
        }

        internal bool MatchesLevelJ(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelK(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831489) + Level.ToString();
        }

        internal bool MatchesLevelL(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994804445) + Level.ToString();
        }

        internal bool MatchesSequenceB(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994832893) + Sequence.ToString();
        }

        internal bool MatchesGroupD(NamedSeries b)
        {
            return b.GetName() == StringDecoder.GetString(994831505) + Group.ToString();
        }
    }

    /// <summary>Accepts the first story at or above the hatch entry's bucket point.</summary>
    private sealed class ElevationFilter
    {
        /// <summary>
        /// Only Item2 of this tuple is read: the Z of its Point is the threshold elevation.
        /// </summary>
        public (FrameAnalysis, Bucket, Assignment, double, double, double) Range;

        internal bool AboveBase(Curve b)
        {
            // The comparison is inclusive. With a bucket Z of 3.0, a curve at elevation 3.0 passes
            // and one at 2.99 fails.
            return b.GetElevation() >= this.Range.Item2.Point.Z;
        }
    }

    private sealed class HeightFilter
    {
        public ConnectionNode Section;

        internal bool AboveHeight(Curve b)
        {
            // The threshold is the Z of the section node's location, with the same inclusive
            // comparison; HeightCheck applies the identical test.
            return b.GetElevation() >= this.Section.GetLocation().Z;
        }
    }

    private sealed class HeightCheck
    {
        public ConnectionNode Section;

        internal bool AboveHeight(Curve b)
        {
            return b.GetElevation() >= this.Section.GetLocation().Z;
        }
    }

    private sealed class AnchorFilter
    {
        public FramePlanItem Anchor;

        internal bool MatchesStart(Curve b)
        {
            // A curve passes when FindPoint returns a non-null result for the anchor's start
            // point; MatchesEnd applies the same test to the end point.
            return b.FindPoint(this.Anchor.GetStartPoint()) != null;
        }

        internal bool MatchesEnd(Curve b)
        {
            return b.FindPoint(this.Anchor.GetEndPoint()) != null;
        }
    }

    /// <summary>The code, ends and story span of a lane connector, as EdgeMatcher holds a sheet's.</summary>
    private sealed class KeyMatcher
    {
        /// <summary>
        /// Only the first character of Code is compared, so Code and each entry's name must be
        /// non-empty, or First throws InvalidOperationException.
        /// </summary>
        public string Code;

        public LabelPosition FirstRef;

        public LabelPosition SecondRef;

        public int Index;

        internal bool Matches(SegmentEntry b)
        {
            // All four parts must agree. The entry's weight is compared with Index, and two names
            // that share only their first character still match.
            return b.GetName().First() == this.Code.First() && b.GetPrimary() == this.FirstRef && b.GetSecondary() == this.SecondRef && b.GetWeight() == this.Index;
        }
    }

    /// <summary>The code, ends and story span of a contour segment's connector.</summary>
    private sealed class DimensionLink
    {
        public string Code;

        public LabelPosition FirstRef;

        public LabelPosition SecondRef;

        public int Index;

        internal bool Matches(SegmentEntry b)
        {
            // Identical test to KeyMatcher.Matches: first character of the name, both ends, and
            // weight against Index.
            return b.GetName().First() == this.Code.First() && b.GetPrimary() == this.FirstRef && b.GetSecondary() == this.SecondRef && b.GetWeight() == this.Index;
        }
    }

    private sealed class LabelPlacement
    {
        public CodeFilters.LinkContext Scope;

        public Point3D Location;

        public Curve Target;

        internal bool MatchesLocation(Curve b)
        {
            return b.FindPoint(this.Location) != null;
        }

        internal bool MatchesLink(Link b)
        {
            // The object cast makes the shell-item test a reference comparison against the item
            // stored under Cell in the owner's shellItemsByKey. The link's curve must also equal
            // Target.
            return (object)b.GetShellItem() == this.Scope.Scope.Scope.Owner.shellItemsByKey[this.Scope.Cell] && b.GetCurve() == this.Target;
        }
    }

    /// <summary>The region whose contours are made, with the code counters.</summary>
    private sealed class CurveCalcer
    {
        public CodeFilters.CodeMatchers Context;

        public RegionProfile Store;

        internal bool MatchesOwner((object, PointChain, int) b)
        {
            // Item1 is typed object, so this is a reference comparison with the region, not an
            // equality check.
            return b.Item1 == this.Store;
        }

        internal bool MatchesStore(CommandGroup b)
        {
            // When the region has no category, the ?. yields null, and the group matches only if
            // its label is also null.
            return b.GetLabel() == this.Store.GetCategory()?.ToText();
        }
    }

    private sealed class CalcerNode
    {
        public CodeFilters.CurveCalcer Context;

        public Point3D Point;

        public Curve Target;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        internal bool HasLinkedTarget(AssignmentRecord b)
        {
            // A new filter is built for each record, holding this node and the record;
            // MatchesContourEntry then reads both while scanning the owner's keys.
            CodeFilters.ContourEntryHolderFilter filter = new CodeFilters.ContourEntryHolderFilter();
            filter.Holder = this;
            filter.Contour = b;
            // True only if at least one key of pointItemsByKeyAndIndex passes the filter and the
            // record's curve is Target. Because && short-circuits, the curve is checked only after
            // the key scan succeeds.
            return this.Context.Context.Scope.Owner.pointItemsByKeyAndIndex.Keys.Any(new Func<(object, PointChain, int), bool>(filter.MatchesContourEntry)) && filter.Contour.GetCurve() == this.Target;
        }
    }

    private sealed class LinkScopeB
    {
        public CodeFilters.HatchRef Context;

        public Point3D Point;

        public Curve Target;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        internal bool HasLinkedTarget(AssignmentRecord b)
        {
            CodeFilters.ContourEntryHolderFilterB filter = new CodeFilters.ContourEntryHolderFilterB();
            filter.Holder = this;
            filter.Contour = b;
            // Same test as CalcerNode.HasLinkedTarget, but the owner is reached through the
            // HatchRef's Scope, two links instead of three.
            return this.Context.Scope.Scope.Owner.pointItemsByKeyAndIndex.Keys.Any(new Func<(object, PointChain, int), bool>(filter.MatchesContourEntry)) && filter.Contour.GetCurve() == this.Target;
        }
    }

    /// <summary>The unbound profile whose contours are made, with the code counters.</summary>
    private sealed class HatchBoundary
    {
        public CodeFilters.CodeMatchers Context;

        public DynamicValue Owner;

        internal bool MatchesOwner((object, PointChain, int) b)
        {
            // Reference comparison of the tuple's first item against the DynamicValue.
            return b.Item1 == this.Owner;
        }

        internal bool MatchesType(CommandGroup b)
        {
            // A group matches when its label equals the name of the owner's finish.
            return b.GetLabel() == this.Owner.GetFinish().GetName();
        }
    }

    private sealed class FlagRef
    {
        public CodeFilters.HatchBoundary Context;

        public Point3D Point;

        public Curve Target;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }

        internal bool HasLinkedTarget(AssignmentRecord b)
        {
            CodeFilters.ContourEntryFilter filter = new CodeFilters.ContourEntryFilter();
            filter.Holder = this;
            filter.Contour = b;
            // Same pattern as CalcerNode, with the owner reached through HatchBoundary, then
            // CodeMatchers, then ExportContext.
            return this.Context.Context.Scope.Owner.pointItemsByKeyAndIndex.Keys.Any(new Func<(object, PointChain, int), bool>(filter.MatchesContourEntry)) && filter.Contour.GetCurve() == this.Target;
        }
    }

    /// <summary>A region slice projected onto its plane, as PlanarPathBuilder does for hatch holes.</summary>
    private sealed class SectionProfile
    {
        /// <summary>
        /// The Z that ToPoint3D stamps onto every point, keeping X and Y unchanged.
        /// </summary>
        public double Elevation;

        public int Offset;

        public bool Flag;

        public List<(LabelPosition Position, int Index)> Pairs;

        internal Point3D ToPoint3D(Point3D b)
        {
            return new Point3D(b.X, b.Y, this.Elevation);
        }

        internal (LabelPosition, int) ToPair((Curve Curve, LabelPosition Position) b)
        {
            // The index counts back from Offset. For example, Offset 10 and a curve index of 3
            // give 7, so a higher curve index gives a smaller value.
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }

        internal bool SequenceMatches(NamedSeries b)
        {
            // The flag must match, and the ranked positions must equal Pairs element by element in
            // order; the same pairs in another order do not match. A null Pairs makes
            // SequenceEqual throw ArgumentNullException.
            return b.IsSelected == this.Flag && b.GetRankedPositions().SequenceEqual<(LabelPosition, int)>(this.Pairs);
        }
    }

    private sealed class DocumentRef
    {
        public CodeFilters.CodeMatchers Context;

        public int Offset;

        internal (LabelPosition, int) ToPair((Curve Curve, LabelPosition Position) b)
        {
            // Same back-counting from Offset as SectionProfile.ToPair.
            return (b.Position, this.Offset - b.Curve.GetIndex());
        }
    }

    private sealed class FaceVertex
    {
        public Point3D Point;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }
    }

    /// <summary>Lifts a band segment's start point to the hatch's level.</summary>
    private sealed class SegmentProjector
    {
        public CodeFilters.CodeMatchers Context;

        public double Level;

        internal Point3D Project(Segment2D b)
        {
            // Only P0 is used: its X and Y are kept, Z becomes Level, and P1 is ignored.
            return new Point3D(b.P0.X, b.P0.Y, this.Level);
        }
    }

    private sealed class EdgePoint
    {
        public Point3D Point;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }
    }

    private sealed class NameFilter
    {
        public CodeFilters.IndexedVertexMapper Context;

        public string Prefix;

        internal bool MatchesName(ExtrudedPath b)
        {
            // The expected name is Prefix followed by the Serial counter reached through
            // Context.Converter.Context, read at call time so a changed counter changes the match.
            return b.GetName() == this.Prefix + this.Context.Converter.Context.Serial.ToString();
        }
    }

    private sealed class PointFilterB
    {
        public Point3D Point;

        internal bool MatchesPoint(Curve b)
        {
            return b.FindPoint(this.Point) != null;
        }
    }

    /// <summary>The member kind of a story whose bundles are read.</summary>
    private sealed class GroupKey
    {
        public NamedItem4 Kind;

        internal bool IsKind(OffsetState b)
        {
            // The five IsKind variants all apply the same == test between the state's source and
            // Kind.
            return b.source == this.Kind;
        }

        internal bool IsKindA(OffsetState b)
        {
            return b.source == this.Kind;
        }

        internal bool IsKindB(OffsetState b)
        {
            return b.source == this.Kind;
        }

        internal bool IsKindC(OffsetState b)
        {
            return b.source == this.Kind;
        }

        internal bool IsKindD(OffsetState b)
        {
            return b.source == this.Kind;
        }
    }
}
