/*
 * Classifies, orders and filters the segments, curves, design groups and tuple records that
 * LeaderBuilder works with. IsLeftToRight and ReverseIfClosed choose a direction for a run of
 * segments from its endpoints or its winding, and GetAllLines joins the formatted lines of
 * qualifying sections. Each small nested matcher class holds one value in a public field, which
 * must be assigned before its method is used as a predicate, and compares records against that
 * value by reference or by name. FilterPredicates keeps a singleton Instance plus static delegate
 * fields that are filled from its instance methods on first use, so later LINQ calls reuse the
 * same delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class LeaderBuilder : TextSectionParser
{
    /// <summary>
    /// Only the first and last segments matter; the points in between are ignored. First and Last
    /// throw InvalidOperationException on an empty array. With a single segment both ends coincide,
    /// Atan2(0, 0) is 0, and the result is true.
    /// </summary>
    private bool IsLeftToRight(SegmentBehavior[] segments)
    {
        SegmentBehavior first = segments.First<SegmentBehavior>();
        SegmentBehavior last = segments.Last<SegmentBehavior>();
        // Atan2 gives the direction from the first point to the last in the range -π to π. For
        // example, (0,0) to (-1,0) gives π and (0,0) to (2,1) gives about 0.46.
        double angle = Math.Atan2(last.GetY() - first.GetY(), last.GetX() - first.GetX());
        bool result;
        // True covers the half-open range (-π/2, π/2]. A run pointing straight up (angle π/2)
        // counts as left to right, while one pointing straight down (-π/2) or one pointing left
        // (π) does not.
        if (angle > 1.5707963267948966 || angle <= -1.5707963267948966)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    private IEnumerable<SegmentBehavior> ReverseIfClosed(IEnumerable<SegmentBehavior> segments)
    {
        // Each segment is mapped to a Point3D and the whole polygon goes to IsClockwise together
        // with the constant 100. The input is enumerated here and may be enumerated again below,
        // so a lazy sequence would be evaluated twice.
        bool flag = AnnotationToolCommand.IsClockwise(segments.Select((SegmentBehavior j) => FilterPredicates.Instance.ToPoint3D2(j)).ToArray<Point3D>(), 100);
        IEnumerable<SegmentBehavior> result;
        if (flag)
        {
            // When IsClockwise reports true, a reversed, materialized copy is returned, so the
            // caller gets the opposite winding.
            result = segments.Reverse<SegmentBehavior>().ToArray<SegmentBehavior>();
        }
        else
        {
            // Otherwise the caller's own sequence is returned as is, not copied.
            result = segments;
        }
        return result;
    }

    /// <summary>
    /// Only sections that pass HasChildren2 contribute lines. Each section's formatted lines are
    /// followed by one decoded separator line, including after the last section. With no qualifying
    /// sections the result is an empty array.
    /// </summary>
    internal IEnumerable<string> GetAllLines()
    {
        List<string> list = new List<string>();
        foreach (ScriptSection section in from j in Sections
                                          where FilterPredicates.Instance.HasChildren2(j)
                                          select j)
        {
            list.AddRange(section.ToFormattedLines());
            list.Add(StringDecoder.GetString(994829768));
        }
        // The list is copied to an array so that callers cannot add to it through the returned
        // value.
        return list.ToArray();
    }

    /// <summary>
    /// Holds two item collections that MatchesAnyName searches by name. Both FirstItems and
    /// SecondItems must be assigned before use, since Any on a null source throws.
    /// </summary>
    private sealed class NamedItemFilter
    {
        public IEnumerable<ItemRecord> FirstItems;
        public IEnumerable<CacheItem> SecondItems;
        public Func<(string, double), bool> NamePredicate;

        internal bool MatchesAnyName((string, double) item)
        {
            // A fresh NameMatcher per call carries the tuple being tested into the two name
            // comparisons.
            NameMatcher matcher = new NameMatcher();
            matcher.Target = item;
            // Only the string part of the tuple is compared, with ordinal string equality, and the
            // double is ignored. Because || short-circuits, SecondItems is searched only when no
            // FirstItems entry matches.
            return FirstItems.Any(matcher.MatchesFirstName) || SecondItems.Any(matcher.MatchesSecondName);
        }
    }

    /// <summary>
    /// Compares the string of Target against an item's Name. A null Target string matches only
    /// items whose Name is also null.
    /// </summary>
    private sealed class NameMatcher
    {
        public (string, double) Target;

        internal bool MatchesFirstName(ItemRecord item)
        {
            return Target.Item1 == item.Name;
        }

        internal bool MatchesSecondName(CacheItem item)
        {
            return Target.Item1 == item.Name;
        }
    }

    private sealed class ReferenceMatcher
    {
        public RegionProfile Owner;
        public HatchFill Parent;

        /// <summary>
        /// Identity comparison: an equal but distinct RegionProfile does not match. If Owner was
        /// never set, only tuples whose first item is null match.
        /// </summary>
        internal bool MatchesOwner((RegionProfile, LoadCaseElement, string, double, NamedItem, double) item)
        {
            return ReferenceEquals(item.Item1, Owner);
        }

        internal bool MatchesParent((HatchFill, LoadCaseElement, string, double, NamedItem, double) item)
        {
            return ReferenceEquals(item.Item1, Parent);
        }
    }

    /// <summary>
    /// All three methods test the LoadCaseElement in the third tuple position by reference against
    /// Key.
    /// </summary>
    private sealed class LabelMatcher
    {
        public LoadCaseElement Key;
        public string Name;
        public Func<(string, string, LoadCaseElement, double, string), bool> Selector;

        internal bool MatchesKeyItem((string, string, LoadCaseElement, double, string) item)
        {
            return ReferenceEquals(item.Item3, Key);
        }

        internal bool MatchesKeyOnly((string, string, LoadCaseElement, double, string) item)
        {
            return ReferenceEquals(item.Item3, Key);
        }

        /// <summary>
        /// Requires both the same Key instance and an exact, case-sensitive match of the fifth
        /// tuple item against Name.
        /// </summary>
        internal bool MatchesKeyAndName((string, string, LoadCaseElement, double, string) item)
        {
            return ReferenceEquals(item.Item3, Key) && item.Item5 == Name;
        }
    }

    /// <summary>
    /// This matcher and the three that follow take the (string, LoadCaseElement, LayerRecord) tuple
    /// shape that ToTaggedRecord builds. Each one matches on reference identity of the
    /// LoadCaseElement in the middle position.
    /// </summary>
    private sealed class SourceOwnerMatcher
    {
        public LoadCaseElement Source;

        internal bool MatchesSource((string, LoadCaseElement, LayerRecord) item)
        {
            return ReferenceEquals(item.Item2, Source);
        }
    }

    private sealed class OriginMatcher
    {
        public LoadCaseElement Origin;

        internal bool MatchesOrigin((string, LoadCaseElement, LayerRecord) item)
        {
            return ReferenceEquals(item.Item2, Origin);
        }
    }

    private sealed class AnchorMatcher
    {
        public LoadCaseElement Anchor;

        internal bool MatchesAnchor((string, LoadCaseElement, LayerRecord) item)
        {
            return ReferenceEquals(item.Item2, Anchor);
        }
    }

    /// <summary>
    /// Finds other annotations related to Current.
    /// </summary>
    private sealed class RelatedItemMatcher
    {
        public Annotation2 Current;

        internal bool IsRelatedToOther(Annotation2 other)
        {
            // The reference check comes first, so an annotation is never reported as related to
            // itself and IsRelatedTo is only called for other instances.
            return !ReferenceEquals(Current, other) && Current.IsRelatedTo(other);
        }
    }

    private sealed class ReferenceOwnerMatcher
    {
        public LoadCaseElement Reference;

        internal bool MatchesReference((string, LoadCaseElement, LayerRecord) item)
        {
            return ReferenceEquals(item.Item2, Reference);
        }
    }

    /// <summary>
    /// Tests whether a plan item lies in a circle around the Center segment's coordinates.
    /// </summary>
    private sealed class PointNearbyFilter
    {
        public SegmentBehavior Center;
        public Func<FramePlanItem, bool> Filter;

        internal bool IsInsideCircle(FramePlanItem item)
        {
            // The item location is cast to Point2D, which throws if GetLocation returns another
            // type. It is fetched once for X and once for Y, and the constant 1 is passed as the
            // last argument.
            return AnnotationToolCommand.IsPointInCircle(Center.GetX(), Center.GetY(), ((Point2D)item.GetLocation()).X, ((Point2D)item.GetLocation()).Y, 1d);
        }
    }

    [Serializable]
    private sealed partial class FilterPredicates
    {
        /// <summary>
        /// The static delegate fields start as null. The methods below assign some of them the
        /// first time they are needed through the pattern field ?? (field = Instance.Method), so
        /// each delegate is created once and then reused.
        /// </summary>
        public static Func<PointObjectRef, bool> HasAttachments;
        public static Func<SegmentBehavior, bool> HasChildren;
        public static Func<PointObjectRef, bool> HasShapeData;
        public static Func<PointObjectRef, ArgumentInfo> ToShapeRecord;
        public static Func<SegmentBehavior, IEnumerable<ArgumentInfo>> GetShapeRecords;
        public static Func<ArgumentInfo, IEnumerable<CacheItem>> GetVertices;
        public static Func<CacheItem, string> GetVertexKey;
        public static Func<IGrouping<string, CacheItem>, CacheItem> FirstVertexInGroup;
        public static Func<ArgumentInfo, IEnumerable<ItemRecord>> GetEdges;
        public static Func<ItemRecord, string> GetEdgeKey;
        public static Func<IGrouping<string, ItemRecord>, ItemRecord> FirstEdgeInGroup;
        public static Func<ArgumentInfo, IEnumerable<ValuationInputs>> GetFaces;
        public static Func<ValuationInputs, string> GetFaceKey;
        public static Func<IGrouping<string, ValuationInputs>, ValuationInputs> FirstFaceInGroup;
        public static Func<ValuationInputs, (string, string, double, double)> GetFaceMeasures;
        public static Func<(string, string, double, double), bool> HasValidMeasures;
        public static Func<DesignGroup, IEnumerable<SegmentBehavior>> GetSubEntities;
        public static Func<Curve2, IEnumerable<SegmentBehavior>> GetChildEntities;
        public static Func<SectionProfile, IEnumerable<SegmentBehavior>> GetSourceEntities;
        public static Func<SegmentBehavior, bool> IsLeafEntity;
        public static Func<(double, double), (double, double)> ProjectPair;
        public static Func<ConvertedValue, bool> IsPresentFace;
        public static Func<ConvertedValue, bool> IsPresentEdge;
        public static Func<ConvertedValue, bool> IsPresentVertex;
        public static Func<ConvertedValue, bool> IsPresentLoop;
        public static Func<ConvertedValue, bool> IsPresentShell;
        public static Func<DesignGroup, NamedItem3> GetOwnerItem;
        public static Func<NamedItem3, bool> IsPlanarFace;
        public static Func<NamedItem3, bool> IsRingEdge;
        public static Func<NamedItem3, bool> IsCurveEdge;
        public static Func<Curve2, bool> IsNotSpecialKind;
        public static Func<Curve2, CalcerBase> GetKindName;
        public static Func<Curve2, bool> IsNamedKind;
        public static Func<Curve2, CalcerBase> GetNamedKind;
        public static Func<Curve2, bool> IsTaggedKind;
        public static Func<Curve2, CalcerBase> GetTaggedKind;
        public static Func<CalcerBase, bool> IsSolidKind;
        public static Func<CalcerBase, bool> IsSurfaceKind;
        public static Func<NamedItem3, bool> IsOpenFace;
        public static Func<NamedItem3, bool> IsClosedFace;
        public static Func<NamedItem3, bool> IsOuterFace;
        public static Func<NamedItem3, bool> IsInnerFace;
        public static Func<CalcerBase, bool> IsLinkedKind;
        public static Func<QuoteCollection, IEnumerable<Quote>> GetLinkedEdges;
        public static Func<(string, string, double, double), bool> HasValidBounds;
        public static Func<(string, string, LoadCaseElement, double, string), bool> HasValidTag;
        public static Func<ArgumentInfo, IEnumerable<BindingSource>> GetFaceGroups;
        public static Func<BindingSource, (string, LoadCaseElement, LayerRecord)> ToFaceGroupKey;
        public static Func<(string, string, double, double), string> GetBoundsLabel;
        public static Func<Curve2, bool> IsFirstCategory;
        public static Func<Curve2, bool> IsSecondCategory;
        public static Func<Curve2, bool> IsThirdCategory;
        public static Func<Curve2, bool> IsFourthCategory;
        public static Func<DesignGroup, bool> IsFirstItemKind;
        public static Func<DesignGroup, bool> IsSecondItemKind;
        public static Func<DesignGroup, bool> IsThirdItemKind;
        public static Func<DesignGroup, bool> IsFourthItemKind;
        public static Func<DesignGroup, bool> IsFifthItemKind;
        public static Func<Curve2, bool> IsFirstSimpleKind;
        public static Func<Curve2, bool> IsSecondSimpleKind;
        public static Func<Curve2, bool> IsThirdSimpleKind;
        public static Func<SegmentBehavior, bool> IsFirstLeaf;
        public static Func<SegmentBehavior, bool> IsSecondLeaf;
        public static Func<ArgumentInfo, IEnumerable<BindingSource>> GetFaceEdges;
        public static Func<BindingSource, (string, LoadCaseElement, LayerRecord)> ToEdgeKey;
        public static Func<Curve2, bool> IsFirstFlagged;
        public static Func<Curve2, bool> IsSecondFlagged;
        public static Func<StructuralMember, bool> IsPlacedItem;
        public static Func<SegmentBehavior, bool> IsMarkedEntity;
        public static Func<NamedItem2, bool> IsPresentHole;
        public static Func<NamedItem2, bool> IsPresentRing;
        public static Func<PointObjectRef, bool> HasFirstFeature;
        public static Func<PointObjectRef, bool> HasSecondFeature;
        public static Func<SegmentBehavior, bool> IsFirstMarked;
        public static Func<SegmentBehavior, bool> IsSecondMarked;
        public static Func<SegmentBehavior, Point3D> ToPoint3D;
        public static Func<ScriptSection, bool> IsSelectedItem;
        /// <summary>
        /// The single instance whose methods back the cached delegates.
        /// </summary>
        public static readonly FilterPredicates Instance = new FilterPredicates();

        internal bool HasFeatures(SegmentBehavior segment)
        {
            // True as soon as one point reference has a non-null Joint. A segment with no point
            // references gives false.
            return segment.PointRefs.Any(HasAttachments ?? (HasAttachments = Instance.HasFeatureData));
        }

        internal bool HasFeatureData(PointObjectRef pointRef)
        {
            return pointRef.Joint != null;
        }

        internal IEnumerable<ArgumentInfo> GetFeatureShapes(SegmentBehavior segment)
        {
            // The Where step drops references with a null Joint before Select reads Joint.Context,
            // so GetShapeData never dereferences a null Joint here. The result is lazy and is
            // evaluated each time it is enumerated.
            return segment.PointRefs.Where(HasShapeData ?? (HasShapeData = Instance.HasFeatureShape)).Select(ToShapeRecord ?? (ToShapeRecord = Instance.GetShapeData));
        }

        internal bool HasFeatureShape(PointObjectRef pointRef)
        {
            return pointRef.Joint != null;
        }

        /// <summary>
        /// Throws NullReferenceException if called directly with a reference whose Joint is null.
        /// </summary>
        internal ArgumentInfo GetShapeData(PointObjectRef pointRef)
        {
            return pointRef.Joint.Context;
        }

        internal IEnumerable<CacheItem> GetShapeVertices(ArgumentInfo info)
        {
            return info.Entries;
        }

        internal string GetVertexName(CacheItem item)
        {
            return item.Name;
        }

        /// <summary>
        /// Used after GroupBy with GetVertexName as the key, this keeps the first item for each
        /// name in source order. A group is never empty, so First cannot throw.
        /// </summary>
        internal CacheItem FirstVertexOfGroup(IGrouping<string, CacheItem> group)
        {
            return group.First<CacheItem>();
        }

        internal IEnumerable<ItemRecord> GetShapeEdges(ArgumentInfo info)
        {
            return info.Groups;
        }

        internal string GetEdgeName(ItemRecord item)
        {
            return item.Name;
        }

        /// <summary>
        /// Same first-per-name selection as FirstVertexOfGroup, applied to ItemRecord groups.
        /// </summary>
        internal ItemRecord FirstEdgeOfGroup(IGrouping<string, ItemRecord> group)
        {
            return group.First<ItemRecord>();
        }

        internal string GetFaceName(ValuationInputs item)
        {
            return item.Name;
        }

        /// <summary>
        /// Same first-per-name selection, applied to ValuationInputs groups.
        /// </summary>
        internal ValuationInputs FirstFaceOfGroup(IGrouping<string, ValuationInputs> group)
        {
            return group.First<ValuationInputs>();
        }

        /// <summary>
        /// Only the exact empty string counts; a null second item returns false.
        /// </summary>
        internal bool HasEmptyLabel((string, string, double, double) item)
        {
            return item.Item2 == string.Empty;
        }

        internal IEnumerable<SegmentBehavior> GetUeSubEntities(Curve2 curve)
        {
            return curve.Segments;
        }

        internal IEnumerable<SegmentBehavior> GetIqSourceEntities(SectionProfile profile)
        {
            return profile.Segments;
        }

        /// <summary>
        /// Returns false only when a segment has no point references, a null or empty label and all
        /// six flags clear. Any one of these being present returns true early.
        /// </summary>
        internal bool IsEmptyEntity(SegmentBehavior segment)
        {
            if (!CollectionHelpers.HasAny<PointObjectRef>(segment.PointRefs))
            {
                if (segment.Label == null || segment.Label == string.Empty)
                {
                    if (!segment.Flag1 && !segment.Flag2 && !segment.Flag3 && !segment.Flag4 && !segment.Flag5)
                    {
                        // Reached only with no references, no label and Flag1 to Flag5 all false,
                        // so Flag6 alone decides the result here.
                        return segment.Flag6;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// IsPresentA, IsPresentB and IsPresentC are the same null test.
        /// </summary>
        internal bool IsPresentA(ConvertedValue value)
        {
            return value != null;
        }

        internal bool IsPresentB(ConvertedValue value)
        {
            return value != null;
        }

        internal bool IsPresentC(ConvertedValue value)
        {
            return value != null;
        }

        internal NamedItem3 GetAgzOwnerItem(DesignGroup group)
        {
            return group.Item;
        }

        /// <summary>
        /// Type tests return false for null, so a missing item never counts as BeamDesignResultJob.
        /// IsDerivedB and IsDerivedC apply the same test.
        /// </summary>
        internal bool IsDerivedA(NamedItem3 item)
        {
            return item is BeamDesignResultJob;
        }

        internal bool IsDerivedB(NamedItem3 item)
        {
            return item is BeamDesignResultJob;
        }

        internal bool IsDerivedC(NamedItem3 item)
        {
            return item is BeamDesignResultJob;
        }

        internal bool IsNotSpecialUe(Curve2 curve)
        {
            // The label is upper-cased with the current culture and then compared ordinally with
            // the decoded constant, so mixed-case labels that upper-case to it match. A null label
            // would throw.
            return curve.GetLabel().ToUpper() != StringDecoder.GetString(995023622);
        }

        /// <summary>
        /// GetUeSource, GetUeTarget and GetUeOwner all return the same stroke field.
        /// </summary>
        internal CalcerBase GetUeSource(Curve2 curve)
        {
            return curve.stroke;
        }

        internal CalcerBase GetUeTarget(Curve2 curve)
        {
            return curve.stroke;
        }

        internal CalcerBase GetUeOwner(Curve2 curve)
        {
            return curve.stroke;
        }

        /// <summary>
        /// True only for Contour instances or subclasses of it; null gives false.
        /// </summary>
        internal bool IsKindA(CalcerBase calcer)
        {
            return calcer is Contour;
        }

        /// <summary>
        /// IsKindB and IsKindC both test for ColumnDesign.
        /// </summary>
        internal bool IsKindB(NamedItem3 item)
        {
            return item is ColumnDesign;
        }

        internal bool IsKindC(NamedItem3 item)
        {
            return item is ColumnDesign;
        }

        internal bool IsKindD(CalcerBase calcer)
        {
            return calcer is MarkerPlot;
        }

        internal IEnumerable<Quote> GetLoopItems(QuoteCollection collection)
        {
            return collection.Quotes;
        }

        /// <summary>
        /// Exact comparison with zero: -0.0 counts as zero, while NaN is not equal to 0 and so
        /// counts as non-zero.
        /// </summary>
        internal bool HasNonZeroMeasure((string, string, double, double) item)
        {
            return item.Item3 != 0d;
        }

        /// <summary>
        /// GetShapeGroups and GetShapeRecordItems both return GetStories unchanged.
        /// </summary>
        internal IEnumerable<BindingSource> GetShapeGroups(ArgumentInfo info)
        {
            return info.GetStories();
        }

        /// <summary>
        /// Builds the (name, element, layer) tuple that the owner, source, origin, anchor and
        /// reference matchers filter on.
        /// </summary>
        internal (string, LoadCaseElement, LayerRecord) ToTaggedRecord(BindingSource source)
        {
            // Each value is looked up by its static key and cast. A value of the wrong type throws
            // InvalidCastException, while a null value passes through the cast as null.
            string name = (string)source.GetValue(BindingSource.damageTypeLab);
            LoadCaseElement element = (LoadCaseElement)source.GetValue(BindingSource.loadCaseItem);
            return (name, element, (LayerRecord)source.GetValue(BindingSource.delFileKnot));
        }

        internal string GetLabel((string, string, double, double) item)
        {
            return item.Item1;
        }

        /// <summary>
        /// IsUnlinkedNamed and IsUnlinkedTyped are the same test: not hidden and a label equal to
        /// the same decoded constant.
        /// </summary>
        internal bool IsUnlinkedNamed(Curve2 curve)
        {
            return !curve.isHidden && curve.GetLabel().ToUpper() == StringDecoder.GetString(994625941);
        }

        /// <summary>
        /// The hidden-state counterpart of IsUnlinkedNamed, which also requires the stroke to be a
        /// Contour. The checks run left to right, so GetLabel is not called for curves that are not
        /// hidden.
        /// </summary>
        internal bool IsLinkedSpecial(Curve2 curve)
        {
            return curve.isHidden && curve.GetLabel().ToUpper() == StringDecoder.GetString(994625941) && curve.stroke is Contour;
        }

        internal bool IsUnlinkedTyped(Curve2 curve)
        {
            return !curve.isHidden && curve.GetLabel().ToUpper() == StringDecoder.GetString(994625941);
        }

        internal bool IsNamedUe(Curve2 curve)
        {
            return curve.GetLabel().ToUpper() == StringDecoder.GetString(994625941);
        }

        internal bool IsNamedAgz(DesignGroup group)
        {
            return group.GetKind().ToUpper() == StringDecoder.GetString(995049601);
        }

        /// <summary>
        /// GetKind and ToUpper may run twice when the first comparison fails.
        /// </summary>
        internal bool IsNamedOrOtherAgz(DesignGroup group)
        {
            return group.GetKind().ToUpper() == StringDecoder.GetString(995058589) || group.GetKind().ToUpper() == StringDecoder.GetString(995023296);
        }

        internal bool IsNamedAgzKind(DesignGroup group)
        {
            return group.GetKind().ToUpper() == StringDecoder.GetString(995058589);
        }

        /// <summary>
        /// Accepts either of two decoded labels. The second is the same constant that
        /// IsNotSpecialUe rejects.
        /// </summary>
        internal bool IsNamedOrDefaultUe(Curve2 curve)
        {
            return curve.GetLabel().ToUpper() == StringDecoder.GetString(994629339) || curve.GetLabel().ToUpper() == StringDecoder.GetString(995023622);
        }

        internal bool IsUnlinkedDefault(Curve2 curve)
        {
            return !curve.isHidden && curve.GetLabel().ToUpper() == StringDecoder.GetString(994629339);
        }

        /// <summary>
        /// Label match plus a non-null fill field.
        /// </summary>
        internal bool IsNamedWithTarget(Curve2 curve)
        {
            return curve.GetLabel().ToUpper() == StringDecoder.GetString(994625941) && curve.fill != null;
        }

        /// <summary>
        /// True if any of Flag1 to Flag6 is set. Whenever this is true, IsEmptyEntity also returns
        /// true.
        /// </summary>
        internal bool HasAnyFlag(SegmentBehavior segment)
        {
            return segment.Flag1 || segment.Flag2 || segment.Flag3 || segment.Flag4 || segment.Flag5 || segment.Flag6;
        }

        internal IEnumerable<BindingSource> GetShapeRecordItems(ArgumentInfo info)
        {
            return info.GetStories();
        }
    }
}
