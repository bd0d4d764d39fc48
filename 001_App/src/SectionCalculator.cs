/*
 * Builds a set of outline regions around one or more load positions and then rates candidate
 * sections by comparing a stress demand with the smallest of three limits. The constructor derives
 * the origin, the outer region and an optional inner region, the governing zone values (Margin,
 * Height, Depth), the span measures and a list of corner regions, each offset by Margin / 2.
 * ComputeResult is then called for one region and its perimeter segments. It fills the strip area,
 * centroid and inertia fields through AccumulateSegments, classifies which sides are present, and
 * keeps the point and load row with the highest demand-to-capacity ratio. ComputeResult reads
 * fields that only the constructor sets, such as Margin, SpanX, SpanY, the origin, the spans,
 * unitFactor and ValuesByLabel.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed class SectionCalculator
{
    internal int ComponentCount;
    /// <summary>
    /// Recomputed for each row in ComputeResult. Each limit grows with the square root of Height,
    /// and the capacity uses the smallest of the three.
    /// </summary>
    internal double LimitA;
    internal double LimitB;
    internal double LimitC;
    /// <summary>
    /// Absolute combined stress for the point and row evaluated last. It is overwritten on every
    /// inner iteration, so after ComputeResult it holds the final pair's value, not the governing
    /// one.
    /// </summary>
    internal double Demand;
    internal SectionResult Result;
    /// <summary>
    /// The largest zone Item2 whose region contains a load case position. It is reset to zero when
    /// a zone with Item2 of -1 is reached.
    /// </summary>
    internal double Margin;
    internal double Depth;
    /// <summary>
    /// Position of the load case that selected the current Margin. It keeps that value even if a
    /// later -1 zone resets Margin and Depth.
    /// </summary>
    internal Point3D NearestPoint;
    internal double Height;
    internal NamedItem4 Footprint;
    internal Region CurrentRegion;
    /// <summary>
    /// Holds the outer region, the inner region and their corner regions. At the end of the
    /// constructor each one is replaced by the first curve of its Margin / 2 offset.
    /// </summary>
    internal List<Region> Regions;
    internal Region OuterRegion;
    internal Region InnerRegion;
    internal IEnumerable<RegionBuilder> LoadCases;
    /// <summary>
    /// Supplies rows of (label, force, moment, moment) about the origin; ComputeResult iterates
    /// over them.
    /// </summary>
    private ElementTotals elementTotals;
    private IEnumerable<string> labels;
    /// <summary>
    /// Set by ComputeSpans: the widest projected spread of the outer outline over the sampled
    /// directions, and the spread at right angles to that direction.
    /// </summary>
    internal double MaxSpan;
    internal double PerpendicularSpan;
    /// <summary>
    /// Axis-aligned width and height of the outer region's boundary points.
    /// </summary>
    internal double SpanX;
    internal double SpanY;
    /// <summary>
    /// With one load case, this is its (Width, Height). With several, it is the area centroid of
    /// the sampled outer outline.
    /// </summary>
    internal double OriginX;
    internal double OriginY;
    /// <summary>
    /// Strip-weighted centroid of the unflagged segments, set by AccumulateSegments.
    /// </summary>
    internal double CentroidX;
    internal double CentroidY;
    /// <summary>
    /// Sum of segment length times thickness. It is used as the strip area in the stress and limit
    /// formulas.
    /// </summary>
    internal double Area;
    internal double WidthRange;
    internal double HeightRange;
    /// <summary>
    /// Distances from the centroid to each side of the segments' endpoint bounding box.
    /// </summary>
    internal double LeftExtent;
    internal double RightExtent;
    internal double BottomExtent;
    internal double TopExtent;
    /// <summary>
    /// Second moments of the segment strips about the centroid. InertiaX collects squared x offsets
    /// and InertiaY collects squared y offsets.
    /// </summary>
    internal double InertiaY;
    internal double InertiaX;
    internal double InertiaXY;
    /// <summary>
    /// Running sums of area times midpoint, used only to derive the centroid.
    /// </summary>
    private double weightedX;
    private double weightedY;
    private double segmentMinX;
    private double segmentMaxX;
    private double segmentMinY;
    private double segmentMaxY;
    private RegionBuilder2 unitConverter;
    /// <summary>
    /// Result of ApplyConversions with the Opacity option. It scales the limit into a capacity and
    /// divides Demand × Area in the reinforcement check.
    /// </summary>
    private double unitFactor;
    /// <summary>
    /// For each label, the Value of the modelData length entry nearest the load case. It is filled
    /// only when there is exactly one load case. ComputeResult multiplies it by clipArea; a missing
    /// label contributes zero.
    /// </summary>
    internal Dictionary<string, double> ValuesByLabel = new();
    public SectionCalculator(IEnumerable<(Region, double, double, double)> zones,
        IEnumerable<RegionBuilder> loadCases, RegionBuilder2 converter)
    {
        // Only the Kind of this handle is read later: the corner regions are built only when it
        // equals CurveMode.Extended.
        Handle curveOptions = converter.ApplyConversions(converter.GetSource().GetMaskSet(),
            new CalcerKey[] { ResultOption.Density });
        LoadCases = loadCases;
        // Groups modelData.Lengths by the third key element. Within each group it keeps the entry
        // whose first two key elements lie nearest to the single load case position. Example:
        // entries at (0,0) and (3,4) with the case at (3,3) give distances 4.24 and 1, so the
        // (3,4) value is stored.
        if (LoadCases.Count() == 1 && converter != null && converter.GetSource().modelData != null)
            foreach ((string x, (double, double, double, double) y) in converter.GetSource()
                            .modelData.Lengths
                            .GroupBy(c => c.Key.Item3).Select(c => (c.Key,
                                c.Select(k => (DistanceTo(k.Key.Item1,
                                        k.Key.Item2, LoadCases.First()), k.Value,
                                    k.Key.Item1, k.Key.Item2)).OrderBy(g => g.Item1)
                                                                .First()))
                                                            .ToArray())
                ValuesByLabel[x] = y.Item2;
        unitConverter = converter;
        unitFactor = converter.ApplyConversions(converter.GetSource().GetMaskSet(),
            new CalcerKey[] { ResultOption.Opacity });
        // LoadCases must be non-empty, because First() throws otherwise.
        Footprint = LoadCases.First().SharedState;
        if (LoadCases.Count() == 1)
        {
            // With one load case, the origin is that case's position and the outer region is built
            // around it.
            var x = LoadCases.First();
            OriginX = x.Width;
            OriginY = x.Height;

            if (x.OutlineRegion == null)
            {
                // When there is no outline, a rectangle sized by the layout's MaxX and MaxY is
                // used. A zero size is replaced by 10, so the rectangle never has zero width or
                // height.
                var xx = x.Layout.MaxX;
                var xy = x.Layout.MaxY;
                if (xx == 0)
                    xx = 10;
                if (xy == 0)
                    xy = 10;
                CurrentRegion = Region.CreateRectangle(xx, xy, true);
            }
            else
            {
                // The outline is cloned before the Translate below, which shifts the region by the
                // case position (Width, Height).
                CurrentRegion = x.OutlineRegion.Clone() as Region;
            }
            CurrentRegion.Translate(x.Width, x.Height, 0);
            // Unites the item patches with the translated outline at tolerance 1. Then one region
            // is built from the boundary points of every piece of that union.
            var sux = AnnotationToolCommand.UnionRegions(x.Items.Select(c => c.Patch)
                .Concat(new[] { CurrentRegion }), 1, false);
            try
            {
                OuterRegion = AnnotationToolCommand.CreateRegion(
                    sux.SelectMany(c => c.GetPointsForBb()).ToArray(), 1, true, true, false);
            }
            catch
            {
                // If the outer region cannot be built, construction ends here. OuterRegion,
                // labels, elementTotals, Margin and the spans stay at their defaults.
                return;
            }

            if (x.BoundsRegion is not null)
            {
                // The optional inner region is the union of the outline and BoundsRegion, built
                // with a much finer tolerance of 1e-5.
                var u = AnnotationToolCommand.UnionRegions(new[] { CurrentRegion, x.BoundsRegion }, 1e-5, false);
                InnerRegion = AnnotationToolCommand.CreateRegion(
                    u.SelectMany(c => c.GetPointsForBb()).ToArray(), 1, true, true, false);
            }
        }
        else
        {
            // With several load cases, the points from every translated outline, or the bare
            // position when a case has no outline, plus all patch boundaries, are merged into one
            // outer region.
            var sw = new List<Point3D>();
            foreach (RegionBuilder item in LoadCases)
            {
                if (item.OutlineRegion is not null)
                {
                    CurrentRegion = item.OutlineRegion.Clone() as Region;
                    CurrentRegion.Translate(item.Width, item.Height, 0);
                    sw.AddRange(CurrentRegion.GetPointsForBb());
                }
                else
                    sw.Add(new Point3D(item.Width, item.Height, 0));
                foreach (DynamicValue seg in item.Items) sw.AddRange(seg.Patch.GetPointsForBb());
            }
            OuterRegion = AnnotationToolCommand.CreateRegion(sw, 0.1, false, true, false);
            double k, sumY, sumX;
            double boxMinY = 0, boxMinX = 0, boxMaxY = 0, boxMaxX = 0;
            // Samples the first offset curve of the outer region and gets its area k and first
            // moments. The origin is the centroid sumX / k, sumY / k.
            SectionPropertiesCalcer.ComputeContourMoments(
                GeometryHelper.SampleOutlinePoints(OuterRegion.QuickOffset(0, 0)[0], 30, 30),
                out k, out sumY, out sumX, ref boxMinY, ref boxMinX, ref boxMaxY, ref boxMaxX);
            // Negating k together with both sums leaves the quotients unchanged; it only makes k
            // non-negative.
            if (k < 0) { k = -k; sumX = -sumX; sumY = -sumY; }
            OriginX = sumX / k;
            OriginY = sumY / k;
        }
        // Distinct row labels across all layouts. Together with the origin, they define the rows
        // of elementTotals.
        labels = LoadCases.SelectMany(c => c.Layout.rows.Select(r => r.Item1)).Distinct();
        elementTotals = new ElementTotals(OriginX, OriginY, LoadCases, labels);
        Margin = 0;
        Depth = 0;
        // Each zone is (region, margin, height, depth). The zone with the largest margin that
        // contains any load case position wins. Margins at or below zero never win, because the
        // comparison is strict against a start of 0. Example: two containing zones with margins
        // 0.2 and 0.3 give Margin 0.3.
        foreach ((Region, double, double, double) g in zones)
        {
            // A margin of -1 zeroes Margin and Depth and stops the scan, even after an earlier
            // match.
            if (g.Item2 == -1) { Margin = 0; Depth = 0; break; }
            foreach (RegionBuilder f in LoadCases)
            {
                var aj = new Point3D(f.Width, f.Height, 0);
                if (g.Item1.IsPointInside(aj) && g.Item2 > Margin)
                {
                    NearestPoint = aj; Margin = g.Item2;
                    Depth = g.Item4; Height = g.Item3;
                }
            }
        }


        if (OuterRegion != null) ComputeSpans(OuterRegion.GetPointsForBb());
        // Bounding width and height of the outer region. They set the clip rectangle and the reach
        // test in ComputeResult.
        SpanX = OuterRegion.GetPointsForBb().Select(c => c.X).Max() -
            OuterRegion.GetPointsForBb().Select(c => c.X).Min();
        SpanY = OuterRegion.GetPointsForBb().Select(c => c.Y).Max() -
            OuterRegion.GetPointsForBb().Select(c => c.Y).Min();
        Regions = new List<Region>();
        if (OuterRegion != null)
        {
            Regions.Add(OuterRegion);

            var e = OuterRegion.GetPointsForBb();
            var minX = e.Min(x => x.X);
            var maxX = e.Max(x => x.X);
            var minY = e.Min(x => x.Y);
            var maxY = e.Max(x => x.Y);
            // Extension length for edges whose lines do not meet: 1000 plus the larger box side.
            // For a 4 by 2 outline it is 1004.
            var a = 1e3 + Math.Max(maxX - minX, maxY - minY);
            // The closing point is dropped, the open ring is doubled and then closed again. This
            // lets indices up to i + count - 1 wrap past the end without modulo arithmetic.
            // Example: 5 points (4 distinct) become 9: c0..c3, c0..c3, c0.
            var c = new List<Point3D>(OuterRegion.GetPointsForBb());
            var count = c.Count;
            c.RemoveAt(count - 1);
            c.AddRange(c);
            c.Add(c[0]);
            // For each edge i and each later non-adjacent edge i2, l first gathers the points from
            // c[i2 + 1] around to c[i]. That polygon is then closed by an apex where edge i,
            // carried forward, meets edge i2 traced backward. The vertices between the two edges
            // are cut off.
            if (curveOptions.Kind == CurveMode.Extended)
                for (int i = 0; i < count - 1; i++)
                    for (int i2 = i + 2; i2 < i + count - 1; i2++)
                    {
                        var l = new List<Point3D>();
                        for (int i3 = i2 + 1; i3 <= i + count - 1; i3++) l.Add(c[i3]);
                        var aa = new Segment2D(c[i], c[i + 1]);
                        var aa2 = new Segment2D(c[i2 + 1], c[i2]);
                        var s1 = aa.Tan();
                        var s2 = aa2.Tan();
                        // Pairs whose tangents turn by more than a right angle in the negative
                        // sense are skipped.
                        if (!(Vector2D.SignedAngleBetween(s1, s2) < -Math.PI /
                            2))
                        {
                            var u = AnnotationToolCommand.IntersectLines(aa.P0, aa.P1, aa2.P0, aa2.P1, false, false, 0, 0);
                            // When the lines do not intersect, or either returned parameter is at
                            // most 1, the apex is replaced by the P1 ends of both segments
                            // extended by a.
                            if (u == null || u.Value.Item1 <= 1 || u.Value.Item3 <= 1)
                            {
                                var bbb = (aa.Clone() as Segment2D);
                                var bbb2 = (aa2.Clone() as Segment2D);
                                bbb.ExtendBy(0, a);
                                bbb2.ExtendBy(0, a);
                                l.Add(new Point3D(bbb.P1.X, bbb.P1.Y));
                                l.Add(new Point3D(bbb2.P1.X, bbb2.P1.Y));
                            }
                            else
                                l.Add(new Point3D(u.Value.Item2.X, u.Value.Item2.Y));
                            var wm = AnnotationToolCommand.CreateRegion(l, 0.1, true, false, false);
                            // Only regions with more than two boundary points are kept.
                            if (wm.GetPointsForBb().Count() > 2)
                                Regions.Add(wm);
                        }
                    }
        }
        if (InnerRegion != null)
        {
            // The inner region goes through the same corner-region construction as the outer one,
            // with the same extension rule and the same filters.
            Regions.Add(InnerRegion);

            var g = InnerRegion.GetPointsForBb();
            var minX = g.Min(x => x.X);
            var maxX = g.Max(x => x.X);
            var minY = g.Min(x => x.Y);
            var maxY = g.Max(x => x.Y);
            var a = 1e3 + Math.Max(maxX - minX, maxY - minY);
            var t = new List<Point3D>(InnerRegion.GetPointsForBb());
            var count = t.Count;
            t.RemoveAt(count - 1);
            t.AddRange(t);
            t.Add(t[0]);
            if (curveOptions.Kind == CurveMode.Extended)
                for (int i = 0; i < count - 1; i++)
                    for (int i2 = i + 2; i2 < i + count - 1; i2++)
                    {
                        var l = new List<Point3D>();
                        for (int i3 = i2 + 1; i3 <= i + count - 1; i3++) l.Add(t[i3]);
                        var aa = new Segment2D(t[i], t[i + 1]);
                        var aa2 = new Segment2D(t[i2 + 1], t[i2]);
                        var s1 = aa.Tan();
                        var s2 = aa2.Tan();
                        if (!(Vector2D.SignedAngleBetween(s1, s2) < -Math.PI /
                            2))
                        {
                            var u = AnnotationToolCommand.IntersectLines(aa.P0, aa.P1, aa2.P0, aa2.P1, false, false, 0, 0);
                            if (u == null || u.Value.Item1 <= 1 || u.Value.Item3 <= 1)
                            {
                                var bbb = (aa.Clone() as Segment2D);
                                var bbb2 = (aa2.Clone() as Segment2D);
                                bbb.ExtendBy(0, a);
                                bbb2.ExtendBy(0, a);
                                l.Add(new Point3D(bbb.P1.X, bbb.P1.Y));
                                l.Add(new Point3D(bbb2.P1.X, bbb2.P1.Y));
                            }
                            else
                                l.Add(new Point3D(u.Value.Item2.X, u.Value.Item2.Y));
                            var wm = AnnotationToolCommand.CreateRegion(l, 0.1, true, false, false);
                            if (wm.GetPointsForBb().Count() > 2)
                                Regions.Add(wm);
                        }
                    }
        }

        // Every collected region is replaced by the first curve of its Margin / 2 offset. With
        // Margin 0 each is rebuilt from its zero offset.
        var ii = new List<Region>();
        foreach (Region candidate in Regions)
        {
            var offset = candidate.QuickOffset(Margin / 2, 0);
            ii.Add(new Region(offset[0]));
        }
        Regions = ii;
    }
    /// <summary>
    /// Plain Euclidean distance from (b, e) to the load case position. It is used only to pick the
    /// nearest length entry.
    /// </summary>
    private double DistanceTo(double b, double e, RegionBuilder i) => Math.Sqrt(Math.Pow(b - i.Width, 2) + Math.Pow(e - i.Height, 2));
    /// <summary>
    /// Returns the point of m with the largest Project value on a unit segment at angle i starting
    /// at (b, e), together with that value. For empty m it returns (0, 0, double.MinValue).
    /// </summary>
    internal static (double, double, double) ProjectExtreme(double b, double e, double i,
        IEnumerable<Point3D> m)
    {
        var a = new Segment2D(b, e, b + Math.Cos(i), e + Math.Sin(i));
        double p = double.MinValue;
        Point3D r = null;
        foreach (Point3D item in m)
        {
            var value = a.Project(item);
            if (value > p)
            {
                p = value;
                r = item;
            }
        }
        if (r == null)
            return (0, 0, p);
        return (r.X, r.Y, p);
    }
    /// <summary>
    /// Samples 51 directions from 0 to π in steps of π / 50; for example, i = 25 is π / 2. For each
    /// direction it measures the spread of Project values of all points on a unit segment through
    /// the origin. The first direction with the largest spread wins, and PerpendicularSpan is
    /// measured at that angle plus π / 2. With no points, MaxSpan stays -1.
    /// </summary>
    private void ComputeSpans(Point3D[] b)
    {
        double i;
        double m = 50;
        double r, s, x = 0;

        MaxSpan = -1;
        for (i = 0; i <= m; i++)
        {
            var d = new Segment2D(0, 0, Math.Cos(i * Math.PI / m),
                Math.Sin(i * Math.PI / m));
            r = Double.MaxValue;
            s = Double.MinValue;
            foreach (Point3D item in b)
            {
                var a = d.Project(item);
                r = Math.Min(r, a);
                s = Math.Max(s, a);
            }
            if (s - r > MaxSpan)
            {
                x = i;
                MaxSpan = Math.Abs(s - r);
            }
        }
        var c = new Segment2D(0, 0, Math.Cos(x * Math.PI / m
            + Math.PI / 2),
            Math.Sin(x * Math.PI / m
            + Math.PI / 2));
        double y = double.MaxValue;
        double z = double.MinValue;
        foreach (Point3D item in b)
        {
            var a = c.Project(item);
            y = Math.Min(y, a);
            z = Math.Max(z, a);
        }
        PerpendicularSpan = Math.Abs(z - y);
    }
    /// <summary>
    /// Each unflagged segment is treated as a strip of length Length and thickness Item2. The first
    /// pass gives area, centroid and endpoint bounds. The inertia pass runs only afterward, because
    /// it needs the centroid. Null input leaves earlier values in place. If every segment is
    /// flagged, Area is 0 and the centroid becomes NaN.
    /// </summary>
    internal void AccumulateSegments(IList<(Segment2D, double, bool)> b)
    {
        if (b == null) return;
        Area = 0;
        weightedX = 0;
        weightedY = 0;
        segmentMinX = Double.MaxValue;
        segmentMinY = Double.MaxValue;
        segmentMaxX = Double.MinValue;
        segmentMaxY = Double.MinValue;
        // Example: strips (0,0)-(4,0) and (0,0)-(0,2), both 0.5 thick, give Area 3, CentroidX 4/3
        // and CentroidY 1/3.
        foreach ((Segment2D, double, bool) g in b.Where(c => !c.Item3)) AddSegment(g.Item1, g.Item2);
        CentroidX = weightedX / Area;
        CentroidY = weightedY / Area;
        WidthRange = segmentMaxX - segmentMinX;
        HeightRange = segmentMaxY - segmentMinY;
        LeftExtent = CentroidX - segmentMinX;
        RightExtent = segmentMaxX - CentroidX;
        BottomExtent = CentroidY - segmentMinY;
        TopExtent = segmentMaxY - CentroidY;
        InertiaY = 0;
        InertiaX = 0;
        InertiaXY = 0;
        foreach ((Segment2D, double, bool) g in b.Where(c => !c.Item3)) AddSegmentInertia(g.Item1, g.Item2);
    }
    private void AddSegment(Segment2D b, double e)
    {
        Area += (b.Length * e);
        weightedX += (b.Length * e * (b.P0.X + b.P1.X) / 2);
        weightedY += (b.Length * e * (b.P0.Y + b.P1.Y) / 2);
        segmentMinX = Math.Min(segmentMinX, Math.Min(b.P0.X, b.P1.X));
        segmentMaxX = Math.Max(segmentMaxX, Math.Max(b.P0.X, b.P1.X));
        segmentMinY = Math.Min(segmentMinY, Math.Min(b.P0.Y, b.P1.Y));
        segmentMaxY = Math.Max(segmentMaxY, Math.Max(b.P0.Y, b.P1.Y));
    }
    /// <summary>
    /// Angle i lies between 0 and π / 2, because it comes from absolute deltas. InertiaX adds
    /// e³L/12·cos i, L³e/12·cos² i and the offset term L·e·(midX − CentroidX)². InertiaY does the
    /// same with the complementary angle and the y offset. Example: a horizontal strip 4 long and
    /// 0.5 thick adds 0.0417 and 2.667 to InertiaX.
    /// </summary>
    private void AddSegmentInertia(Segment2D b, double e)
    {
        var x = (b.P0.X + b.P1.X) / 2;
        var y = (b.P0.Y + b.P1.Y) / 2;
        var i = Math.Abs(Math.Atan2(Math.Abs(b.P1.Y - b.P0.Y),
            Math.Abs(b.P1.X - b.P0.X)));
        var p = Math.PI / 2 - i;
        InertiaX += (Math.Pow(e, 3) * b.Length / 12 * Math.Cos(i));
        InertiaX += (Math.Pow(b.Length, 3) * e / 12 * Math.Cos(i) *
            Math.Cos(i));
        InertiaX += (b.Length * e * Math.Pow(x - CentroidX, 2));
        InertiaY += (Math.Pow(e, 3) * b.Length / 12 * Math.Cos(p));
        InertiaY += (Math.Pow(b.Length, 3) * e / 12 * Math.Cos(p) *
            Math.Cos(p));
        InertiaY += (b.Length * e * Math.Pow(y - CentroidY, 2));
        // The product term keeps its sign. It is integrated numerically by splitting the segment
        // into 100 equal pieces and summing e·(L/100)·dx·dy at each piece's midpoint.
        var nnn = 100.0;
        var l = b.Length / nnn;
        var wx = (b.P1.X - b.P0.X) / nnn;
        var wy = (b.P1.Y - b.P0.Y) / nnn;
        var wxs = b.P0.X + wx / 2;
        var wys = b.P0.Y + wy / 2;
        for (int z = 0; z < nnn; z++)
        {
            InertiaXY += e * l * (wxs - CentroidX) * (wys - CentroidY);
            wxs += wx;
            wys += wy;
        }
    }
    /// <summary>
    /// Chord length between unit vectors at angles b and e: 0 for equal angles, about 1.414 for
    /// perpendicular and 2 for opposite. Angles that differ by 2π give 0.
    /// </summary>
    private double AngleDistance(double b, double e) => Math.Sqrt(Math.Pow(Math.Sin(b) - Math.Sin(e), 2) + Math.Pow(Math.Cos(b) - Math.Cos(e), 2));
    /// <summary>
    /// Treats b as a closed list with the last point equal to the first. e is the signed area Σ
    /// Δx·(y0 + y1)/2. i integrates y²/2 over x along each edge, giving Σ y dA. m does the same for
    /// x against −Δy, giving Σ x dA. The ref bounds are only widened, so they accumulate over
    /// calls. Example: the square (0,0),(1,0),(1,1),(0,1),(0,0) yields e = -1 and i = m = -0.5.
    /// </summary>
    internal static void ComputePolygonProperties(IList<Point3D> b, out double e, out double i, out double m,
        ref double p, ref double r, ref double s, ref double x)
    {
        // Fewer than three distinct points give zero outputs and leave the bounds untouched.
        if (b.Distinct().Count() < 3)
        {
            e = 0;
            i = 0;
            m = 0;
            return;
        }
        e = 0;
        i = 0;
        m = 0;
        for (int l = 0; l < b.Count - 1; l++)
        {
            p = Math.Min(p, b[l].Y);
            r = Math.Min(r, b[l].X);
            s = Math.Max(s, b[l].Y);
            x = Math.Max(x, b[l].X);
            var a = b[l + 1].X - b[l].X;
            var a2 = b[l].Y;
            var a3 = b[l + 1].Y;
            e += a * (a2 + a3) / 2;
            i += (a * a2 * a2 / 2 + a * (a3 - a2) / 2 * (a2 + (a3 - a2) / 3));
        }
        for (int p2 = 0; p2 < b.Count - 1; p2++)
        {
            var a = -1.0 * (b[p2 + 1].Y - b[p2].Y);
            var a2 = b[p2].X;
            var a3 = b[p2 + 1].X;
            m += (a * a2 * a2 / 2 + a * (a3 - a2) / 2 * (a2 + (a3 - a2) / 3));
        }
    }
    /// <summary>
    /// Returns an empty SectionResult when there are no unflagged segments, when the segments reach
    /// too far from the origin, or when at most one side direction carries enough length. Otherwise
    /// it returns the result for the worst sampled point and load row.
    /// </summary>
    internal SectionResult ComputeResult(Region region, IList<(Segment2D, double, bool)> segments,
        HashSet<(RegionHatch, (double, double))> hatches, bool fullSize)
    {
        var a = new SectionResult();

        var d = segments.Where(c => !c.Item3).ToArray();
        if (d.Length == 0) return a;
        // The sampled stress points are the distinct endpoints of the unflagged segments.
        var x = d.SelectMany(c => new[] { (c.Item1.P0.X, c.Item1.P0.Y),
            (c.Item1.P1.X, c.Item1.P1.Y) }).Distinct().Select(c => new Point3D(c.Item1, c.Item2));
        AccumulateSegments(d);
        double sectionArea = 0, sumX = 0, sumY = 0;
        double minY = 0, minX = 0, maxY = 0, maxX = 0;
        var t = 1.0;
        // The first contour adds its area and moments and every later contour subtracts, so holes
        // are removed. Example: an outer contour of 10 with a hole of 2 gives 8.
        foreach (ICurve curveContour in region.ContourList)
        {
            ComputePolygonProperties(GeometryHelper.SampleOutlinePoints(curveContour, 30, 30), out var nd, out var xx, out var yy,
                ref minY, ref minX, ref maxY, ref maxX);
            if (nd < 0) { nd = -nd; yy = -yy; xx = -xx; }
            sectionArea += (t * nd);
            sumX += (t * yy);
            sumY += (t * xx);
            t = -1;
        }
        var centerY = sumY / sectionArea;
        var centerX = sumX / sectionArea;
        var clipArea = 0.0;
        // Intersects the region with a rectangle built from the region centroid and sizes Margin +
        // SpanX by Margin + SpanY. clipArea is the outer-minus-holes area of the first piece, or 0
        // if there is none.
        var btype = AnnotationToolCommand.IntersectPairs(new[] { Region.CreateRectangle(centerX, centerY,
                Margin + SpanX, Margin + SpanY, 0, true) }, new[] { region }, 0.1, true).FirstOrDefault();
        if (btype != null)
        {
            double total = 0;
            double clipMinY = 0, clipMinX = 0, clipMaxY = 0, clipMaxX = 0;
            var jj = 1.0;
            foreach (ICurve curveContour in btype.ContourList)
            {
                ComputePolygonProperties(GeometryHelper.SampleOutlinePoints(curveContour, 30, 30), out var nd, out _, out _,
                    ref clipMinY, ref clipMinX, ref clipMaxY, ref clipMaxX);
                if (nd < 0) nd = -nd;
                total += (jj * nd);
                jj = -1;
            }
            clipArea = total;
        }
        var lll = 20.0;
        // Largest x and y distance of any segment endpoint from the origin. Example: with SpanX 4
        // and Margin 0.2, an x reach above 2.4 returns an empty result.
        var qu = Math.Max(Math.Abs(d.SelectMany(c => new[] { c.Item1.P0.X,
                c.Item1.P1.X }).Max() - OriginX),
                Math.Abs(d.SelectMany(c => new[] { c.Item1.P0.X,
                c.Item1.P1.X }).Min() - OriginX));
        var qd = Math.Max(Math.Abs(d.SelectMany(c => new[] { c.Item1.P0.Y,
                c.Item1.P1.Y }).Max() - OriginY),
                Math.Abs(d.SelectMany(c => new[] { c.Item1.P0.Y,
                c.Item1.P1.Y }).Min() - OriginY));
        if (qu > SpanX / 2 + 2 * Margin ||
            qd > SpanY / 2 + 2 * Margin)
            return a;
        var ratio = 0.2;
        // Groups segments whose tangent angles lie within 0.05 chord of each other. Width holds
        // the summed length and Height holds the angle. The heaviest group sets mainAngle.
        var bc = new List<Dimensions>();
        foreach ((Segment2D, double, bool) seg in d)
        {
            var angle = seg.Item1.Tan().Angle;
            var found = bc.FirstOrDefault(c =>
                AnnotationToolCommand.AreClose(AngleDistance(c.Height, angle), 0.05, 1e-7));
            if (found != null)
                found.Width += seg.Item1.Length;
            else
                bc.Add(new Dimensions(seg.Item1.Length, angle));
        }
        var mainAngle = bc.OrderBy(c => c.Width).Last().Height;
        var secondAngle = mainAngle + Math.PI / 2;
        var thirdAngle = secondAngle + Math.PI / 2;
        var fourthAngle = thirdAngle + Math.PI / 2;
        var directions = new[] { mainAngle, secondAngle, thirdAngle, fourthAngle };
        var sweep = new List<(Segment2D, double)>();
        // Each segment goes to the nearest of the four directions; directions tied within 0.01
        // each receive it. Tangent angles keep their orientation, so segments running opposite
        // ways fall into different bins. This happens only when dnc(samples) is true.
        foreach ((Segment2D, double, bool) seg in d)
        {
            var samples = directions.Select(c => (c, AngleDistance(c, seg.Item1.Tan().Angle)))
                .OrderBy(c => c.Item2).ToArray();
            if (CollectionHelpers.dnc(samples))
            {
                var nearest = samples.First().Item2;
                foreach (double angle in samples
                    .Where(c => AnnotationToolCommand.AreClose(c.Item2, nearest, 0.01))
                    .Select(c => c.Item1).Distinct())
                    sweep.Add((seg.Item1, angle));
            }
        }
        var sweepSums = directions.Select(c => (c, sweep.Where(w => w.Item2 == c).Sum(w => w.Item1.Length)));
        var peak = sweepSums.OrderBy(c => c.Item2).Last().Item2;
        // A direction counts as a side when its length exceeds 20% of the heaviest. Two, three or
        // four sides set lll to 20, 30 or 40.
        var sideCount = sweepSums.Count(c => c.Item2 > ratio * peak);
        if (sideCount <= 1) return a;
        if (sideCount == 2) lll = 20;
        else if (sideCount == 3) lll = 30;
        else if (sideCount == 4) lll = 40;
        // Repeats the binning against fixed axis directions to find which absolute directions are
        // present.
        var quadrants = new[] { 0, Math.PI / 2, Math.PI, 3 * Math.PI / 2 };
        var lmn = new List<(Segment2D, double)>();
        foreach ((Segment2D, double, bool) seg in d)
        {
            var samples = quadrants.Select(c => (c, AngleDistance(c, seg.Item1.Tan().Angle)))
                .OrderBy(c => c.Item2).ToArray();
            if (CollectionHelpers.dnc(samples))
            {
                var nearest = samples.First().Item2;
                foreach (double angle in samples
                    .Where(c => AnnotationToolCommand.AreClose(c.Item2, nearest, 0.01))
                    .Select(c => c.Item1).Distinct())
                    lmn.Add((seg.Item1, angle));
            }
        }
        var quadrantSums = quadrants.Select(c => (c, lmn.Where(w => w.Item2 == c).Sum(w => w.Item1.Length)));
        var longest = quadrantSums.OrderBy(c => c.Item2).Last().Item2;
        var zvx = quadrantSums.First(c => c.Item1 == quadrants[0]).Item2 > ratio * longest;
        var qxx = quadrantSums.First(c => c.Item1 == quadrants[1]).Item2 > ratio * longest;
        var cx = quadrantSums.First(c => c.Item1 == quadrants[2]).Item2 > ratio * longest;
        var vnm = quadrantSums.First(c => c.Item1 == quadrants[3]).Item2 > ratio * longest;
        // Each combination of present axis directions selects a text. The four two-direction cases
        // also zero InertiaXY, which turns the stress formula below into its uncoupled form. All
        // four directions and any unlisted combination share one text.
        var result = "";
        if (zvx && qxx && cx && vnm) result = StringDecoder.GetString(995006826);
        else if (zvx && !qxx && !cx && vnm)
        {
            result = StringDecoder.GetString(995001773); InertiaXY = 0;
        }
        else if (zvx && qxx && !cx && !vnm)
        {
            result = StringDecoder.GetString(995006843);
            InertiaXY = 0;
        }
        else if (!zvx && qxx && cx && !vnm)
        {
            result = StringDecoder.GetString(995006728);
            InertiaXY = 0;
        }
        else if (!zvx && !qxx && cx && vnm)
        {
            result = StringDecoder.GetString(995006745);
            InertiaXY = 0;
        }
        else if (zvx && qxx && !cx && vnm)
        {
            result = StringDecoder.GetString(995006766);
        }
        else if (zvx && qxx && cx && !vnm)
        {
            result = StringDecoder.GetString(995006781);
        }
        else if (!zvx && qxx && cx && vnm)
        {
            result = StringDecoder.GetString(995006768);
        }
        else if (zvx && !qxx && cx && vnm)
        {
            result = StringDecoder.GetString(995006919);
        }
        else
        {
            result = StringDecoder.GetString(995006826);
        }
        foreach (Point3D item3 in x)
        {
            foreach ((string, double, double, double) item6 in elementTotals.rows)
            {
                // Row force plus the label's value times clipArea gives the total force mnb.
                var kl = item6.Item2;
                var c2x = ValuesByLabel.ContainsKey(item6.Item1) ? ValuesByLabel[item6.Item1] * clipArea : 0;
                var mnb = kl + c2x;
                // Shifts the row moments by the force times the offset from the origin to the
                // strip centroid, and by the area load times the offset from the region centroid.
                // Example: Item3 10, force 5 and OriginY − CentroidY 0.2 give vm = 9.
                var vm = item6.Item3 - kl * (OriginY - CentroidY) - c2x * (centerY - CentroidY);
                var n = item6.Item4 + kl * (OriginX - CentroidX) + c2x * (centerX - CentroidX);
                var mn = MaxSpan / PerpendicularSpan;
                var vc2 = 1.0;
                // Moment fractions from the box ratio. With equal width and height ranges, both
                // are 1 − 1/(1 + 2/3) = 0.4.
                var c3x = 1 - 1 / (1 + 2.0 / 3 * Math.Sqrt(HeightRange / WidthRange));
                var ny = 1 - 1 / (1 + 2.0 / 3 * Math.Sqrt(WidthRange / HeightRange));
                // Stays at 1 unless Margin·10/250 exceeds 1. For example, Margin 0.2 gives √1.984,
                // which is clamped to 1. fullSize always forces 1.
                var mby = Math.Min(1, Math.Sqrt(2 / (1 + Margin * 10 / 250)));
                if (fullSize) mby = 1;
                // The LimitA factor is (2 + 4/mn)/12: 0.5 for mn = 1 and 0.333 for mn = 2. LimitB
                // grows with lll·Margin²/Area, and LimitC has a fixed factor.
                LimitA = 1.0 / 12 * (2 + 4
                    / mn) * mby * vc2 * 3.16228 * Math.Sqrt(Height);
                LimitB = 1.0 / 12 * (lll * Margin * Margin
                    / Area + 2) * mby * vc2 * 3.16228 * Math.Sqrt(Height);
                LimitC = 0.33 * mby * vc2 * 3.16228 * Math.Sqrt(Height);
                // Stress at the point relative to the centroid: P/A minus the vm term plus the n
                // term. Both terms are divided by D = InertiaY·InertiaX − InertiaXY². When
                // InertiaXY is 0 this reduces to P/A − c3x·vm·dy/InertiaY + ny·n·dx/InertiaX.
                Demand = Math.Abs(mnb / Area - c3x * vm * (
                    InertiaX * (item3.Y - CentroidY) - InertiaXY * (item3.X - CentroidX)) / (InertiaY * InertiaX - InertiaXY * InertiaXY)
                    + ny * n * (InertiaY * (item3.X - CentroidX) - InertiaXY * (item3.Y - CentroidY))
                    / (InertiaY * InertiaX - InertiaXY * InertiaXY));
                var nb = Math.Min(LimitA, Math.Min(LimitB, LimitC));
                var fw = Demand / (unitFactor * nb);
                var lmn1 = "";
                var bat = new List<string>();
                var emp = 0.0;
                var lv = 0.0;
                var lxc = 0.0;
                // With hatches present, lv is the force Demand·Area/unitFactor and lxc is the
                // concrete share. Above 3·lxc only a message with lv/lxc is set and fw is
                // unchanged.
                if (hatches.Any())
                {
                    var dfgh = 0.17 * vc2 * 3.16228 * Math.Sqrt(Height);
                    lv = Demand * Area / unitFactor;
                    lxc = dfgh * Area;
                    if (lv <= 3 * lxc)
                    {
                        var myvx = lv - lxc;
                        foreach (var item19 in hatches)
                        {
                            // Adds each hatch's contribution, Area × Inset × Margin / SpacingY,
                            // and builds one description line per hatch.
                            emp += (item19.Item1.Area * item19.Item1.Inset * Margin / item19.Item1.SpacingY);
                            bat.Add(StringDecoder.GetString(994826287) + item19.Item1.Diameter.ToString() +
                                StringDecoder.GetString(995006938) + item19.Item1.SpacingY.ToString() +
                                StringDecoder.GetString(995006945) + item19.Item1.Inset.ToString() +
                                StringDecoder.GetString(994814149));
                        }
                        if (emp > 0)
                        {
                            // When lv exceeds lxc, a capacity below fw replaces fw. Example: lv
                            // 12, lxc 5 and emp 3 give 12/8 = 1.5, so an fw of 2.4 becomes 1.5.
                            var capacity = lv / (emp + lxc);
                            if (myvx > 0)
                            {
                                if (capacity < fw)
                                {
                                    lmn1 = StringDecoder.GetString(995006961) + Math.Round(fw, 2).ToString() +
                                        StringDecoder.GetString(994832696);
                                    fw = capacity;
                                }
                                else
                                {
                                    lmn1 = StringDecoder.GetString(995006892);
                                }
                            }
                        }
                    }
                    else
                    {
                        lmn1 = StringDecoder.GetString(995006543) + Math.Round(lv / lxc, 2).ToString() +
                            StringDecoder.GetString(995006557);
                    }
                }
                // Only the worst ratio over all sampled points and all rows is kept. Because a.DemandCapacityRatio
                // starts at its default, a result whose ratios are all non-positive leaves a
                // empty.
                if (fw > a.DemandCapacityRatio)
                {
                    a.ReinforcementMessage = lmn1;
                    a.ReinforcementLines = bat;
                    a.DemandForce = lv;
                    a.ConcreteShare = lxc;
                    a.ReinforcementShare = emp;
                    a.DemandCapacityRatio = fw;
                    a.LoadRowLabel = item6.Item1;
                    a.InertiaY = InertiaY;
                    a.InertiaX = InertiaX;
                    a.InertiaXY = InertiaXY;
                    a.wyn = segments;
                    a.wyo = hatches;
                    // This equals the total segment length only when every segment's thickness
                    // equals Margin.
                    a.PerimeterLength = Area / Margin;
                    a.PerimeterArea = Area;
                    a.SectionRegion = region;
                    a.RegionArea = sectionArea;
                    a.ColumnForce = item6.Item2;
                    a.AreaLoad = c2x;
                    a.FirstMoment = item6.Item3;
                    a.SecondMoment = item6.Item4;
                    a.TransferredFirstMoment = c3x * vm;
                    a.TransferredSecondMoment = ny * n;
                    a.GoverningPoint = item3;
                    a.ColumnPosition = result;
                    a.CentroidX = CentroidX;
                    a.CentroidY = CentroidY;
                    a.PointX = item3.X;
                    a.PointY = item3.Y;
                    a.OriginX = OriginX;
                    a.OriginY = OriginY;
                    a.Capacity = unitFactor * nb;
                    a.CombinedStress = Demand;
                    a.SpanRatio = mn;
                    a.ConcreteFactor = vc2;
                    a.FirstMomentFraction = c3x;
                    a.SecondMomentFraction = ny;
                    a.FirstLimit = LimitA;
                    a.SecondLimit = LimitB;
                    a.ThirdLimit = LimitC;
                    a.CoreWidthX = WidthRange;
                    a.CoreWidthY = HeightRange;
                    a.OpeningCx = SpanX;
                    a.OpeningCy = SpanY;
                    a.OpeningHx = Depth;
                }
            }
        }
        return a;
    }
}
