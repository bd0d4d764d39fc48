/*
 * Defines the static value nodes and unit definitions of a calc-graph entity, gives each new
 * instance its starting literals, holders and observer list, and supplies static geometry and
 * naming helpers. The static constructor creates a UnitRegistry, derives many units from it, and
 * then builds typed value nodes that use those units, so the registry must exist before the units
 * and the units before the nodes. The instance constructor seeds literals, creates its holder and
 * visitor list, registers the list as the context's observers, adds itself to it, and builds clock
 * last; a deserialization hook builds clock again. The helpers cover polygon area, unique-name
 * generation, point-to-segment distance, parametric line intersection and tolerance-based
 * comparison of points and segments.
 */
using Dialogs;
using devDept.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Order matters here: Units is assigned before any unit is derived from it, and Standard,
    /// Standard2 and Standard3 exist before the TypedValueNodes that take them as their unit.
    /// </summary>
    static AnnotationToolCommand()
    {
        // Same value as the hard-coded tolerance IntersectLines uses in its parallel-direction
        // check.
        Tolerance = 1E-07;
        // A fixed seed of 0 makes every run produce the same random sequence.
        random = new Random(0);
        // Nodes built with resource-key group 11 are ObjectValueNodes; OwnerKey holds this type
        // itself, and KeyNode1 to KeyNode4 each hold a CalcerKeys2.
        OwnerKey = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994753668)), StringDecoder.GetString(994818859), string.Empty, string.Empty, null), typeof(AnnotationToolCommand), null, false, false);
        KeyNode1 = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994753721)), StringDecoder.GetString(994818957), string.Empty, string.Empty, null), typeof(CalcerKeys2), null, false, false);
        KeyNode2 = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994754386)), StringDecoder.GetString(994754311), string.Empty, string.Empty, null), typeof(CalcerKeys2), null, false, false);
        KeyNode3 = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994754321)), StringDecoder.GetString(994811095), string.Empty, string.Empty, null), typeof(CalcerKeys2), null, false, false);
        KeyNode4 = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994754506)), StringDecoder.GetString(994754559), string.Empty, string.Empty, null), typeof(CalcerKeys2), null, false, false);
        ScaleFactor = 1.0;
        // An initial count of 1 and a maximum of 1 let only one caller hold the semaphore at a
        // time, and it starts free.
        Semaphore = new System.Threading.SemaphoreSlim(1, 1);
        Units = new UnitRegistry();
        Standard2 = Units.CreateDimensionless(StringDecoder.GetString(994754442));
        Literal = Units.CreateDimensionlessFlagged(StringDecoder.GetString(994754456));
        RevolutionsPerSecond = Units.CreateFromFactorAndTimeUnits(StringDecoder.GetString(994754470), Units.Revolution, Units.Second);
        GramRatio = Units.CreateFromRatioUnit(StringDecoder.GetString(994754123), Units.Gram);
        Total = Units.CreateFromMetricUnit(StringDecoder.GetString(994754139), Units.Pound);
        GramPerCentimeterInverse = Units.CreateFromRatioAndDerivedInverse(StringDecoder.GetString(994754153), Units.Gram, Units.Centimeter);
        Summary = Units.CreateFromMetricAndDerivedUnits(StringDecoder.GetString(994754060), Units.Pound, Units.Meter);
        GramCentimeter = Units.CreateFromRatioAndDerivedUnits(StringDecoder.GetString(994754067), Units.Gram, Units.Centimeter);
        GramCentimeterSquared = Units.CreateFromRatioDerivedSquared(StringDecoder.GetString(994754108), Units.Gram, Units.Centimeter);
        InverseHertz = Units.CreateFromInverseUnit(StringDecoder.GetString(994754268), Units.Hertz);
        SecondUnit = Units.CreateFromTimeUnit(StringDecoder.GetString(994754303), Units.Second);
        Paired = Units.CreateFromFactorUnit(StringDecoder.GetString(994754185), Units.Radian);
        DegreeUnit = Units.CreateFromFactorUnit(StringDecoder.GetString(994754202), Units.Degree);
        Standard3 = Units.CreateFromDerivedUnit(StringDecoder.GetString(994754215), Units.Centimeter);
        Standard = Units.CreateFromDerivedUnit(StringDecoder.GetString(994754224), Units.Meter);
        DecimeterUnit = Units.CreateFromDerivedUnit(StringDecoder.GetString(994738520), Units.Decimeter);
        GramPerSquareMeter = Units.CreateFromRatioAndDerivedSquareInverse(StringDecoder.GetString(994738529), Units.Gram, Units.Meter);
        // Shares its name argument with GramPerSquareMeter and differs from it only in the length
        // unit, Centimeter instead of Meter.
        GramPerSquareCentimeter = Units.CreateFromRatioAndDerivedSquareInverse(StringDecoder.GetString(994738529), Units.Gram, Units.Centimeter);
        GramPerSquareCentimeterAlt = Units.CreateFromRatioAndDerivedSquareInverse(StringDecoder.GetString(994738548), Units.Gram, Units.Centimeter);
        GramPerSquareMeterAlt = Units.CreateFromRatioAndDerivedSquareInverse(StringDecoder.GetString(994738433), Units.Gram, Units.Meter);
        GramPerCubicMeter = Units.CreateFromRatioAndDerivedCube(StringDecoder.GetString(994738451), Units.Gram, Units.Meter);
        GramPerCubicCentimeter = Units.CreateFromRatioAndDerivedCube(StringDecoder.GetString(994738487), Units.Gram, Units.Centimeter);
        Stacked = Units.CreateFromRatioAndDerivedSquareInverse(StringDecoder.GetString(994738650), Units.Gram, Units.Centimeter);
        GramPerCentimeterAlt = Units.CreateFromRatioAndDerivedInverse(StringDecoder.GetString(994738687), Units.Gram, Units.Centimeter);
        PoundCentimeterRatio = Units.CreateFromMetricRatioAndDerived(StringDecoder.GetString(994738562), Units.Pound, Units.Centimeter);
        PoundPerSquareCentimeter = Units.CreateFromMetricAndDerivedSquared(StringDecoder.GetString(994738599), Units.Pound, Units.Centimeter);
        PoundPerCubicCentimeter = Units.CreateFromMetricAndDerivedCube(StringDecoder.GetString(994738254), Units.Pound, Units.Centimeter);
        GramPerMeterInverse = Units.CreateFromRatioAndDerivedInverse(StringDecoder.GetString(994738259), Units.Gram, Units.Meter);
        GramMeterDegree = Units.CreateFromRatioDerivedAndFactor(StringDecoder.GetString(994738295), Units.Gram, Units.Meter, Units.Degree);
        GramDegree = Units.CreateFromRatioAndFactorUnits(StringDecoder.GetString(994738206), Units.Gram, Units.Degree);
        CentimetersPerSecond = Units.CreateFromDerivedAndTimeUnits(StringDecoder.GetString(994738238), Units.Centimeter, Units.Second);
        // Shares its name argument with CentimetersPerSecond; the two differ only in the length
        // unit.
        MetersPerSecond = Units.CreateFromDerivedAndTimeUnits(StringDecoder.GetString(994738238), Units.Meter, Units.Second);
        KilometersPerHour = Units.CreateFromDerivedAndTimeRatio(StringDecoder.GetString(994738379), Units.Kilometer, Units.Hour);
        ReciprocalHertz = Units.CreateFromReciprocalUnit(StringDecoder.GetString(994823776), Units.Hertz);
        GalUnit = Units.CreateFromScaledUnit(StringDecoder.GetString(994738392), Units.Gal);
        GalCentimeter = Units.CreateFromScaledAndDerivedCube(StringDecoder.GetString(994738412), Units.Gal, Units.Centimeter);
        GalPound = Units.CreateFromScaledAndMetricUnits(StringDecoder.GetString(994738421), Units.Gal, Units.Pound);
        // Nodes with resource-key group 12 are TypedValueNodes carrying a unit: Standard3 (derived
        // from Centimeter) here, Standard2 (dimensionless) for FactorNode and ScaleNode, and
        // Standard (derived from Meter) for DistanceNode.
        LengthNode = new TypedValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994738304)), StringDecoder.GetString(994738357), StringDecoder.GetString(994739008), StringDecoder.GetString(994739067), null), Standard3, null, null);
        FactorNode = new TypedValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994738950)), StringDecoder.GetString(994739003), StringDecoder.GetString(994739174), StringDecoder.GetString(994739067), null), Standard2, null, null);
        ScaleNode = new TypedValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994739083)), StringDecoder.GetString(994739132), StringDecoder.GetString(994738793), StringDecoder.GetString(994739067), null), Standard2, null, null);
        DistanceNode = new TypedValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994738802)), StringDecoder.GetString(994738727), StringDecoder.GetString(994751408), StringDecoder.GetString(994739067), null), Standard, null, null);
        ResultNode = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994738902)), StringDecoder.GetString(994738827), StringDecoder.GetString(994738861), StringDecoder.GetString(994739067), null), typeof(DynamicResult30), null, false, false);
        GridNode = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994739550)), StringDecoder.GetString(994739571), StringDecoder.GetString(994739484), StringDecoder.GetString(994739067), null), typeof(GridSheet), null, false, false);
        // Unlike the earlier ObjectValueNodes, the three IList nodes are built with both trailing
        // flags set to true.
        ClearedLiteral = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994739491)), StringDecoder.GetString(994739668), StringDecoder.GetString(994739585), StringDecoder.GetString(994739620), null), typeof(IList), null, true, true);
        CheckedLiteral = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994739285)), StringDecoder.GetString(994739214), StringDecoder.GetString(994739235), StringDecoder.GetString(994739620), null), typeof(IList), null, true, true);
        UncheckedLiteral = new ObjectValueNode(typeof(AnnotationToolCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994739405)), StringDecoder.GetString(994739430), StringDecoder.GetString(994739351), StringDecoder.GetString(994739620), null), typeof(IList), null, true, true);
    }

    /// <summary>
    /// Being an ObservableCollection, it raises change notifications on every add or remove.
    /// </summary>
    internal ObservableCollection<NamedGuid> CellItems = new ObservableCollection<NamedGuid>();

    internal List<ValueTuple<double, double, double, double>> Lines = new List<ValueTuple<double, double, double, double>>();

    internal List<ValueTuple<double, double, double>> Circles = new List<ValueTuple<double, double, double>>();

    /// <summary>
    /// Skipped by serialization, so after a deserialization this field holds null, not
    /// string.Empty, because field initializers do not run on that path.
    /// </summary>
    [NonSerialized]
    internal string statusText = string.Empty;

    /// <summary>
    /// Starts at int.MaxValue, so no count limit applies until something lowers it.
    /// </summary>
    internal int MaxCount = 2147483647;

    private bool isCalculationEnabled = true;

    /// <summary>
    /// Like statusText, not serialized, so it is null rather than an empty list after a
    /// deserialization.
    /// </summary>
    [NonSerialized]
    internal List<SceneObject> pendingDependencies = new List<SceneObject>();

    /// <summary>
    /// Passes a null first argument, a fresh CalcerContext and an empty host array to the base, so
    /// GetContext() below refers to this instance's own new context.
    /// </summary>
    internal AnnotationToolCommand() : base(null, new CalcerContext(), new ICalcerHost[0])
    {
        // Starting literals: length 0.0, factor 3.1, scale 1.0, distance 2.5, each set with the
        // flag false.
        SetCalcerLiteral(LengthNode, false, 0.0);
        SetCalcerLiteral(FactorNode, false, 3.1);
        SetCalcerLiteral(ScaleNode, false, 1.0);
        SetCalcerLiteral(DistanceNode, false, 2.5);
        scoresByPlayer = new CalcerHolder<int>(this, GetContext(), false, false);
        scoresByPlayer.Initialize(126);
        // The visitor list must exist before SetObservers is given it, and this instance is added
        // only after the list is registered.
        nodeVisitors = new CalcerList<INodeVisitor>(this, true, GetContext(), false);
        GetContext().SetObservers(nodeVisitors);
        nodeVisitors.DoAddValue(this);
        ApplyDefaults();
        // Set after ApplyDefaults and with the flag true, unlike the four literals above; its
        // value is decoded from the same string id as OwnerKey's descriptor name.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994818859));
        // Built last, once the context already has its observers and literals.
        clock = new StopLayout(GetContext(), this);
    }

    /// <summary>A model read back from its file gets its tool host, as the constructor makes it.</summary>
    [System.Runtime.Serialization.OnDeserialized]
    private void MakeClockOnLoad(System.Runtime.Serialization.StreamingContext context)
    {
        // Does the same as the last step of the constructor.
        clock = new StopLayout(GetContext(), this);
    }

    /// <summary>
    /// Returns false for fewer than three segments, since no enclosed area is possible; otherwise
    /// takes the third tuple item of each segment in list order as a polygon vertex and requires an
    /// area of at least 1.0. Example: vertices (0,0), (2,0), (0,1) give area 1.0, which passes.
    /// </summary>
    private static bool HasEnoughArea(List<ValueTuple<PipeSegment, double, GraphNode, GraphNode>> segments)
    {
        bool flag = segments.Count < 3;
        bool flag2 = flag;
        bool result;
        if (flag2)
        {
            result = false;
        }
        else
        {
            // The comparison is strict "< 1.0", so an area of exactly 1.0 counts as enough.
            bool flag3 = AnnotationToolCommand.ComputeArea(Enumerable.ToArray<GraphNode>(Enumerable.Select<ValueTuple<PipeSegment, double, GraphNode, GraphNode>, GraphNode>(segments, AnnotationToolCommand.DelegateCache.SelectThirdItem ?? (AnnotationToolCommand.DelegateCache.SelectThirdItem = new Func<ValueTuple<PipeSegment, double, GraphNode, GraphNode>, GraphNode>(AnnotationToolCommand.DelegateCache.Instance.GetThirdItem))))) < 1.0;
            bool flag4 = flag3;
            result = (!flag4);
        }
        return result;
    }

    /// <summary>
    /// Adds one trapezoid term per edge and closes the polygon from the last node back to the
    /// first, then takes the absolute value, so clockwise and counter-clockwise orders give the
    /// same area. Example square (0,0),(1,0),(1,1),(0,1): edge terms 0, 0, -1, closing term 0, sum
    /// -1, result 1. A single node gives 0; an empty list fails at nodes[0] in the closing term.
    /// </summary>
    internal static double ComputeArea(IList<GraphNode> nodes)
    {
        double num = 0.0;
        int num2 = 0;
        while (num2 < nodes.Count - 1)
        {
            num += (nodes[num2 + 1].GetX() - nodes[num2].GetX()) * (nodes[num2 + 1].GetY() + nodes[num2].GetY()) / 2.0;
            num2++;
        }
        // The closing edge is what makes an open vertex list a closed polygon; without it the last
        // edge's area would be missing.
        num += (nodes[0].GetX() - nodes[nodes.Count - 1].GetX()) * (nodes[0].GetY() + nodes[nodes.Count - 1].GetY()) / 2.0;
        return System.Math.Abs(num);
    }

    /// <summary>
    /// Converts each point through the cached PointToNode delegate and reuses the node overload, so
    /// its results follow the same rules.
    /// </summary>
    internal static double ComputeArea(IList<Point3D> points)
    {
        return AnnotationToolCommand.ComputeArea(Enumerable.ToArray<GraphNode>(Enumerable.Select<Point3D, GraphNode>(points, AnnotationToolCommand.DelegateCache.PointToNode ?? (AnnotationToolCommand.DelegateCache.PointToNode = new Func<Point3D, GraphNode>(AnnotationToolCommand.DelegateCache.Instance.ToCircle)))));
    }

    internal static string GetUniqueName(IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator)
    {
        AnnotationToolCommand.NameSearch search = new AnnotationToolCommand.NameSearch();
        search.BaseName = baseName;
        search.Separator = separator;
        search.Index = startIndex;
        // A lazy query, so every Contains and Any below enumerates items again and lowers them
        // again.
        IEnumerable<string> source = Enumerable.Select<object, string>(items, AnnotationToolCommand.DelegateCache.ToLowerText ?? (AnnotationToolCommand.DelegateCache.ToLowerText = new Func<object, string>(AnnotationToolCommand.DelegateCache.Instance.ToLowerString)));
        string text = search.BaseName + search.Separator;
        bool flag = allowPlain && !Enumerable.Contains<string>(source, text.ToLower()) && !(matchPartial && Enumerable.Any<string>(source, new Func<string, bool>(search.ContainsBaseName)));
        bool flag2 = flag;
        string result;
        if (flag2)
        {
            result = text;
        }
        else
        {
            while (Enumerable.Contains<string>(source, search.BaseName.ToLower() + search.Separator + search.Index.ToString()) || (matchPartial && Enumerable.Any<string>(Enumerable.Where<string>(source, new Func<string, bool>(search.ContainsIndexedName)))))
            {
                search.Index++;
            }
            result = search.BaseName + search.Separator + search.Index.ToString();
        }
        return result;
    }

    /// <summary>
    /// Tries "A" to "Z" after the current prefix and returns the first candidate whose lowered form
    /// no item matches. Example: items "a" and "b" give "C".
    /// </summary>
    internal static string GetNextLetterName(IEnumerable<object> items)
    {
        IEnumerable<string> source = Enumerable.Select<object, string>(items, AnnotationToolCommand.DelegateCache.ToLowerName ?? (AnnotationToolCommand.DelegateCache.ToLowerName = new Func<object, string>(AnnotationToolCommand.DelegateCache.Instance.ToLowerStringAlt)));
        string text = string.Empty;
        char c = 'A';
        for (; ; )
        {
            string text2 = text + c.ToString();
            bool flag = Enumerable.Contains<string>(source, text2.ToLower());
            bool flag2 = flag;
            bool flag3 = !flag2;
            if (flag3)
            {
                return text2;
            }
            // Once the letter passes 'Z', the prefix changes and the letter restarts at 'A'.
            c += '\u0001';
            char c2 = c;
            char c3 = 'Z';
            bool flag4 = c2 > c3;
            bool flag5 = flag4;
            if (flag5)
            {
                string text3 = text;
                string text4 = string.Empty;
                bool flag6 = text3 == text4;
                bool flag7 = flag6;
                if (flag7)
                {
                    // The first prefix comes from a decoded string, not from a letter computed
                    // here.
                    text = StringDecoder.GetString(994831489);
                }
                else
                {
                    // Only the last character of the prefix is raised by one code point; nothing
                    // carries into earlier characters.
                    char c4 = text[text.Length - 1];
                    text = text.Remove(text.Length - 1) + ((char)(c4 + 1)).ToString();
                }
                c = 'A';
            }
        }
    }

    /// <summary>
    /// Project gives the segment parameter of the point and PointAt maps it back to coordinates; no
    /// range check is applied here.
    /// </summary>
    internal static Point2D ClosestPointOnSegment(Segment2D segment, Point2D point)
    {
        return segment.PointAt(segment.Project(point));
    }

    /// <summary>
    /// Same projection as ClosestPointOnSegment, then the distance from that point; like it, there
    /// is no parameter range check.
    /// </summary>
    internal static double DistanceToLine(Segment2D segment, Point2D point)
    {
        return segment.PointAt(segment.Project(point)).DistanceTo(point);
    }

    /// <summary>
    /// Accepts only parameters between -1E-05 and 1.00001, a small margin around the segment's 0 to
    /// 1 range, so endpoints that rounding puts just outside still count. Outside it, it returns
    /// 1E+10, which loses any smaller-is-closer comparison.
    /// </summary>
    internal static double DistanceToSegment(Segment2D segment, Point2D point)
    {
        double num = segment.Project(point);
        bool flag = num > -1E-05 && num < 1.00001;
        double result;
        if (flag)
        {
            result = segment.PointAt(num).DistanceTo(point);
        }
        else
        {
            result = 1E+10;
        }
        return result;
    }

    /// <summary>
    /// Returns the smallest positive integer whose text no item matches. Example: items "1" and "3"
    /// give "2"; an item "01" does not block 1 because only exact text is compared.
    /// </summary>
    internal static string GetNextNumberName(IEnumerable<object> items)
    {
        IEnumerable<string> values = from r in items
                                     select r.ToString().ToLower();
        int num = 1;
        bool flag;
        for (; ; )
        {
            bool flag2 = values.Contains(num.ToString().ToLower());
            flag = !flag2;
            if (flag)
            {
                break;
            }
            num++;
        }
        return num.ToString();
    }

    /// <summary>
    /// Treats b→e and i→m as parametric lines and returns (t, point at t on the first, u, point at
    /// u on the second, whether t is within range, whether u is within range), or null. Example:
    /// b(0,0), e(2,0), i(1,-1), m(1,1): denominator (0-2)(-1-1) - 0 = 4, t = 2/4 = 0.5, u = 2/4 =
    /// 0.5, both points (1,0).
    /// </summary>
    internal static ValueTuple<double, Point2D, double, Point2D, bool, bool>? IntersectLines(Point2D b, Point2D e, Point2D i, Point2D m, bool requireOnFirst, bool requireOnSecond, double firstExtension, double secondExtension)
    {
        double item = 0.0;
        double item2 = 0.0;
        bool item3 = true;
        bool item4 = true;
        double num = Math.Atan2(e.Y - b.Y, e.X - b.X);
        double num2 = Math.Atan2(m.Y - i.Y, m.X - i.X);
        // Atan2 gives angles in (-π, π], so parallel lines differ by 0, opposite directions by π,
        // and the pair π and -π by 2π; any of these returns null before the division.
        bool flag = AnnotationToolCommand.AreClose(num, num2, 1E-07) || AnnotationToolCommand.AreClose(Math.Abs(num - num2), 3.1415926535897931, 1E-07) || AnnotationToolCommand.AreClose(Math.Abs(num - num2), 6.2831853071795862, 1E-07);
        ValueTuple<double, Point2D, double, Point2D, bool, bool>? result;
        if (flag)
        {
            result = default(ValueTuple<double, Point2D, double, Point2D, bool, bool>?);
        }
        else
        {
            // Both parameters share the denominator, the cross product of the two direction
            // vectors, which is zero exactly when they are parallel.
            item = ((b.X - i.X) * (i.Y - m.Y) - (b.Y - i.Y) * (i.X - m.X)) / ((b.X - e.X) * (i.Y - m.Y) - (b.Y - e.Y) * (i.X - m.X));
            item2 = -((b.X - e.X) * (b.Y - i.Y) - (b.Y - e.Y) * (b.X - i.X)) / ((b.X - e.X) * (i.Y - m.Y) - (b.Y - e.Y) * (i.X - m.X));
            // Catches a zero or near-zero denominator the angle test missed, such as a zero-length
            // segment whose Atan2(0,0) is 0.
            bool flag2 = double.IsNaN(item) || double.IsInfinity(item);
            if (flag2)
            {
                result = default(ValueTuple<double, Point2D, double, Point2D, bool, bool>?);
            }
            else
            {
                bool flag3 = double.IsNaN(item2) || double.IsInfinity(item2);
                if (flag3)
                {
                    result = default(ValueTuple<double, Point2D, double, Point2D, bool, bool>?);
                }
                else
                {
                    // The extension widens the accepted range in units of segment length; with
                    // firstExtension 0.5, t from about -0.5 to 1.5 still counts as on the first
                    // segment.
                    bool flag4 = item < -1E-05 - firstExtension || item > 1.00001 + firstExtension;
                    if (flag4)
                    {
                        item3 = false;
                    }
                    bool flag5 = item2 < -1E-05 - secondExtension || item2 > 1.00001 + secondExtension;
                    if (flag5)
                    {
                        item4 = false;
                    }
                    // When a segment is required, a parameter out of range returns null; when it
                    // is not, the result comes back with that flag false.
                    bool flag6 = requireOnFirst && !item3;
                    if (flag6)
                    {
                        result = default(ValueTuple<double, Point2D, double, Point2D, bool, bool>?);
                    }
                    else
                    {
                        bool flag7 = requireOnSecond && !item4;
                        if (flag7)
                        {
                            result = default(ValueTuple<double, Point2D, double, Point2D, bool, bool>?);
                        }
                        else
                        {
                            // Both intersection points are computed, one from each line; they
                            // agree up to rounding.
                            Point2D item5 = new Point2D(b.X + item * (e.X - b.X), b.Y + item * (e.Y - b.Y));
                            Point2D item6 = new Point2D(i.X + item2 * (m.X - i.X), i.Y + item2 * (m.Y - i.Y));
                            result = new ValueTuple<double, Point2D, double, Point2D, bool, bool>?(new ValueTuple<double, Point2D, double, Point2D, bool, bool>(item, item5, item2, item6, item3, item4));
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The test is strict, so a tolerance of 0 never reports two values as close, even equal ones.
    /// </summary>
    internal static bool AreClose(double value, double other, double tolerance)
    {
        return Math.Abs(value - other) < tolerance;
    }

    internal static bool AreEqual2D(Point2D first, Point2D second, double tolerance)
    {
        return AnnotationToolCommand.AreEqual2D(first.X, first.Y, second.X, second.Y, tolerance);
    }

    /// <summary>
    /// Compares each axis separately, a square window rather than a Euclidean radius: offsets of
    /// 0.9·tolerance on both axes (diagonal ≈1.27·tolerance) still count as equal.
    /// </summary>
    internal static bool AreEqual2D(double x1, double y1, double x2, double y2, double tolerance)
    {
        return AnnotationToolCommand.AreClose(x1, x2, tolerance) && AnnotationToolCommand.AreClose(y1, y2, tolerance);
    }

    /// <summary>
    /// Gives the same result as AreEqual2D with the same per-axis window.
    /// </summary>
    internal static bool AreNear2D(double x1, double y1, double x2, double y2, double tolerance)
    {
        return AnnotationToolCommand.AreClose(x1, x2, tolerance) && AnnotationToolCommand.AreClose(y1, y2, tolerance);
    }

    internal static bool AreNear2D(Point2D first, Point2D second, double tolerance)
    {
        return AnnotationToolCommand.AreNear2D(first.X, first.Y, second.X, second.Y, tolerance);
    }

    /// <summary>
    /// Euclidean distance with an inclusive bound, so a point exactly on the circle counts as
    /// inside.
    /// </summary>
    internal static bool IsPointInCircle(double centerX, double centerY, double x, double y, double radius)
    {
        return Math.Sqrt((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY)) <= radius;
    }

    internal static bool AreEqual3D(Point3D first, Point3D second, double tolerance)
    {
        return AnnotationToolCommand.AreEqual3D(first.X, first.Y, first.Z, second.X, second.Y, second.Z, tolerance);
    }

    /// <summary>
    /// Per-axis like AreEqual2D, so the accepted region is a cube, not a sphere.
    /// </summary>
    internal static bool AreEqual3D(double x1, double y1, double z1, double x2, double y2, double z2, double tolerance)
    {
        return AnnotationToolCommand.AreClose(x1, x2, tolerance) && AnnotationToolCommand.AreClose(y1, y2, tolerance) && AnnotationToolCommand.AreClose(z1, z2, tolerance);
    }

    /// <summary>
    /// With ignoreDirection, a segment and its reverse (P0 and P1 swapped) match; without it, the
    /// endpoints must pair up in order.
    /// </summary>
    internal static bool SegmentsMatch(Segment2D first, Segment2D second, double tolerance, bool ignoreDirection)
    {
        bool result;
        if (ignoreDirection)
        {
            result = (AnnotationToolCommand.AreNear2D(first.P0, second.P0, tolerance) && AnnotationToolCommand.AreNear2D(first.P1, second.P1, tolerance) || (AnnotationToolCommand.AreNear2D(first.P1, second.P0, tolerance) && AnnotationToolCommand.AreNear2D(first.P0, second.P1, tolerance)));
        }
        else
        {
            result = (AnnotationToolCommand.AreNear2D(first.P0, second.P0, tolerance) && AnnotationToolCommand.AreNear2D(first.P1, second.P1, tolerance));
        }
        return result;
    }

    /// <summary>
    /// Direction always matters here; a reversed segment does not match.
    /// </summary>
    internal static bool Segments3DMatch(Segment3D first, Segment3D second, double tolerance)
    {
        return AnnotationToolCommand.AreEqual3D(first.P0, second.P0, tolerance) && AnnotationToolCommand.AreEqual3D(first.P1, second.P1, tolerance);
    }

    /// <summary>
    /// Exact duplicates are found first by Point3D's own equality through Distinct; only if there
    /// are none does the pairwise tolerance check run.
    /// </summary>
    internal static bool HasDuplicatePoints(IEnumerable<Point3D> points, double tolerance)
    {
        bool result;
        if (points.Count<Point3D>() != points.Distinct<Point3D>().Count<Point3D>())
        {
            result = true;
        }
        else
        {
            List<Point3D> list = new List<Point3D>();
            foreach (Point3D item in points.ToArray<Point3D>())
            {
                list.Add(item);
                // Except removes points already visited, so each pair is compared about once;
                // points is enumerated again on every pass.
                foreach (Point3D item2 in points.Except(list).ToArray<Point3D>())
                {
                    bool flag = AnnotationToolCommand.AreEqual3D(item, item2, tolerance);
                    if (flag)
                    {
                        return true;
                    }
                }
            }
            result = false;
        }
        return result;
    }

    /// <summary>
    /// A null region gives an all-zero tuple rather than an exception; otherwise the box comes from
    /// GetBoundingBox over the points region.GetPointsForBb returns.
    /// </summary>
    internal static ValueTuple<double, double, double, double> GetRegionBoundingBox(devDept.Eyeshot.Entities.Region region)
    {
        bool flag = region == null;
        ValueTuple<double, double, double, double> result;
        if (flag)
        {
            result = new ValueTuple<double, double, double, double>(0.0, 0.0, 0.0, 0.0);
        }
        else
        {
            result = AnnotationToolCommand.GetBoundingBox(region.GetPointsForBb());
        }
        return result;
    }
}
