/*
 * Turns plan loads and solved displacements into per-member and per-node quantities for a frame
 * model. A segment load with linearly varying intensity is clipped onto each collinear plan member
 * as a linear member load. The stretches of the segment that no member covers are lumped into end
 * forces appended to Model.UpperItems, optionally split between two support points. A polygon
 * outline can be cut into triangle and quadrilateral strips by chords perpendicular to a chosen
 * direction. Point responses are read from the nodal solution and differenced against the
 * Neighbor's response one BaseHeight lower, while the small nested classes hold captured values
 * for the predicates and mappings they expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using ze = MathNet.Numerics.LinearAlgebra;
using static AnnotationToolCommand;

internal sealed partial class FrameAnalysis : ChangeNotifyingCalcerWrapper
{
    #region Major private method
    private void DistributeSegmentLoad(List<ValueTuple<LoadCaseElement, double>> b, double e, FramePlanItem[] i, Point2D m, Point2D p, double r, double s, double x, bool y, Point2D z = null, Point2D @as = null)
    {
        // A segment shorter than 1e-5 is ignored, so nothing is added to members or to
        // Model.UpperItems.
        if (m.DistanceTo(p) < 1e-5)
            return;
        // Coverage intervals: for each collinear member, the parameter range of m–p (0 at m, 1 at
        // p) that it spans.
        var da = new List<ValueTuple<double, double>>();
        // Gap forces go to z and @as only when both are set; the three null-initialised values
        // below are read only in that case.
        bool add = (z != null && @as != null);
        PointKey typ = add ? new PointKey(z.X, z.Y, e) : null;
        PointKey @var = add ? new PointKey(@as.X, @as.Y, e) : null;
        Segment2D win = add ? new Segment2D(z, @as) : null;
        Segment2D ms = new Segment2D(m, p);

        var by = GetLineAngleAndOffset(m, p);
        // Keeps members whose Offset2D equals this line's rounded (angle, offset) key, so that
        // exact tuple equality selects members on the same line whatever their direction.
        i = (from azfp in i where azfp.Offset2D == @by select azfp).ToArray();
        foreach (var @if in i)
        {
            // Parameters of m and p along the member, 0 at its start and 1 at its end; either may
            // lie outside [0,1].
            double df = @if.PlanSegment.Project(m), @do = @if.PlanSegment.Project(p);
            // Skips members the segment misses (both ends before the start or both past the end)
            // and members it meets only at a point; this also keeps @do − df away from zero in the
            // divisions below.
            if (df < 1e-5 && @do < 1e-5 || df > 0.99999 && @do > 0.99999 || Math.Abs(df - @do) < 1e-5)
                continue;

            // The clipped range on the member runs from @and to bkw with intensities ans and csi;
            // the intensity is linear in the member parameter, r at df and s at @do.
            double @and = 0, ans = r, bkw = 0, csi = s;
            // Example: df = −0.5, @do = 0.5, r = 2, s = 4 gives @and = 0 and ans = 2 + 2/1·0.5 =
            // 3, which is the intensity where the segment crosses the member start.
            if (df < -1e-5)
            {
                @and = 0;
                ans = r + (s - r) / (@do - df) * (0 - df);
            }
            else if (df < 1)
            {
                @and = df;
                ans = r;
            }
            else
            {
                @and = 1;
                ans = r + (s - r) / (@do - df) * (1 - df);
            }

            // The same clamping for the p end; if p lies before the member start because the
            // segment runs against the member, bkw is 0 and csi is the value interpolated there.
            if (@do < -1e-5)
            {
                bkw = 0;
                csi = r + (s - r) / (@do - df) * (0 - df);
            }
            else if (@do < 1)
            {
                bkw = @do;
                csi = s;
            }
            else
            {
                bkw = 1;
                csi = r + (s - r) / (@do - df) * (1 - df);
            }

            double args = Math.Atan2(@if.EndPoint.Y - @if.StartPoint.Y, @if.EndPoint.X - @if.StartPoint.X);
            // With y set, the factor is the cosine of the angle between direction x and the
            // member, taken as absolute: 1 when they are parallel, 0 when they are perpendicular.
            var sec = y ? Math.Abs(Math.Cos(x - args)) : 1;

            foreach (var @out in b)
            {
                // Every load case in b is given the clipped trapezoid over @and..bkw, scaled by
                // that case's factor.
                @if.AddLinearLoad(@out.Item1, @and, @out.Item2 * ans * sec, bkw, @out.Item2 * csi * sec);
            }

            // 投影
            double dx = ms.Project(@if.PlanSegment.P0), dy = ms.Project(@if.PlanSegment.P1);
            // Member ends are mapped back onto m–p and clamped to [0,1]: values within 1e-5 of an
            // end snap to it and anything beyond is cut off, leaving the part of the segment this
            // member covers.
            if (dx < 1e-5) { dx = 0; }
            if (dy < 1e-5) { dy = 0; }
            if (dx > 0.99999) { dx = 1; }
            if (dy > 0.99999) { dy = 1; }
            // A member running opposite to m–p gives dx > dy, and the swap keeps each interval
            // ordered.
            if (dx > dy) { var azfu = dx; dx = dy; dy = azfu; }
            // Rounding to 5 places lets the exact equality test in the merge below join intervals
            // whose shared endpoint differs only by float noise.
            dx = Math.Round(dx, 5);
            dy = Math.Round(dy, 5);
            da.Add(new(dx, dy));
        }

        // Sorted by start, intervals are merged only when one starts exactly where the previous
        // one ended; for example, (0,0.4) and (0.4,1) become (0,1).
        var azfx = (from azfy in da orderby azfy.Item1 select azfy).ToArray();
        da = new List<(double, double)>();
        foreach (var dbk in azfx)
        {
            if (da.Count == 0) da.Add(dbk);
            else if (dbk.Item1 != da.Last().Item2) da.Add(dbk);
            else
            {
                var azfm = da.Last(); da.RemoveAt(da.Count - 1); da.Add(new(azfm.Item1, dbk.Item2));
            }
        }

        PointKey azfn;

        // @is collects (parameter on m–p, force) pairs; each uncovered gap contributes its
        // trapezoid resultant, split between the gap's two ends by the lever rule.
        List<ValueTuple<double, double>> @is = new List<ValueTuple<double, double>>();
        {
            if (!da.Any())
            {
                // No member covers the segment, so the whole length is one gap with end
                // intensities r and s.
                var on = 0D; var @set = 1D; var azfy = ms.Length;
                var dgt = azfy * r;
                var @for = azfy * s;
                // With r = 0, s = w and length L the centroid is at 2/3, so m gets 1/3 and p gets
                // 2/3 of the resultant L·w/2; with r = s each end gets half.
                var @get = TrapezoidCentroid(@set - on, dgt, @for);
                @is.Add(new(on, (dgt + @for) / 2 * NormalizedShare(true, on + @get, (1 - on - @get), 1)));
                @is.Add(new(@set, (dgt + @for) / 2 * NormalizedShare(false, on + @get, (1 - on - @get), 1)));
            }
            else
            {
                // A gap before the first covered interval runs from 0 to its start t, with the
                // intensity at the far end interpolated as r + (s − r)·t.
                if (da[0].Item1 > 0)
                {
                    var @or = 0D; var tol = da[0].Item1; var azfz = ms.Length * (da[0].Item1 - 0);
                    var iid = azfz * r;
                    var ind = azfz * (r + (s - r) * da[0].Item1);
                    var @int = TrapezoidCentroid(tol - @or, iid, ind);
                    // Shares are divided by the gap's parameter length so that they sum to 1; the
                    // end nearer the centroid gets the larger part.
                    @is.Add(new(@or, (iid + ind) / 2 * NormalizedShare(true, @int, (tol - @or - @int), tol - @or)));
                    @is.Add(new(tol, (iid + ind) / 2 * NormalizedShare(false, @int, (tol - @or - @int), tol - @or)));
                }
                // Each covered interval is followed by a gap up to the next interval's start, or
                // up to 1 after the last one; zero-length gaps are skipped.
                for (int @in = 0; @in < da.Count(); @in++)
                {
                    var xx = 1D;
                    if (@in < da.Count() - 1)
                        xx = da[@in + 1].Item1;

                    if (xx > da[@in].Item2)
                    {
                        // Example: r = 1, s = 3, pp = 0.5, @try = 1 and length 4 give leg = 2·2 =
                        // 4 and let = 2·3 = 6, so the resultant is 5 with its centroid 0.267 from
                        // pp; pp gets about 2.33 and @try about 2.67.
                        var pp = da[@in].Item2; var @try = xx; var azga = ms.Length * (xx - da[@in].Item2); var leg = azga * (r + (s - r) * da[@in].Item2); var let = azga * (r + (s - r) * xx);
                        var @new = TrapezoidCentroid(@try - pp, leg, let);
                        @is.Add(new(pp, (leg + let) / 2 * NormalizedShare(true, @new, (@try - pp - @new), @try - pp)));
                        @is.Add(new(@try, (leg + let) / 2 * NormalizedShare(false, @new, (@try - pp - @new), @try - pp)));
                    }
                }
            }

            foreach (var @not in @is)
            {
                // Each gap end becomes a point on m–p; every force is negated and multiplied by
                // the load case factor before it is appended.
                var @ref = ms.PointAt(@not.Item1);
                azfn = new PointKey(@ref.X, @ref.Y, e);
                foreach (var sd in b)
                {
                    if (add)
                    {
                        // The force is split by where the point projects onto z–@as: z gets 1 −
                        // obj and @as gets obj, so a force at the midpoint puts half on each.
                        var obj = win.Project(@ref);
                        Model.UpperItems.Add(new(typ, sd.Item1, 0, 0, -@not.Item2 * sd.Item2 * NormalizedShare(true, obj, 1 - obj, 1)));
                        Model.UpperItems.Add(new(@var, sd.Item1, 0, 0, -@not.Item2 * sd.Item2 * NormalizedShare(false, obj, 1 - obj, 1)));
                    }
                    else
                    {
                        // Without support points the force stays at the gap end, keyed by its plan
                        // position and elevation e.
                        Model.UpperItems.Add(new(azfn, sd.Item1, 0, 0, -@not.Item2 * sd.Item2));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The distance from the start of a span of the given length to the centroid of a trapezoid
    /// with end intensities a and b; with both zero, the middle of the span.
    /// </summary>
    private static double TrapezoidCentroid(double length, double a, double b)
    {
        // The test is on a + b, so opposite-signed ends of equal size also give the midpoint.
        // Example: length 1, a = 0, b = 1 gives 1/3·2/1 = 2/3, toward the heavier end.
        return (a + b) == 0 ? length / 2D : length / 3D * (a + 2 * b) / (a + b);
    }

    /// <summary>
    /// Returns i/m when b is true, otherwise e/m. With m=1 the share is just i or e.
    /// </summary>
    private double NormalizedShare(bool b, double e, double i, double m)
    {
        if (b)
            return i / m;
        else
            return e / m;
    }

    /// <summary>
    /// Cuts the plan outline b (Z ignored) into strips between chords perpendicular to direction i,
    /// with one chord through each vertex position. Each strip is an array of (flag, point) in
    /// outline order. A point's flag is false only when the edge from it to the next point,
    /// wrapping to the first, is a chord shared with a neighbouring strip. With e false, a triangle
    /// or quadrilateral is returned whole with every flag true.
    /// </summary>
    private List<(bool, Point2D)[]> BuildContourSegments(Point3D[] b, bool e, double i)
    {
        // Closes the outline by repeating the first vertex where needed, so from here on b.Length
        // counts the vertices plus one.
        if (b[0].X != b[b.Length - 1].X || b[0].Y != b[b.Length - 1].Y)
        {
            b = b.Concat(new[] { b[0] }).ToArray();
        }
        List<(bool, Point2D)[]> y = new List<(bool, Point2D)[]>();
        // Fewer than three vertices yields an empty list.
        if (b.Length < 4)
            return y;
        if (!e && b.Length <= 5)
        {
            var ms = b.Take(b.Length - 1).Select(pp => new ValueTuple<bool, Point2D>(true, new Point2D(pp.X, pp.Y))).ToArray();
            y.Add(ms);
            return y;
        }
        HashSet<BreakPoint> df = new HashSet<BreakPoint>();
        // @do is a 1000-long ray at angle i and @in is the same ray turned 90°; vertex positions
        // along @do are stored as projection parameters, so a distance equals parameter × 1000.
        Segment2D @do = new Segment2D(0, 0, 1000 * Math.Cos(i), 1000 * Math.Sin(i));
        Segment2D @in = new Segment2D(0, 0, 1000 * Math.Cos(i + Math.PI / 2), 1000 * Math.Sin(i + Math.PI / 2));
        for (int @as = 0; @as < b.Length - 1; @as++)
        {
            // Stored in a HashSet, so BreakPoint values that compare equal yield a single chord.
            df.Add(new BreakPoint(@do.Project(b[@as])));
        }
        List<Point2D[]> p = new List<Point2D[]>();
        var @is = @do.Length;
        foreach (var on in df.OrderBy(sd => sd.GetRoundedValue()))
        {
            HashSet<BreakPoint> z = new HashSet<BreakPoint>();
            // The perpendicular ray is shifted sideways by the vertex's distance along i, which
            // gives the cutting line through that position.
            Segment2D s = @in.Offset(on.GetRawValue() * @is);
            for (int x = 0; x < b.Length - 1; x++)
            {
                // Collects parameters along the cutting line for every edge crossing, plus
                // vertices lying on the line within 1e-5; the lowest and highest of these bound
                // the chord across the outline.
                var @or = AnnotationToolCommand.IntersectLines(s.P0, s.P1, b[x], b[x + 1], false, true, 0d, 0d);
                if (@or.HasValue)
                {
                    z.Add(new BreakPoint(@or.Value.Item1));
                }
                var dx = s.Project(b[x]);
                if (s.PointAt(dx).DistanceTo(b[x]) < 1e-5)
                    z.Add(new BreakPoint(dx));
            }
            if (z.Any())
            {
                var da = z.OrderBy(sn => sn.GetRawValue()).First();
                var dy = z.OrderBy(sn => sn.GetRawValue()).Last();
                // A single parameter means the line touches the outline at one point only, so that
                // chord is a single point.
                if (da != dy)
                    p.Add(new Point2D[] { s.PointAt(da.GetRawValue()), s.PointAt(dy.GetRawValue()) });
                else
                    p.Add(new Point2D[] { s.PointAt(da.GetRawValue()) });
            }
        }

        // Consecutive chords bound one strip: a point and a chord make a triangle and two chords
        // make a quadrilateral; if both are single points, the strip is added as an empty array.
        for (int m = 0; m < p.Count - 1; m++)
        {
            // id is true only for the first strip, so only there is the near chord flagged true.
            bool id = m == 0;
            // True for the last strip, whose far chord is p[p.Count-1].
            bool @if = m == p.Count - 2;
            List<(bool, Point2D)> r = new List<(bool, Point2D)>();
            if (p[m].Length == 1)
            {
                if (p[m + 1].Length > 1)
                {
                    r.Add(new(true, p[m][0]));
                    r.Add(new(@if, p[m + 1][0]));
                    r.Add(new(true, p[m + 1][1]));
                }
            }
            else if (p[m + 1].Length == 1)
            {
                r.Add(new(true, p[m + 1][0]));
                r.Add(new(id, p[m][0]));
                r.Add(new(true, p[m][1]));
            }
            else
            {
                // The quadrilateral order is near start, far start, far end, near end, so the two
                // sides along the outline carry true and the two chords carry @if and id.
                r.Add(new(true, p[m][0]));
                r.Add(new(@if, p[m + 1][0]));
                r.Add(new(true, p[m + 1][1]));
                r.Add(new(id, p[m][1]));
            }
            y.Add(r.ToArray());
        }

        return y;
    }

    /// <summary>
    /// The line through b and e as (angle, offset): its direction folded into [0, pi), so a segment and its
    /// reverse agree, and the signed distance of the line from the origin along its normal. Both are rounded to 5
    /// places, as the coverage projections are, so that collinear members compare equal.
    /// </summary>
    private static (double, double) GetLineAngleAndOffset(Point2D b, Point2D e)
    {
        double angle = Math.Atan2(e.Y - b.Y, e.X - b.X);
        if (angle < 0) { angle += Math.PI; }
        // Example: a segment pointing in −X gives atan2 = π, which is folded to 0 as for +X; one
        // pointing in −Y gives −π/2 + π = π/2, as for +Y.
        if (Math.Round(angle, 5) >= Math.Round(Math.PI, 5)) { angle = 0; }
        // For a horizontal line (angle 0) the offset is just b.Y; for a vertical one (π/2) it is
        // −b.X.
        double offset = b.Y * Math.Cos(angle) - b.X * Math.Sin(angle);
        return (Math.Round(angle, 5), Math.Round(offset, 5));
    }

    #endregion
    #region Story Drift
    /// <summary>
    /// Reads the UX, UY and vertical displacements of one node at index r of m, with no correction
    /// for the node's rotation. Nodes in e are keyed against b, and the first after ordering by the
    /// key's second and then third component is used. With no Node2 in e the result is (0, 0, 0).
    /// </summary>
    internal ValueTuple<double, double, double> GetPrimaryResponse(Point3D b, List<SolverBase> e, Dictionary<string, List<int>> i, ze.Matrix<double> m, string p, int r)
    {
        Node2 azfu;
        var azfv = new ElevationKey();
        azfv.Origin = b;
        double a = 0, // 1 direction
            c = 0, // 2 direction
            d = 0; // 轴力
        // ToElevationKey is bound to azfv, so every node's key is computed against the same Origin
        // b.
        var azfw =
            e
            .Where(azfx => azfx is Node2)
            .Cast<Node2>()
            .Select(azfv.ToElevationKey)
          .OrderBy(azfy => azfy.Item2)
          .ThenBy(azfz => azfz.Item3).ToArray();
        if (azfw.Length >= 1)
        {
            azfu = azfw[0].Item1;

            var baa = azfu.DofUX.Evaluate(m, r);
            var bab = azfu.DofUY.Evaluate(m, r);
            var bac = azfu.VerticalDof.Evaluate(m, r);
            var bad = azfu.DofRZ.Evaluate(m, r);
            azfu.PlanDistanceTo(azfv.Origin);
            double ang = Math.Atan2(azfv.Origin.Y - azfu.pos, azfv.Origin.X - azfu.por);

            a = baa;
            c = bab;
            d = bac;
        }

        return new(a, c, d);
    }
    /// <summary>
    /// Gives the ratio between b and the point BaseHeight below it: the absolute difference between
    /// this object's and Neighbor's responses in each horizontal direction, divided by BaseHeight
    /// and scaled by s. Example: 0.012 and 0.009 with BaseHeight 3 and s = 1 give 0.001. BaseHeight
    /// must be nonzero.
    /// </summary>
    internal ValueTuple<double, double> ComputeScaledDifference(Point3D b, List<SolverBase> e, Dictionary<string, List<int>> i, ze.Matrix<double> m, string p, int r, double s)
    {
        var y = ComputeResponse(b, e, i, m, p, r);
        var io = Neighbor.ComputeResponse(new Point3D(b.X, b.Y, b.Z - BaseHeight), e, i, m, p, r);

        return new(s * Math.Abs(y.Item1 - io.Item1) / BaseHeight, s * Math.Abs(y.Item2 - io.Item2) / BaseHeight);
    }

    /// <summary>
    /// Works as ComputeScaledDifference but is neither scaled nor divided, and it adds the vertical
    /// difference as the third item.
    /// </summary>
    internal ValueTuple<double, double,double> ComputeAbsoluteDifference(Point3D b, List<SolverBase> e, Dictionary<string, List<int>> i, ze.Matrix<double> m, string p, int r)
    {
        var y = ComputeResponse(b, e, i, m, p, r);
        var io = Neighbor.ComputeResponse(new Point3D(b.X, b.Y, b.Z - BaseHeight), e, i, m, p, r);

        return new(Math.Abs(y.Item1 - io.Item1), Math.Abs(y.Item2 - io.Item2), Math.Abs(y.Item3-io.Item3));
    }

    /// <summary>
    /// Works like GetPrimaryResponse, but the horizontal result is taken at b: the node's DofRZ
    /// rotates b rigidly about the node at plan distance hab.
    /// </summary>
    internal ValueTuple<double, double,double> ComputeResponse(Point3D b, List<SolverBase> e, Dictionary<string, List<int>> i, ze.Matrix<double> m, string p, int r)
    {
        Node2 azfu;
        // The same closure as GetPrimaryResponse's (this is its twin, line for line).
        var azfv = new ElevationKey();
        azfv.Origin = b;
        double a = 0, // 1 direction
            c = 0, // 2 direction
            d = 0; // 轴力
        var azfw =
        e.Where(azfx => azfx is Node2)
        .Cast<Node2>()
          .Select(azfv.ToElevationKey)
          .OrderBy(azfy => azfy.Item2)
          .ThenBy(azfz => azfz.Item3).ToArray();
        if (azfw.Length >= 1)
        {
            azfu = azfw[0].Item1;

            var baa = azfu.DofUX.Evaluate(m, r);
            var bab = azfu.DofUY.Evaluate(m, r);
            var haa = azfu.DofRZ.Evaluate(m, r);
            var bac = azfu.VerticalDof.Evaluate(m, r);
            var hab = azfu.PlanDistanceTo(azfv.Origin);
            double ang = Math.Atan2(azfv.Origin.Y - azfu.pos, azfv.Origin.X - azfu.por);

            // Example: with b lying hab = 2 in +X from the node (ang = 0) and DofRZ = 0.01, a = UX
            // and c = UY + 2·tan(0.01) ≈ UY + 0.02.
            a = baa - hab * Math.Tan(haa) * Math.Sin(ang);
            c = bab + hab*Math.Tan(haa) * Math.Cos(ang);
            d = bac;
        }

        return new(a, c, d);
    }
    #endregion

    /// <summary>
    /// Matches members at an edge's ends by a plan position within 0.1 of the point and a Z span
    /// reaching StartPoint.Z from below, with the start strictly lower and the end at or above.
    /// </summary>
    private sealed class EdgeFilter
    {
        public FramePlanItem RefEdge;
        public Point3D StartPoint;
        public Point3D EndPoint;
        public double Level;

        internal bool MatchesStart(FramePlanItem b)
        {
            return AnnotationToolCommand.AreNear2D(b.StartPoint.X, b.StartPoint.Y, StartPoint.X, StartPoint.Y, 0.1) && b.StartPoint.Z < StartPoint.Z && b.GetEndPoint().Z >= StartPoint.Z;
        }

        internal bool MatchesEnd(FramePlanItem b)
        {
            return AnnotationToolCommand.AreNear2D(b.StartPoint.X, b.StartPoint.Y, EndPoint.X, EndPoint.Y, 0.1) && b.StartPoint.Z < StartPoint.Z && b.GetEndPoint().Z >= StartPoint.Z;
        }

        /// <summary>
        /// Matches a Wire by its originY against Level and its originX against the reference edge's
        /// start elevation, each within 1e-5.
        /// </summary>
        internal bool MatchesLevel(Wire b)
        {
            return AnnotationToolCommand.AreClose(b.originY, Level, 1e-05) && AnnotationToolCommand.AreClose(b.originX, RefEdge.StartPoint.Z, 1e-05);
        }
    }

    private sealed class PairContextB
    {
        public FramePlanItem Reference;

        internal double ComputeWeight(FramePlanItem b)
        {
            // Example: RotationAngle 0 on both b and Reference gives SectionWidth·0.5·2 =
            // SectionWidth; a Reference at π/4 halves that, since |cos(π/2)| = 0.
            return Math.Abs((b.SectionWidth * Math.Pow(Math.Cos(b.RotationAngle), 2) + b.SectionHeight * 0.5 * Math.Pow(Math.Sin(b.RotationAngle), 2)) * 0.5 * (1 + Math.Abs(Math.Cos(2 * Reference.RotationAngle))));
        }
    }

    /// <summary>The tolerance ComputePolygonArea hands its NeighborFilter (the closure of its corner test).</summary>
    private sealed class ClipContext
    {
        public double Threshold;
    }

    private sealed class NeighborFilter
    {
        public Point3D Origin;
        public ClipContext Context;

        /// <summary>
        /// True for a point that differs from Origin under Point3D's != but that AreEqual3D still
        /// finds within Context.Threshold.
        /// </summary>
        internal bool IsWithinTolerance(Point3D b)
        {
            return Origin != b && AnnotationToolCommand.AreEqual3D(Origin, b, Context.Threshold);
        }
    }

    private sealed class ProximityFilter
    {
        public Point3D Center;

        /// <summary>
        /// Both tests are strict, so a point exactly 1 away in plan, or exactly 1 apart in Z, is
        /// not matched.
        /// </summary>
        internal bool IsWithinRadius(Point3D b)
        {
            return Math.Sqrt(Math.Pow(b.X - Center.X, 2) + Math.Pow(b.Y - Center.Y, 2)) < 1;
        }

        internal bool IsWithinHeight(Point3D b)
        {
            return Math.Abs(b.Z - Center.Z) < 1;
        }
    }

    private sealed class ArcBounds
    {
        public (double, Point2D, double, Point2D, bool, bool)? Intersection;

        /// <summary>
        /// Intersection must hold a value, since reading .Value on null throws
        /// InvalidOperationException; the minimum is compared with Item1 and the maximum with
        /// Item3, each within 1e-5.
        /// </summary>
        internal bool MatchesMin(double b)
        {
            return Math.Abs(b - Intersection.Value.Item1) < 1e-05;
        }

        internal bool MatchesMax(double b)
        {
            return Math.Abs(b - Intersection.Value.Item3) < 1e-05;
        }
    }

    private sealed class ZGroupFilter
    {
        public IGrouping<double, KeyValuePair<ItemCalcer, HashSet<PointKey>>> Group;

        internal bool MatchesHeight(Bucket b)
        {
            // Exact double equality with no tolerance: a height of 3.0 does not match 3.0000001.
            return b.Point.Z == Group.Key;
        }
    }

    private sealed class PointMapper
    {
        public FrameAnalysis Owner;
        public bool IsReversed;
        public Func<object, Point3D> Converter;

        internal Point3D Map(object b)
        {
            // b must be a PlacementCalcer or the cast throws InvalidCastException; IsReversed is
            // passed on together with 0 and null.
            return Owner.GetNodePosition((PlacementCalcer)b, IsReversed, 0, null);
        }
    }

    private sealed class SameEdgeFilter
    {
        public OffsetState Anchor;
        public Func<OffsetState, bool> StartFilter;
        public Func<OffsetState, bool> EndFilter;

        internal bool MatchesStartNode(OffsetState b)
        {
            // Finds another OffsetState from the same source whose segment starts at the anchor's
            // end point within 1e-7, that is, the one continuing after it.
            return !ReferenceEquals(b, Anchor) && ReferenceEquals(b.source, Anchor.source) && AnnotationToolCommand.AreNear2D(b.segment.P0, Anchor.segment.P1, 1e-07);
        }

        internal bool MatchesEndNode(OffsetState b)
        {
            // Finds another state from the same source whose segment ends where the anchor's
            // segment ends.
            return !ReferenceEquals(b, Anchor) && ReferenceEquals(b.source, Anchor.source) && AnnotationToolCommand.AreNear2D(b.segment.P1, Anchor.segment.P1, 1e-07);
        }
    }

    private sealed class SegmentFilter
    {
        public DynamicValue Source;
        public Point3D StartPoint;
        public Point3D EndPoint;
        public double Level;

        internal bool MatchesStart(FramePlanItem b)
        {
            // Uses the same plan and Z span tests as EdgeFilter, but a member must also share
            // Source's InitialState by reference.
            return ReferenceEquals(b.InitialState, Source.InitialState) && AnnotationToolCommand.AreNear2D(b.StartPoint.X, b.StartPoint.Y, StartPoint.X, StartPoint.Y, 0.1) && b.StartPoint.Z < StartPoint.Z && b.GetEndPoint().Z >= StartPoint.Z;
        }

        internal bool MatchesEnd(FramePlanItem b)
        {
            return ReferenceEquals(b.InitialState, Source.InitialState) && AnnotationToolCommand.AreNear2D(b.StartPoint.X, b.StartPoint.Y, EndPoint.X, EndPoint.Y, 0.1) && b.StartPoint.Z < StartPoint.Z && b.GetEndPoint().Z >= StartPoint.Z;
        }

        internal bool MatchesLevel(OffsetState b)
        {
            // Level is compared with the state's tolerance field within 1e-5, and the state's
            // source must be Source.InitialState itself.
            return AnnotationToolCommand.AreClose(b.tolerance, Level, 1e-05) && ReferenceEquals(b.source, Source.InitialState);
        }
    }

    private sealed partial class ParallelUpdateState
    {
        public IEnumerable<SceneObject> Boundaries;
        public IEnumerable<FramePlanItem> Edges;
        public FrameAnalysis Builder;
        public RegionBuilder2 Exporter;
    }
}
