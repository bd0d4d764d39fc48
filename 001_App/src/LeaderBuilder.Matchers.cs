/*
 * Holds small predicate and matcher classes nested in LeaderBuilder, each keeping the value it
 * compares against in a public field so that an instance method can be passed to LINQ as a
 * delegate. A static cache keeps dynamic conversion call sites that are created lazily and shared
 * by the builder's code. LeaderMarker draws coloured axis leaders at a level height.
 * StoryDriftRecord holds the five text values of one story row. TextSectionParser splits text
 * lines into sections that each start at a marker token and collect the token rows after it, and
 * FlattenLines turns those sections back into lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using Microsoft.CSharp.RuntimeBinder;
using Color = System.Drawing.Color;

internal sealed partial class LeaderBuilder : TextSectionParser
{
    private sealed partial class FilterPredicates
    {
        /// <summary>
        /// Reads three values from the binding source by their keys and converts each one with a
        /// cached dynamic explicit conversion, returning them in the order (name, element, layer).
        /// If a value's runtime type has no such conversion, a RuntimeBinderException is raised
        /// when the site's Target runs.
        /// </summary>
        internal System.ValueTuple<string, LoadCaseElement, LayerRecord> ReadEntry(BindingSource source)
        {
            // Each call site is built on first use and then kept in the static cache, so later
            // calls reuse the bound conversion instead of binding again.
            if (LeaderBuilder.CallSiteCache.StringSite86 == null)
            {
                LeaderBuilder.CallSiteCache.StringSite86 = CallSite<Func<CallSite, object, string>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(string), typeof(LeaderBuilder)));
            }
            // The value under the damageTypeLab key becomes the tuple's string item.
            string name = LeaderBuilder.CallSiteCache.StringSite86.Target(LeaderBuilder.CallSiteCache.StringSite86, source.GetValue(BindingSource.damageTypeLab));
            if (LeaderBuilder.CallSiteCache.EntitySite87 == null)
            {
                LeaderBuilder.CallSiteCache.EntitySite87 = CallSite<Func<CallSite, object, LoadCaseElement>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(LoadCaseElement), typeof(LeaderBuilder)));
            }
            // The value under the loadCaseItem key is converted to LoadCaseElement for the second
            // item.
            LoadCaseElement element = LeaderBuilder.CallSiteCache.EntitySite87.Target(LeaderBuilder.CallSiteCache.EntitySite87, source.GetValue(BindingSource.loadCaseItem));
            if (LeaderBuilder.CallSiteCache.EntitySite88 == null)
            {
                LeaderBuilder.CallSiteCache.EntitySite88 = CallSite<Func<CallSite, object, LayerRecord>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(LayerRecord), typeof(LeaderBuilder)));
            }
            // The third item is converted inline from the value under the delFileKnot key, once
            // its site has been ensured above.
            return new System.ValueTuple<string, LoadCaseElement, LayerRecord>(name, element, LeaderBuilder.CallSiteCache.EntitySite88.Target(LeaderBuilder.CallSiteCache.EntitySite88, source.GetValue(BindingSource.delFileKnot)));
        }
        /// <summary>
        /// True when the curve's isHidden flag is false; IsNotHiddenEntry below applies the same
        /// test.
        /// </summary>
        internal bool IsNotHidden(Curve2 curve)
        {
            return !curve.isHidden;
        }
        internal bool IsNotHiddenEntry(Curve2 curve)
        {
            return !curve.isHidden;
        }
        internal bool IsEligible(StructuralMember member)
        {
            // Only FramePlanItem members can pass; any other StructuralMember type returns false
            // without IsColumn() being called.
            return (member is FramePlanItem item && item.IsColumn());
        }
        /// <summary>
        /// Uses plain string equality against a string from StringDecoder, so the test is
        /// case-sensitive and a null Name matches only a null result.
        /// </summary>
        internal bool IsNamedFirst(NamedItem2 item)
        {
            return item.Name == StringDecoder.GetString(995057965);
        }
        internal bool IsNamedSecond(NamedItem2 item)
        {
            return item.Name == StringDecoder.GetString(995058124);
        }
        /// <summary>
        /// A point counts as bounded only when a Joint is attached.
        /// </summary>
        internal bool HasBoundary(PointObjectRef point)
        {
            return point.Joint != null;
        }
        /// <summary>
        /// Returns whatever CollectionHelpers.dnb reports for the segment's PointRefs; no other
        /// field of the segment is read.
        /// </summary>
        internal bool IsOfTypeFt(SegmentBehavior segment)
        {
            return CollectionHelpers.dnb<PointObjectRef>(segment.PointRefs);
        }
        internal bool HasLinkedGeometry(SegmentBehavior segment)
        {
            return segment.LinkedGeometry != null;
        }
        /// <summary>
        /// Builds the point from the segment's coordinate getters, so each call reads the current
        /// X, Y and Z.
        /// </summary>
        internal devDept.Geometry.Point3D ToPoint3D2(SegmentBehavior segment)
        {
            return new devDept.Geometry.Point3D(segment.GetX(), segment.GetY(), segment.GetZ());
        }
        /// <summary>
        /// A section counts as having children once it holds at least one row; an empty rows list
        /// gives false.
        /// </summary>
        internal bool HasChildren2(ScriptSection section)
        {
            return section.rows.Count > 0;
        }
    }
    /// <summary>
    /// Keeps the target FramePlanItem in Anchor; set the field before passing MatchesAnchor to a
    /// query.
    /// </summary>
    private sealed class EntityMatchByRef
    {
        public FramePlanItem Anchor;
        public EntityMatchByRef() : base()
        {
        }
        internal bool MatchesAnchor(System.ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> entry)
        {
            // The object casts force reference identity, so only the very same FramePlanItem
            // instance matches, whatever equality the type defines; a null Anchor matches only
            // entries whose Item1 is null.
            return (object)entry.Item1 == (object)Anchor;
        }
    }
    /// <summary>
    /// Holds the segment that calculators are tested against; Element must be set before
    /// IsWithinTolerance runs, because the method reads its coordinates.
    /// </summary>
    private sealed class ToleranceMatch
    {
        public SegmentBehavior Element;
        public ToleranceMatch() : base()
        {
        }
        internal bool IsWithinTolerance(SectionCalculator calculator)
        {
            // Compares only X and Y of the calculator origin with those of the segment, using a
            // tolerance of 0.1; Z is not passed, so items at different heights above the same spot
            // can still match.
            return AnnotationToolCommand.AreNear2D(calculator.OriginX, calculator.OriginY, Element.GetX(), Element.GetY(), 0.1);
        }
    }
    /// <summary>
    /// Carries two separate owners, one for each tuple shape; each method reads only its own field,
    /// so one can stay unset while only the other is used.
    /// </summary>
    private sealed class OwnerMatcher
    {
        public RegionProfile FirstOwner;
        public HatchFill SecondOwner;
        public OwnerMatcher() : base()
        {
        }
        internal bool MatchesFirstOwner(System.ValueTuple<RegionProfile, LoadCaseElement, string, double, NamedItem, double> entry)
        {
            // Reference comparison on the tuple's first item only; the other five items are
            // ignored.
            return (object)entry.Item1 == (object)FirstOwner;
        }
        internal bool MatchesSecondOwner(System.ValueTuple<HatchFill, LoadCaseElement, string, double, NamedItem, double> entry)
        {
            return (object)entry.Item1 == (object)SecondOwner;
        }
    }
    /// <summary>
    /// Same reference test as EntityMatchByRef over the same seven-item tuple, keyed on the field
    /// named Reference.
    /// </summary>
    private sealed class ReferenceMatcher2
    {
        public FramePlanItem Reference;
        public ReferenceMatcher2() : base()
        {
        }
        internal bool MatchesReference(System.ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> entry)
        {
            return (object)entry.Item1 == (object)Reference;
        }
    }
    /// <summary>
    /// Filters annotations down to those that are not related to any candidate already in the set.
    /// </summary>
    private sealed class UniqueFilter
    {
        public System.Collections.Generic.HashSet<Annotation2> Candidates;
        public Func<Annotation2, bool> Predicate;
        public UniqueFilter() : base()
        {
        }
        /// <summary>
        /// Creates a fresh RelatedItemMatcher for each annotation with Current set, then returns
        /// true only when no member of Candidates passes IsRelatedToOther. An empty set gives true,
        /// and a null set makes Enumerable.Any throw ArgumentNullException.
        /// </summary>
        internal bool IsNewCandidate(Annotation2 annotation)
        {
            RelatedItemMatcher matcher;
            matcher = new LeaderBuilder.RelatedItemMatcher();
            matcher.Current = annotation;
            return !System.Linq.Enumerable.Any(
                this.Candidates,
                new Func<Annotation2, bool>(
                    matcher.IsRelatedToOther));
        }
    }
    /// <summary>
    /// Key is a (name, value) pair, but only the name takes part in matching.
    /// </summary>
    private sealed class KeyMatcher
    {
        public System.ValueTuple<string, double> Key;
        public KeyMatcher() : base()
        {
        }
        internal bool MatchesKey(System.ValueTuple<string, string, double, double> entry)
        {
            // Ordinal string equality on the first item only; the entry's other three items and
            // Key.Item2 are ignored, so a Key of ("A", 1.0) matches the entry ("A", "x", 5, 6).
            return entry.Item1 == this.Key.Item1;
        }
    }
    /// <summary>
    /// Static slots for dynamic call sites shared by all LeaderBuilder code. Each slot starts null;
    /// as ReadEntry shows, the user checks for null and creates the site before calling Target, and
    /// later uses share that site. The generic signature of each slot fixes the type its dynamic
    /// value is converted to.
    /// </summary>
    private static class CallSiteCache
    {
        #region Cached CallSitesfor Dynamic Operations

        public static CallSite<Func<CallSite, object, double>> DoubleSite01;
        public static CallSite<Func<CallSite, object, ChoiceValue>> EntitySite02;
        public static CallSite<Func<CallSite, object, bool>> BoolSite03;
        public static CallSite<Func<CallSite, object, bool>> BoolSite04;
        public static CallSite<Func<CallSite, object, double>> DoubleSite05;
        public static CallSite<Func<CallSite, object, bool>> BoolSite06;
        public static CallSite<Func<CallSite, object, bool>> BoolSite07;
        public static CallSite<Func<CallSite, object, bool>> BoolSite08;
        public static CallSite<Func<CallSite, object, bool>> BoolSite09;
        public static CallSite<Func<CallSite, object, PointRecord>> PointSite10;
        public static CallSite<Func<CallSite, object, double>> DoubleSite11;
        public static CallSite<Func<CallSite, object, System.Collections.IList>> ListSite12;
        public static CallSite<Func<CallSite, object, double>> DoubleSite13;
        public static CallSite<Func<CallSite, object, bool>> BoolSite14;
        public static CallSite<Func<CallSite, object, CutSettings>> EntitySite15;
        public static CallSite<Func<CallSite, object, CalcerTypeCode>> EntitySite16;
        public static CallSite<Func<CallSite, object, CalcerTypeCode>> EntitySite17;
        public static CallSite<Func<CallSite, object, CalcerTypeCode>> EntitySite18;
        public static CallSite<Func<CallSite, object, CalcerTypeCode>> EntitySite19;
        public static CallSite<Func<CallSite, object, CalcerTypeCode>> EntitySite20;
        public static CallSite<Func<CallSite, object, bool>> BoolSite21;
        public static CallSite<Func<CallSite, object, bool>> BoolSite22;
        public static CallSite<Func<CallSite, object, double>> DoubleSite23;
        public static CallSite<Func<CallSite, object, double>> DoubleSite24;
        public static CallSite<Func<CallSite, object, double>> DoubleSite25;
        public static CallSite<Func<CallSite, object, double>> DoubleSite26;
        public static CallSite<Func<CallSite, object, double>> DoubleSite27;
        public static CallSite<Func<CallSite, object, bool>> BoolSite28;
        public static CallSite<Func<CallSite, object, double>> DoubleSite29;
        public static CallSite<Func<CallSite, object, double>> DoubleSite30;
        public static CallSite<Func<CallSite, object, double>> DoubleSite31;
        public static CallSite<Func<CallSite, object, double>> DoubleSite32;
        public static CallSite<Func<CallSite, object, EndStyleType>> VectorSite33;
        public static CallSite<Func<CallSite, object, double>> DoubleSite34;
        /// <summary>
        /// Unlike most slots, which convert a single object, this one takes a double and an object
        /// and returns an object.
        /// </summary>
        public static CallSite<Func<CallSite, double, object, object>> ObjectSite35;
        public static CallSite<Func<CallSite, object, DynamicResult36>> SiteObject36;
        public static CallSite<Func<CallSite, object, bool>> BoolSite37;
        public static CallSite<Func<CallSite, object, double>> DoubleSite38;
        public static CallSite<Func<CallSite, object, System.ValueTuple<string, string>[]>> TupleArraySite39;
        public static CallSite<Func<CallSite, object, double>> DoubleSite40;
        public static CallSite<Func<CallSite, object, string>> StringSite41;
        public static CallSite<Func<CallSite, object, LoadCaseElement>> EntitySite42;
        public static CallSite<Func<CallSite, object, LayerRecord>> EntitySite43;
        public static CallSite<Func<CallSite, object, DynamicResult32>> EntitySite44;
        public static CallSite<Func<CallSite, object, bool>> BoolSite45;
        public static CallSite<Func<CallSite, object, bool>> BoolSite46;
        public static CallSite<Func<CallSite, object, LoadCaseElement>> EntitySite47;
        public static CallSite<Func<CallSite, object, double>> DoubleSite48;
        public static CallSite<Func<CallSite, object, double>> DoubleSite49;
        public static CallSite<Func<CallSite, object, double>> DoubleSite50;
        public static CallSite<Func<CallSite, object, double>> DoubleSite51;
        public static CallSite<Func<CallSite, object, double>> DoubleSite52;
        public static CallSite<Func<CallSite, object, double>> DoubleSite53;
        public static CallSite<Func<CallSite, object, double>> DoubleSite54;
        public static CallSite<Func<CallSite, object, double>> DoubleSite55;
        public static CallSite<Func<CallSite, object, double>> DoubleSite56;
        public static CallSite<Func<CallSite, object, double>> DoubleSite57;
        public static CallSite<Func<CallSite, object, double>> DoubleSite58;
        public static CallSite<Func<CallSite, object, CalcerKeys>> VectorSite59;
        public static CallSite<Func<CallSite, object, double>> DoubleSite60;
        public static CallSite<Func<CallSite, object, double>> DoubleSite61;
        public static CallSite<Func<CallSite, object, double>> DoubleSite62;
        public static CallSite<Func<CallSite, object, double>> DoubleSite63;
        public static CallSite<Func<CallSite, object, double>> DoubleSite64;
        public static CallSite<Func<CallSite, object, double>> DoubleSite65;
        public static CallSite<Func<CallSite, object, double>> DoubleSite66;
        public static CallSite<Func<CallSite, object, double>> DoubleSite67;
        public static CallSite<Func<CallSite, object, ChoiceParameter>> VectorSite68;
        public static CallSite<Func<CallSite, object, DynamicResult19>> SiteObject69;
        public static CallSite<Func<CallSite, object, double>> DoubleSite70;
        public static CallSite<Func<CallSite, object, double>> DoubleSite71;
        public static CallSite<Func<CallSite, object, double>> DoubleSite72;
        public static CallSite<Func<CallSite, object, double>> DoubleSite73;
        public static CallSite<Func<CallSite, object, double>> DoubleSite74;
        public static CallSite<Func<CallSite, object, double>> DoubleSite75;
        public static CallSite<Func<CallSite, object, double>> DoubleSite76;
        public static CallSite<Func<CallSite, object, double>> DoubleSite77;
        public static CallSite<Func<CallSite, object, double>> DoubleSite78;
        public static CallSite<Func<CallSite, object, double>> DoubleSite79;
        public static CallSite<Func<CallSite, object, double>> DoubleSite80;
        public static CallSite<Func<CallSite, object, double>> DoubleSite81;
        public static CallSite<Func<CallSite, object, double>> DoubleSite82;
        public static CallSite<Func<CallSite, object, double>> DoubleSite83;
        public static CallSite<Func<CallSite, object, double>> DoubleSite84;
        public static CallSite<Func<CallSite, object, double>> DoubleSite85;
        public static CallSite<Func<CallSite, object, string>> StringSite86;
        public static CallSite<Func<CallSite, object, LoadCaseElement>> EntitySite87;
        public static CallSite<Func<CallSite, object, LayerRecord>> EntitySite88;
        /// <summary>
        /// Takes an object and a string argument and returns an object, rather than converting a
        /// single value.
        /// </summary>
        public static CallSite<Func<CallSite, object, string, object>> ObjectSite89;
        public static CallSite<Func<CallSite, object, bool>> BoolSite90;
        public static CallSite<Func<CallSite, object, LoadCaseElement>> EntitySite91;
        public static CallSite<Func<CallSite, object, LayerRecord>> EntitySite92;
        public static CallSite<Func<CallSite, object, double>> DoubleSite93;
        public static CallSite<Func<CallSite, object, double>> DoubleSite94;
        public static CallSite<Func<CallSite, object, double>> DoubleSite95;
        public static CallSite<Func<CallSite, object, bool>> BoolSite96;
        public static CallSite<Func<CallSite, object, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>>> EnumerableSite97;
        public static CallSite<Func<CallSite, object, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>>> EnumerableSite98;

        #endregion
    }
    /// <summary>
    /// Mutable holder for a single label string.
    /// </summary>
    private sealed class NameHolder
    {
        public string Label;
    }
}

/// <summary>
/// Scene item that draws short red, green and optionally blue axis lines meeting at X = 0, Y = 0 at
/// the level's Z.
/// </summary>
internal sealed class LeaderMarker : EntityBase2
{
    /// <summary>
    /// Only Z is used for drawing, but all of the origin takes part in equality and hashing.
    /// </summary>
    private CoordinateTriple origin;
    private double firstValue;
    private double secondValue;
    private double thirdValue;
    /// <summary>
    /// When true, ClassifyItems adds the vertical third leader.
    /// </summary>
    private bool showZAxis;
    public LeaderMarker(
        object owner,
        AnalysisContext context,
        double x,
        double y,
        double z,
        double first,
        double second,
        double third,
        bool withZAxis) : base(1, new object[] { }, context, default, default)
    {
        origin = new CoordinateTriple(x, y, z);
        firstValue = first;
        secondValue = second;
        thirdValue = third;
        showZAxis = withZAxis;
        // Folds each value into the base hash with a multiply-by-23 step in a fixed order: origin,
        // first, second, third, withZAxis. For example, a base hash of 1 and an origin hash of 5
        // give 1 * 23 + 5 = 28 before first is added.
        this.HashCode = this.HashCode * 23 + origin.GetHashCode();
        this.HashCode = this.HashCode * 23 + first.GetHashCode();
        this.HashCode = this.HashCode * 23 + second.GetHashCode();
        this.HashCode = this.HashCode * 23 + third.GetHashCode();
        this.HashCode = this.HashCode * 23 + withZAxis.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        // The base test runs first, so two markers differ whenever the base reports a difference,
        // even if every field here matches.
        if (!base.Equals(obj))
        {
            return false;
        }
        LeaderMarker other;
        other = obj as LeaderMarker;
        bool isEqual;
        // Compares the same five values that were folded into HashCode, so equality and the hash
        // rest on the same fields.
        isEqual = other != default &&
                  other.origin == origin &&
                  other.firstValue == firstValue &&
                  other.secondValue == secondValue &&
                  other.showZAxis == showZAxis &&
                  other.thirdValue == thirdValue;
        return isEqual;
    }
    /// <summary>
    /// Builds the axis leaders only when GetEntities() yields nothing; otherwise it reuses the entities
    /// already held in EntitiesByLayer[0]. Everything goes into layer 0 of both dictionaries, and no labels are
    /// added.
    /// </summary>
    internal override System.ValueTuple<System.Collections.Generic.IEnumerable<Entity>, System.Collections.Generic.IEnumerable<Entity>, System.Collections.Generic.IEnumerable<Label>, System.Collections.Generic.IEnumerable<Label>> ClassifyItems(
        ViewDisplayState displayState,
        RegionBuilder2 regionBuilder)
    {
        Leader xLeader;
        Leader yLeader;
        Leader zLeader;
        // The lists are placed into layer 0 of the dictionaries before they are filled, so
        // entities added later are visible through the dictionaries.
        System.Collections.Generic.List<Entity> entities = new System.Collections.Generic.List<Entity>();
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.IEnumerable<Entity>> entityLayers;
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.IEnumerable<Label>> labelLayers;
        System.Collections.Generic.List<Label> labels = new System.Collections.Generic.List<Label>();
        entityLayers = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IEnumerable<Entity>>();
        entityLayers[0] = entities;
        labelLayers = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IEnumerable<Label>>();
        labelLayers[0] = labels;
        if (!System.Linq.Enumerable.Any(GetEntities()))
        {
            // Each leader starts 80 units along its axis and ends at (0, 0, origin.Z), so the
            // lines meet at X = 0, Y = 0 at the level height. The origin's other coordinates are
            // not used here.
            xLeader = new Leader(
                devDept.Geometry.Plane.XY,
                new[]
                {
                    new devDept.Geometry.Point3D(
                        80,
                        0,
                        this.origin.Z),
                    new devDept.Geometry.Point3D(
                        0,
                        0,
                        this.origin.Z)
                });
            xLeader.Selectable = false;
            xLeader.ColorMethod = colorMethodType.byLayer;
            // An alpha of 150 out of 255 makes the line partly transparent; red marks X here, with
            // green for Y and blue for Z below.
            xLeader.Color = Color.FromArgb(
                150,
                255,
                0,
                0);
            xLeader.Arrowhead = arrowheadType.None;
            xLeader.ArrowheadSize = 30;
            entities.Add(
                xLeader);
            yLeader = new Leader(
                devDept.Geometry.Plane.XY,
                new[]
                {
                    new devDept.Geometry.Point3D(
                        0,
                        80,
                        this.origin.Z),
                    new devDept.Geometry.Point3D(
                        0,
                        0,
                        this.origin.Z)
                });
            yLeader.Selectable = false;
            yLeader.ColorMethod = colorMethodType.byLayer;
            yLeader.Color = Color.FromArgb(
                150,
                0,
                255,
                0);
            yLeader.Arrowhead = arrowheadType.None;
            yLeader.ArrowheadSize = 30;
            entities.Add(
                yLeader);
            if (showZAxis)
            {
                // The Z leader runs from origin.Z + 80 down to origin.Z, so it stands 80 units
                // above the level. It lies in the XZ plane because a vertical line has no extent
                // in XY.
                zLeader = new Leader(
                    devDept.Geometry.Plane.XZ,
                    new[]
                    {
                        new devDept.Geometry.Point3D(
                            0,
                            0,
                            origin.Z + 80),
                        new devDept.Geometry.Point3D(
                            0,
                            0,
                            origin.Z)
                    });
                zLeader.Selectable = false;
                zLeader.ColorMethod = colorMethodType.byLayer;
                zLeader.Color = Color.FromArgb(
                    150,
                    0,
                    0,
                    255);
                zLeader.Arrowhead = arrowheadType.None;
                zLeader.ArrowheadSize = 30;
                entities.Add(
                    zLeader);
            }
        }
        else
        {
            // Copies the existing layer-0 entities into the fresh list, so the returned dictionary
            // still holds them in layer 0.
            entities.AddRange(EntitiesByLayer[0]);
        }
        // The result comes from UpdateCollections, which receives the two layer dictionaries built
        // here.
        return UpdateCollections(entityLayers, labelLayers);
    }
}
/// <summary>
/// Holds one story row as text: the story name and, for each of the X and Y directions, a load case
/// and a drift value.
/// </summary>
internal sealed class StoryDriftRecord
{
    private string story;
    private string loadX;
    private string driftX;
    private string loadY;
    private string driftY;
    /// <summary>
    /// Stores the values exactly as given; null or empty strings are accepted unchanged.
    /// </summary>
    public StoryDriftRecord(
        string storyName,
        string loadCaseX,
        string driftValueX,
        string loadCaseY,
        string driftValueY)
    {
        Story = storyName;
        LoadX = loadCaseX;
        DriftX = driftValueX;
        LoadY = loadCaseY;
        DriftY = driftValueY;
    }
    public string Story
    {
        get
        {
            return this.story;
        }
        set
        {
            this.story = value;
        }
    }
    public string LoadX
    {
        get
        {
            return this.loadX;
        }
        set
        {
            this.loadX = value;
        }
    }
    public string DriftX
    {
        get
        {
            return this.driftX;
        }
        set
        {
            this.driftX = value;
        }
    }
    public string LoadY
    {
        get
        {
            return this.loadY;
        }
        set
        {
            this.loadY = value;
        }
    }
    public string DriftY
    {
        get
        {
            return this.driftY;
        }
        set
        {
            this.driftY = value;
        }
    }
}
/// <summary>
/// Base parser that turns text lines into ScriptSection objects and can write them back out through
/// FlattenLines.
/// </summary>
internal class TextSectionParser
{
    /// <summary>
    /// Created empty by the default constructor; the parser passes itself to each new
    /// ScriptSection, and FlattenLines reads the list in order.
    /// </summary>
    internal System.Collections.Generic.List<ScriptSection> Sections;
    internal TextSectionParser() : base()
    {
        Sections = new System.Collections.Generic.List<ScriptSection>();
    }
    /// <summary>
    /// Walks the lines once, opening a section at each marker line and giving it the rows up to the
    /// next marker.
    /// </summary>
    internal TextSectionParser(string[] lines) : this()
    {
        for (
            int index = 0;
            index < lines.Length;
            index++)
        {
            int next;
            // Each line becomes the text of every regex match of one StringDecoder pattern, in
            // match order.
            var tokens
                = System.Linq.Enumerable.ToArray(
                    System.Linq.Enumerable.Select(
                        System.Linq.Enumerable.Cast<System.Text.RegularExpressions.Match>(
                            System.Text.RegularExpressions.Regex.Matches(
                                lines[index],
                                StringDecoder.GetString(995012306))),
                        TextSectionParser.MatchValueSelectors.SectionKeySelector ?? (TextSectionParser.MatchValueSelectors.SectionKeySelector = new Func<Match, string>(TextSectionParser.MatchValueSelectors.Instance.GetMatchValue))));
            // Lines whose tokens CollectionHelpers.dnc rejects are skipped, and only a line whose
            // first token equals the marker string opens a section, so lines before the first
            // marker are never stored.
            if (CollectionHelpers.dnc(tokens))
            {
                string[] rowTokens;
                System.Collections.Generic.List<string[]> rows = new System.Collections.Generic.List<string[]>();
                if (tokens[0] == StringDecoder.GetString(994758662))
                {
                    // The header is the marker line's remaining tokens, joined with the same
                    // StringDecoder string that FlattenLines adds after each section.
                    var header
                        = String.Join(
                            StringDecoder.GetString(994829768),
                            System.Linq.Enumerable.Skip(
                                tokens,
                                1));
                    // Collects rows from the following lines until the next marker; lines that dnc
                    // rejects are skipped and not stored.
                    for (
                        next = index + 1;
                        next < lines.Length;
                        next++)
                    {
                        rowTokens
                            = System.Linq.Enumerable.ToArray(
                                System.Linq.Enumerable.Select(
                                    System.Linq.Enumerable.Cast<Match>(
                                        System.Text.RegularExpressions.Regex.Matches(
                                            lines[next],
                                            StringDecoder.GetString(995012306))),
                                    TextSectionParser.MatchValueSelectors.LineKeySelector ?? (TextSectionParser.MatchValueSelectors.LineKeySelector = new Func<Match, string>(TextSectionParser.MatchValueSelectors.Instance.GetMatchText))));
                        if (CollectionHelpers.dnc(rowTokens))
                        {
                            if (rowTokens[0] == StringDecoder.GetString(994758662))
                            {
                                // Setting index to next - 1 lets the outer loop's increment land
                                // exactly on the new marker line, which then opens the next
                                // section. For lines [M a, r1, M b, r2], the break happens at next
                                // = 2 and index becomes 1 and then 2, giving section "a" with [r1]
                                // and section "b" with [r2].
                                index = next - 1;
                                break;
                            }
                            rows.Add(rowTokens);
                        }
                    }
                    // The section receives the header, this parser and the collected rows, and no
                    // local reference to it is kept. If the inner loop reaches the end without a
                    // marker, index is unchanged, so the outer loop walks the row lines again;
                    // none of them starts with the marker, so no extra section is created.
                    new ScriptSection(header, this, rows);
                }
            }
        }
    }
    /// <summary>
    /// Each section's lines are followed by one separator line, including after the last section;
    /// an empty Sections list gives an empty array.
    /// </summary>
    internal virtual string[] FlattenLines()
    {
        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
        foreach (ScriptSection section in Sections)
        {
            result.AddRange(section.ToLines());
            result.Add(StringDecoder.GetString(994829768));
        }

        return result.ToArray();
    }
    /// <summary>
    /// Holds the Match-to-string delegates, which are created on first use through the ??
    /// assignments in the constructor and then reused. Both methods return Match.Value, so the two
    /// selectors yield the same text.
    /// </summary>
    [Serializable]
    private sealed class MatchValueSelectors
    {
        public static Func<Match, string> SectionKeySelector;
        public static readonly TextSectionParser.MatchValueSelectors Instance = new TextSectionParser.MatchValueSelectors();
        public static Func<Match, string> LineKeySelector;
        public MatchValueSelectors() : base()
        {
        }
        internal string GetMatchValue(System.Text.RegularExpressions.Match match)
        {
            return match.Value;
        }
        internal string GetMatchText(System.Text.RegularExpressions.Match match)
        {
            return match.Value;
        }
    }
}
