/*
 * Places dimension labels for a layout and turns token names into text for it. ArrangeLabels
 * groups contour paths whose offsets lie closer than a 70-unit pitch and spreads each group evenly
 * around the midpoint of its members' offsets. It writes each result as an X or Y span, then bends
 * the start or end segment of each moved path to reach its new place. FormatTokens makes one
 * string per token for the layout, and FormatItemTokens makes one string per token for each item
 * of FirstSeries and DetailRows. The nested DelegateCache delegates and the static conversion call
 * sites are created on first use and reused by later calls.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class DimensionLayout :
LayoutBase
{
    /// <summary>
    /// Works in three stages on e. First it merges the paths into clusters, then it gives each path
    /// a span, then it reroutes the path's start segment (i true) or end segment (i false) for
    /// story b wherever the span differs from the offset. The flag m only flips the side the
    /// rerouted segment is offset to.
    /// </summary>
    private void ArrangeLabels(
        StoryInfo b,
        List<ContourPath>
        e,
        bool i,
        bool m)
    {
        List<ContourPath> p;
        // s is the pitch between neighbouring labels in a group. It is also the merge threshold,
        // and s/2 (35) is the extension used when rerouting.
        double s = 70d;
        // Each path starts as its own cluster with both bounds at its offset. A cluster is
        // compared only with the one just before it in list order, so the grouping follows the
        // order of e.
        var d = new List<(List<ContourPath> lines, double minX, double maxX)>();
        foreach (ContourPath y in e)
            d.Add((new List<ContourPath>(new[] { y }), y.GetOffset(), y.GetOffset()));
        // w is set whenever a pass merges anything, so passes repeat until a pass makes no merge.
        // Each merging pass lowers the cluster count, so the loop ends.
        bool w = true;
        double a, q, o, k;
        devDept.Geometry.Segment2D r, h;
        while (w)
        {
            w = false;
            var v = new List<(List<ContourPath>, double, double)>();
            // t holds the previous cluster's upper bound. Starting it at double.MinValue makes the
            // first gap huge, so the first cluster always opens a new group.
            double t = double.MinValue;
            p = new List<ContourPath>();
            foreach ((List<ContourPath> lines, double minX, double maxX) u in d)
            {
                // A gap under 70 joins this cluster to the group being built. Example: single
                // clusters at 100 and 130 are 30 apart, so they merge.
                if (u.minX - t < s)
                {
                    p.AddRange(u.lines);
                    w = true;
                }
                else
                {
                    if (CollectionHelpers.HasItems(p))
                    {
                        double g = p.Select(DimensionLayout.DelegateCache.PlacedItemLowerA ?? (DimensionLayout.DelegateCache.PlacedItemLowerA = new System.Func<ContourPath, double>(DimensionLayout.DelegateCache.Instance.PlacedItemCenter))).Min();
                        double c = p.Select(DimensionLayout.DelegateCache.PlacedItemUpperA ?? (DimensionLayout.DelegateCache.PlacedItemUpperA = new System.Func<ContourPath, double>(DimensionLayout.DelegateCache.Instance.PlacedItemCenterAlt))).Max();
                        // The group is centred on the midpoint of its members' original offsets,
                        // not on their placed positions, and it spans (count-1)*70. In the example
                        // the midpoint is 115 and the half-span is 35, giving bounds 80..150. A
                        // neighbour at 190 is then only 40 past 150, so it joins on the next pass.
                        a = (g + c) / 2d;
                        q = (Convert.ToDouble(p.Count() - 1) * s) / 2d;
                        v.Add((p, a - q, a + q));
                        p = new List<ContourPath>();
                    }
                    p.AddRange(u.lines);
                }
                t = u.maxX;
            }
            // The last open group is closed after the loop in the same way.
            if (CollectionHelpers.HasItems(p))
            {
                double l = p.Select(DimensionLayout.DelegateCache.PlacedItemLowerB ?? (DimensionLayout.DelegateCache.PlacedItemLowerB = new System.Func<ContourPath, double>(DimensionLayout.DelegateCache.Instance.PlacedItemCenterB))).Min();
                double n = p.Select(DimensionLayout.DelegateCache.PlacedItemUpperB ?? (DimensionLayout.DelegateCache.PlacedItemUpperB = new System.Func<ContourPath, double>(DimensionLayout.DelegateCache.Instance.PlacedItemCenterBAlt))).Max();
                k = (l + n) / 2d;
                o = (Convert.ToDouble(p.Count() - 1) * s) / 2d;
                v.Add((p, k - o, k + o));
            }
            d = v;
        }
        // Paths in a group get the positions minX, minX+70 and so on, in the order they were
        // merged. In the example they get 80 and 150.
        foreach ((List<ContourPath> lines, double minX, double maxX) obj in d)
        {
            double j = obj.Item2;
            foreach (ContourPath ac in obj.lines)
            {
                if (i) ac.SetSpanX(j);
                else ac.SetSpanY(j);
                j += s;
            }
        }
        foreach (ContourPath z in e)
        {
            if (i)
            {
                // k is how far the label moved. Rounding to five decimals keeps floating-point
                // noise from rerouting a path that stayed put. Example: offset 100 placed at 80
                // gives k = -20.
                k = Math.Round(z.GetSpanX() - z.GetOffset(), 5);
                if (k != 0)
                {
                    // The X branch negates k before offsetting; the Y branch below does not.
                    double ans = m ? 1 : -1;
                    r = z.GetStartSegments()[b];
                    // ab is the start segment shifted sideways by the move, and its P1 after the
                    // s/2 extension is where the new connector ends.
                    var ab = r.Offset(-k * ans);
                    ab.ExtendBy(0d, s / 2d);
                    var ag = (devDept.Geometry.Point2D)ab.P1.Clone();
                    r.ExtendBy(0d, -10d);
                    // The connector runs from the trimmed segment's P1 to the shifted point.
                    var aa = new devDept.Geometry.Segment2D((devDept.Geometry.Point2D)r.P1.Clone(), ag);
                    aa.ExtendBy(0d, (-s) / 2d);
                    // The trimmed segment stays in story b's segment list, and the connector
                    // becomes the new start segment.
                    z.GetSegmentLists()[b].Add(r);
                    z.GetStartSegments()[b] = aa;
                }
            }
            else
            {
                // Follows the same steps as the X branch, using the Y span and story b's end
                // segment.
                o = Math.Round(z.GetSpanY() - z.GetOffset(), 5);
                if (o != 0)
                {
                    double csi = m ? 1 : -1;
                    h = z.GetEndSegments()[b];
                    var o_o = h.Offset(o * csi);
                    o_o.ExtendBy(0d, s / 2d);
                    var o_r = (devDept.Geometry.Point2D)o_o.P1.Clone();
                    h.ExtendBy(0d, -10d);
                    var o_n = new devDept.Geometry.Segment2D((devDept.Geometry.Point2D)h.P1.Clone(), o_r);
                    o_n.ExtendBy(0d, (-s) / 2d);
                    z.GetSegmentLists()[b].Add(h);
                    z.GetEndSegments()[b] = o_n;
                }
            }
        }
    }

    /// <summary>
    /// Pairs each point with the next one, so n points give n-1 segments and fewer than two points
    /// give an empty list. v marks the first point, which only seeds e.
    /// </summary>
    private IEnumerable<devDept.Geometry.Segment2D> LinearPathToSegments(
        devDept.Eyeshot.Entities.LinearPath b)
    {
        var ad = new List<devDept.Geometry.Segment2D>();
        bool v = true;
        devDept.Geometry.Point3D e = null;
        foreach (devDept.Geometry.Point3D s in b.GetPointsForBb())
        {
            if (!v) { ad.Add(new devDept.Geometry.Segment2D((devDept.Geometry.Point2D)e, (devDept.Geometry.Point2D)s)); e = s; continue; }
            v = false; e = s;
        }
        return ad;
    }

    /// <summary>
    /// Fills m with one string per entry of e, in the same order. Each token is lower-cased before
    /// it is compared, and a null or unmatched token gives an empty string. i is set to 1, whereas
    /// FormatItemTokens reports its item count. p divides the X and Y values: X 2500 with p 1000
    /// gives 2.5.
    /// </summary>
    internal override void FormatTokens(
        FrameAnalysis b,
        string[] e,
        out int i,
        out string[] m,
        double p)
    {
        string s = GetName();
        double d = openings.GetX(
            b,
            false);
        double w = openings.GetY(
            b,
            false);
        var a = 0d;
        // Depth stays 0 unless openings has depth. Otherwise the resolved offset is converted to
        // double through a dynamic call site, which throws RuntimeBinderException if the value
        // can't be converted.
        if (openings.HasDepth())
        {
            if (DimensionLayout.NumericSiteCache.NumericSite == null)
            {
                DimensionLayout.NumericSiteCache.NumericSite = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(
                        CSharpBinderFlags.None,
                        typeof(double),
                        typeof(DimensionLayout)));
            }
            a = DimensionLayout.NumericSiteCache.NumericSite.Target(
                DimensionLayout.NumericSiteCache.NumericSite,
                new ValuePair(b.Context, openings).Resolve(Openings.OffsetZKey));
        }
        i = 1;
        var q = new List<string>();
        for (int f = 0; f < e.Length; f++)
        {
            string o = string.Empty;
            string r = e[f];
            if (r != null)
            {
                string k = r.ToLower();
                if (k == StringDecoder.GetString(994623106))
                    o = StringDecoder.GetString(994607458);
                else if (k == StringDecoder.GetString(994623126))
                    o = StringDecoder.GetString(994607375);
                else if (k == StringDecoder.GetString(994810479))
                    o = s;
                else if (k == StringDecoder.GetString(994623146))
                    o = StringDecoder.GetString(994761013);
                else if (k == StringDecoder.GetString(994781199))
                    // The owner's number: a binder item's GetNumber (BaseNode.GetIndex), else its place in its list.
                    o = GetOwner().GetIndex().ToString();
                else if (k == StringDecoder.GetString(994623167))
                    o = (d / p).ToString();
                else if (k == StringDecoder.GetString(994623158))
                    o = (w / p).ToString();
                else if (k == StringDecoder.GetString(994607433))
                    o = a.ToString();
                else if (k == StringDecoder.GetString(994607424))
                    o = StringDecoder.GetString(994801902);
                else if (k == StringDecoder.GetString(994607443))
                    o = StringDecoder.GetString(994607477);
            }
            q.Add(o);
        }
        m = q.ToArray();
    }

    /// <summary>
    /// Builds a flat array of items times tokens, item by item. The items are the distinct members
    /// of FirstSeries followed by DetailRows, since Union drops duplicates. i ends as the item
    /// count. Example: two items and three tokens give six strings, and the second item's second
    /// token is at index 4.
    /// </summary>
    internal override void FormatItemTokens(
        FrameAnalysis b,
        string[] e,
        out int i,
        out string[] m,
        double p)
    {
        string s = GetName();
        i = 0;
        var a = new List<string>();
        foreach (Candle x in FirstSeries.Union(
            DetailRows).ToArray())
        {
            ++i;
            // dx says whether the item is in FirstSeries, so an item in both lists counts as
            // FirstSeries.
            bool dx = FirstSeries.Contains(x);
            if (DimensionLayout.MixedSiteCache.NumericSite == null)
            {
                DimensionLayout.MixedSiteCache.NumericSite = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(
                        CSharpBinderFlags.None,
                        typeof(double),
                        typeof(DimensionLayout)));
            }
            // The rate, kind and enabled values are resolved and converted for every item before
            // any token is read, even when no token uses them.
            double dy = DimensionLayout.MixedSiteCache.NumericSite.Target(
                DimensionLayout.MixedSiteCache.NumericSite,
                b.ResolveCached(
                    x,
                    new PropertyKey[]
                    {
                        Candle.RateAProperty
                    }));
            if (DimensionLayout.MixedSiteCache.ResultSite == null)
            {
                DimensionLayout.MixedSiteCache.ResultSite = CallSite<Func<CallSite, object, CutSettings>>.Create(
                    Binder.Convert(
                        CSharpBinderFlags.None,
                        typeof(CutSettings),
                        typeof(DimensionLayout)));
            }
            CutSettings id = DimensionLayout.MixedSiteCache.ResultSite.Target(
                DimensionLayout.MixedSiteCache.ResultSite,
                b.ResolveCached(
                    x,
                    new PropertyKey[]
                    {
                        GridRow.KindKey
                    }));
            if (DimensionLayout.MixedSiteCache.BoolSite == null)
            {
                DimensionLayout.MixedSiteCache.BoolSite = CallSite<Func<CallSite, object, bool>>.Create(
                    Binder.Convert(
                        CSharpBinderFlags.None,
                        typeof(bool),
                        typeof(DimensionLayout)));
            }
            bool @if = DimensionLayout.MixedSiteCache.BoolSite.Target(
                DimensionLayout.MixedSiteCache.BoolSite,
                b.ResolveCached(
                    x,
                    new PropertyKey[]
                    {
                        GridRow.EnabledKey
                    }));
            // One token yields null rather than an empty string, so m can hold nulls. The rate is
            // divided by p in the same way as the sizes in FormatTokens.
            for (int z = 0; z < e.Length; z++)
            {
                string as_ = string.Empty;
                string da = e[z];
                if (da != null)
                {
                    string r = da.ToLower();
                    if (r == StringDecoder.GetString(994607362))
                        as_ = dx ? StringDecoder.GetString(994761634) : StringDecoder.GetString(994761294);
                    else if (r == StringDecoder.GetString(994607379))
                        as_ = ((dy / p).ToString());
                    else if (r == StringDecoder.GetString(994810479))
                        as_ = s;
                    else if (r == StringDecoder.GetString(994607392))
                        as_ = x.GetName();
                    else if (r == StringDecoder.GetString(994607419))
                        as_ = null;
                    else if (r == StringDecoder.GetString(994607567))
                        as_ = id.ToString();
                    else if (r == StringDecoder.GetString(994607583))
                        as_ = (@if ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774));
                }
                a.Add(as_);
            }
        }
        m = a.ToArray();
    }

    /// <summary>
    /// Empties the four collections read by FormatItemTokens and ContainsLeaderItem. Afterwards
    /// FormatItemTokens produces no strings and sets i to 0.
    /// </summary>
    internal override void ResetCollections()
    {
        LeaderItems.ClearItems();
        ExtraLeaderItems.ClearItems();
        FirstSeries.ClearItems();
        DetailRows.ClearItems();
    }

    /// <summary>
    /// Returns true when the path's contour is in DetailRows or ExtraLeaderItems; LeaderItems and
    /// FirstSeries are not checked.
    /// </summary>
    private bool ContainsLeaderItem(
        ContourPath b)
    {
        return DetailRows.Contains<GridRow>(
            b.GetContour()) || ExtraLeaderItems.Contains<GridRow>(
            b.GetContour());
    }

	[Serializable] 
	private sealed class DelegateCache { 
		public static readonly DimensionLayout.DelegateCache Instance = new DimensionLayout.DelegateCache();
		public static Func<Candle,double> ItemLengthA;
		public static Func<Candle,double> ItemLengthB;
		public static Func<Candle,double> ItemPositionA;
		public static Func<Candle,double> ItemPercentA;
		public static Func<Candle,double> ItemPercentB;
		public static Func<Candle,double> ItemSizeA;
		public static Func<Candle,double> ItemSizeB;
		public static Func<Candle,double> ItemOffsetA;
		public static Func<Candle,double> ItemOffsetB;
		public static Func<Candle,double> ItemWeightA;
		public static Func<Candle,double> ItemWeightB;
		public static Func<Candle,double> ItemWeightC;		
		public static Func<devDept.Geometry.Point2D,devDept.Geometry.Point2D> PointCloneSelector;
		public static Func<devDept.Geometry.Point2D,double> PointXSelector;
		public static Func<devDept.Geometry.Point2D,double> PointYSelector;
		public static Func<devDept.Geometry.Point2D,double> PointYSelectorAlt;
		public static Func<devDept.Geometry.Point2D,double> PointXSelectorAlt;
		public static Func<devDept.Geometry.Point3D,object> Point3DSelector;
		public static Func<devDept.Geometry.Point3D,object> Point3DSelectorAlt;
		public static Func<devDept.Eyeshot.Entities.Line,devDept.Geometry.Segment2D> LineSegmentSelector;
		/// <summary>
		/// All four PlacedItem delegates resolve to methods that return GetOffset, so a group's
		/// minimum and maximum read the same offsets.
		/// </summary>
		public static Func<ContourPath,double> PlacedItemLowerA;
		public static Func<ContourPath,double> PlacedItemUpperA;
		public static Func<ContourPath,double> PlacedItemLowerB;
		public static Func<ContourPath,double> PlacedItemUpperB;
		internal double ItemAtza(
			Candle b) { 
			return b.GetRateB(); 
		} 
		internal double ItemAtzaAlt(
			Candle b) { 
			return b.GetRateB(); 
		} 
		internal double ItemAtyz(
			Candle b) { 
			return b.GetRateA(); 
		} 
		/// <summary>
		/// Truncates toward zero after scaling: rate 0.456 gives 45.6 and then 45, while -0.456
		/// gives -45.
		/// </summary>
		internal double ItemPercent(
			Candle b) { 
			return (int)(b.GetRateA()*100d); 
		} 
		internal double ItemPercentAlt(
			Candle b) { 
			return (int)(b.GetRateA()*100d); 
		} 
		internal double ItemAtyzAlt(
			Candle b) { 
			return b.GetRateA(); 
		} 
		internal double ItemAtyzSecond(
			Candle b) { 
			return b.GetRateA(); 
		} 
		/// <summary>
		/// Returns a new point with the same coordinates instead of the given instance.
		/// </summary>
		internal devDept.Geometry.Point2D ClonePoint(
			devDept.Geometry.Point2D b) {
			return new devDept.Geometry.Point2D(b.X, b.Y); 
		} 
		internal double PointXValue(
			devDept.Geometry.Point2D b) { return b.X; 
		} 
		internal double PointYValue(
			devDept.Geometry.Point2D b) { return b.Y; 
		} 
		internal double PointYValueAlt(
			devDept.Geometry.Point2D b) { return b.Y; 
		} 
		/// <summary>
		/// Casts to Point2D before cloning, so the result is a two-dimensional point returned as
		/// object.
		/// </summary>
		internal object Point3DClone(
			devDept.Geometry.Point3D b) { 
			return ((devDept.Geometry.Point2D)b).Clone(); 
		} 
		internal object Point3DCloneAlt(
			devDept.Geometry.Point3D b) { 
			return ((devDept.Geometry.Point2D)b).Clone(); 
		} 
		/// <summary>
		/// Keeps only the start and end points, cast to Point2D.
		/// </summary>
		internal devDept.Geometry.Segment2D LineToSegment(
			devDept.Eyeshot.Entities.Line b) {
			return new devDept.Geometry.Segment2D((devDept.Geometry.Point2D)b.StartPoint, (devDept.Geometry.Point2D)b.EndPoint);
		} 
		internal double PlacedItemCenter(
			ContourPath b) { return b.GetOffset(); 
		} 
		internal double PlacedItemCenterAlt(
			ContourPath b) { return b.GetOffset(); 
		} 
		internal double PlacedItemCenterB(
			ContourPath b) { return b.GetOffset(); 
		} 
		internal double PlacedItemCenterBAlt(
			ContourPath b) { return b.GetOffset(); 
		} 
	} 

	private sealed partial class ClosureState { 
		/// <summary>
		/// Supplies the FrameAnalysis that ResolveItemValue queries.
		/// </summary>
		public FrameAnalysis Context; 
		public Func<Candle,object> ItemValueSelector; 
		public Func<Candle,object> ItemValueSelectorAlt; 
		/// <summary>
		/// Resolves the same RateAProperty value that FormatItemTokens converts to double, but
		/// returns it unconverted.
		/// </summary>
		internal object ResolveItemValue(
			Candle b) { 
			return Context.ResolveCached(
				b, 
				new PropertyKey[] { 
					Candle.RateAProperty 
				}); 
		} 
	} 
}
