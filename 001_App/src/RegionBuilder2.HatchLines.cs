/*
 * Builds hatch lines and the offset and corner data around them. BuildOffsetContours turns each
 * story's equation-linked entities into every combination of their elements' table names. Each
 * entry in a combination carries the offset times a factor and a key shared by the whole
 * combination. GenerateHatchLines projects an outline onto the axis across the hatch angle, trims
 * that span by weighted edges at its two extreme points, then steps a sweep line across it and
 * collects one 3D segment per step. IntersectOffsetSegment appends (angle, value, value) triples
 * to a list, and ComputeArcEndpoints turns two such triples into distances and corner points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Returns one list per combination. For two accessors with names {x, y} and {None, z}, a story
    /// yields [x,None], [x,z], [y,None] and [y,z]. A story with no equation pairs yields one empty
    /// list. An element with no table names empties the product, so that story yields nothing.
    /// </summary>
    private List<List<(double, (SectionItem, string), Annotation2, string)>> BuildOffsetContours(IEnumerable<Annotation2> stories)
    {
        var o = new List<List<(double, (SectionItem, string), Annotation2, string)>>();
        foreach (var story in stories)
        {
            var parts = new List<List<(double, (SectionItem, string), Annotation2, string)>>();
            var first = new List<(double, (SectionItem, string), Annotation2, string)>();
            parts.Add(first);
            // Each accessor of each equation multiplies the current partial combinations by its
            // element's table names, a cartesian product built in place.
            foreach (var q in story.SelectPairs(this).Where(DelegateCache.Instance.IsSpecialTag))
            {
                foreach (Accessor accessor in ((TermEquation)(object)q.Item2).LeadingTerms.Nodes)
                {
                    LoadCaseElement element = ApplyConversions(accessor, new ConversionKey[] { Accessor.ElementStep });
                    // Each entry's value is the pair's offset (Item1) times this factor, so offset
                    // 2 with factor 1.5 stores 3.
                    double ayark = ApplyConversions(accessor, new ConversionKey[] { Accessor.FactorStep });
                    var moreParts = new List<List<(double, (SectionItem, string), Annotation2, string)>>();
                    var ara = q.Item1;
                    var names = element.GetTableNames();
                    foreach (var em in parts)
                    {
                        foreach (var name in names)
                        {
                            // "None" keeps its name in the (element, name) pair but adds an empty
                            // string to the combination key.
                            var nama = name == "None" ? string.Empty : name;
                            // Each branch gets its own copy of the prefix, so appending one name
                            // never changes a sibling combination.
                            var neww = new List<(double, (SectionItem, string), Annotation2, string)>(em);
                            moreParts.Add(neww);
                            neww.Add((ara * ayark, ((SectionItem)element, name), story, nama));
                        }
                    }
                    // Replacing parts makes the next accessor extend every combination built so
                    // far.
                    parts = moreParts;
                }
            }

            foreach (var part in parts)
            {
                // The key is folded from an empty seed over each entry's name in order, so all
                // entries of a combination share one key.
                var partUnique = part.Select(x => x.Item4).Aggregate(string.Empty, DelegateCache.Instance.JoinWithSeparator);
                o.Add(part.Select(x =>
                    ( x.Item1, x.Item2, x.Item3, partUnique)).ToList());

            }
        }

        return o;
    }
    /// <summary>
    /// True when every bounding-box point of test lies inside surr or on its contour within 0.1. A
    /// test with no points gives true.
    /// </summary>
    internal bool RegionContainsRegion(Region test, Region surr)
    {
        foreach (var point in test.GetPointsForBb())
        {
            if (!surr.IsPointInside(point) && !surr.IsPointOnContour(point, .1))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Appends (relative angle, value, value) triples when the line p0–p1 reaches segment at p1.
    /// The two values are startRad and endangle, in an order set by the segment's direction.
    /// </summary>
    internal void IntersectOffsetSegment(double startAngle, double startRad, double endangle, Segment2D segment, Point2D p0, Point2D p1, List<(double, double, double)> radBounds)
    {
        var tan = (Vector2D)((Vector2D)segment.Tan()).Clone();
        var startRadEnd = tan.Angle;
        var endRadStart = endangle;
        var endRadEnd = startRad;
        // The segment's tangent angle is made relative to startAngle and wrapped into [-π, π]. For
        // example, 3π/2 relative to 0 becomes -π/2.
        startRadEnd -= startAngle;
        while (startRadEnd > Math.PI) startRadEnd -= 2 * Math.PI;
        while (startRadEnd < -Math.PI) startRadEnd += 2 * Math.PI;
        // An angle near 0 snaps to 0. An angle near ±π, a segment running against startAngle, also
        // becomes 0 but swaps which radius comes first.
        if (Math.Abs(startRadEnd) < .00001)
        {
            startRadEnd = 0;
        }
        else if (Math.Abs(startRadEnd - Math.PI) < .00001 || Math.Abs(startRadEnd + Math.PI) < .00001) 
        {
            startRadEnd = 0;
            endRadStart = startRad;
            endRadEnd = endangle;
        }
        
        // The reverse direction is wrapped the same way: -π/2 gives π/2.
        var endRadEnd2 = startRadEnd + Math.PI;
        while (endRadEnd2 > Math.PI) endRadEnd2 -= 2 * Math.PI;
        var res = AnnotationToolCommand.IntersectLines(p0, p1, segment.P0, segment.P1, true, true, 0, 0);
        // Item1 near 1 is a hit at p1. Item3, the position along segment, picks the case: near 0
        // is its start, near 1 is its end, and in between adds both triples.
        if (res != null && res.Value.Item1 > .99999 && res.Value.Item1 < 1.00001) {
            if (res.Value.Item3 > -1e-5 && res.Value.Item3 < 1e-5) 
            {
                radBounds.Add((startRadEnd, endRadEnd, endRadStart));
            }
            else if (res.Value.Item3> .99999 && res.Value.Item3 < 1.00001)
            {
                radBounds.Add((endRadEnd2, endRadStart, endRadEnd));
            }
            else if (res.Value.Item3 > -1e-5 && res.Value.Item3 < 1.00001)
            {
                radBounds.Add((startRadEnd, endRadEnd, endRadStart));
                radBounds.Add((endRadEnd2, endRadStart, endRadEnd));
            }
        } else if (p1 == segment.P1)
        {
            // Without that hit, p1 equal to an endpoint of segment still adds one triple with
            // angle 0.
            radBounds.Add((0, endRadEnd, endRadStart));
        } else if (p1 == segment.P0)
        {
            radBounds.Add((0, endRadStart, endRadEnd));
        }
        
    }

    /// <summary>
    /// Outputs start at zero and null. When neither sine is clearly negative or clearly positive in
    /// a matching way, for example both near zero, they come back unchanged.
    /// </summary>
    internal void ComputeArcEndpoints(double startRad, double endRad, double angle, Point2D point2D2, Point2D point2D, (double, double, double) item12,  (double, double, double) item22, out double item1, out Point2D item3, out Point2D item4, out double item2)
    {
        item1 = 0; item2 = 0;
        item3 = null;
        item4 = null;

        // Both angles point below the base line. The distances take the r·cot θ + d/sin θ form.
        // With item22.Item1 = -π/2, endRad 2 and item22.Item2 = 3, the cotangent term vanishes and
        // item2 = 3.
        if (Math.Sin(item12.Item1) < -1e-5 && Math.Sin(item22.Item1) < -1e-5)
        {
            item2 = endRad / Math.Tan(-item22.Item1) + item22.Item2/ Math.Sin(-item22.Item1);
            item1 =  -startRad/ Math.Tan(-item22.Item1) + item22.Item2 / Math.Sin(-item22.Item1);
            return;
        }
        
        if (Math.Sin(item12.Item1) < -1e-5 && Math.Sin(item22.Item1) > 1e-5)
        {

            var t1 = (endRad / Math.Tan(-item12.Item1) + item12.Item2 / Math.Sin(-item12.Item1));
            var t2 = (-endRad / Math.Tan(item22.Item1) + item22.Item3 / Math.Sin(+item22.Item1));
            var t3 = (startRad / Math.Tan(item12.Item1) - item12.Item2 / Math.Sin(item12.Item1));
            var t4 = (startRad / Math.Tan(item22.Item1) + item22.Item3 / Math.Sin(+item22.Item1));
            // Angles less than π apart take t1 and t4 directly. Otherwise each output takes the
            // nearer of its two candidates.
            if (item22.Item1 - item12.Item1 < Math.PI - .00001) {
                item2 = t1;
                item1 = t4;
            }
            else
            {
                item2 = Math.Min(t1, t2);
                item1 = Math.Min(t3, t4);
            }

            // The corner point is where two 1000-long rays from point2D, each offset by its own
            // value, meet as unbounded lines.
            var endang = angle + item22.Item1;
            var endRadangle = angle + item12.Item1;
            var s3 = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endang), point2D.Y + 1000 * Math.Sin(endang));
            var s4 = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endRadangle), point2D.Y + 1000 * Math.Sin(endRadangle));
            s3 = s3.Offset(item22.Item3);
            s4 = s4.Offset(-item12.Item2);
            var res = AnnotationToolCommand.IntersectLines(s3.P0, s3.P1, s4.P0, s4.P1, false, false, 0, 0);
            if (res != null)
            {
                item4 = res.Value.Item2;
            }
            
            return;
        }

        // Both angles above the base line: both distances come from item12 alone.
        if (Math.Sin(item12.Item1) > 1e-5 && Math.Sin(item22.Item1) > 1e-5)
        {
            item2 = -endRad / Math.Tan(item12.Item1) + item12.Item3/ Math.Sin(item12.Item1);
            item1 =  startRad/ Math.Tan(item12.Item1) + item12.Item3 / Math.Sin(item12.Item1);
            return;
        }

        // Only the first angle is below and the second lies along the base line. The corner then
        // depends on whether item22's value exceeds startRad.
        if (Math.Sin(item12.Item1) < -1e-5 && Math.Abs(Math.Sin(item22.Item1)) < 1e-5)
        {
            item2 = -endRad / Math.Tan(item12.Item1) - item12.Item2 / Math.Sin(item12.Item1);
            
            var endang = angle + item22.Item1;
            var endRadangle = angle + item12.Item1;
            var s = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endang), point2D.Y + 1000 * Math.Sin(endang));
            var s2 = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endRadangle), point2D.Y + 1000 * Math.Sin(endRadangle));
            s = s.Offset(-item22.Item2);
            s2 = s2.Offset(-item12.Item2);
            // The first try meets s2 with the point2D2–point2D line offset by startRad. When Item6
            // is set, the fallback meets s with the line from point2D to s's start.
            if (item22.Item2 > startRad)
            {
                var tov = new Segment2D(point2D2.X, point2D2.Y, point2D.X, point2D.Y);
                tov = tov.Offset(-startRad);
                var res2 = AnnotationToolCommand.IntersectLines(s2.P0, s2.P1, tov.P0,
                    tov.P1, false, false, 0, 0);
                if (!res2.Value.Item6)
                {
                    item4 = res2.Value.Item2;
                    return;
                }
                var tov2 = new Segment2D(point2D.X, point2D.Y, s.P0.X,
                    s.P0.Y);
                res2 = AnnotationToolCommand.IntersectLines(s.P0, s.P1, tov2.P0,
                    tov2.P1, false, false, 0, 0);

                item4 = res2.Value.Item2;
            }
            else
            {
                // Here item1 is zero. If s2 crosses s within its bounds, item3 is s's start and
                // item4 the crossing.
                item1= 0;
                var res2 = AnnotationToolCommand.IntersectLines(s2.P0, s2.P1, s.P0,
                    s.P1, false, true, 0, 0);
                if (res2 != null)
                {
                    item3 = s.P0;
                    item4 = res2.Value.Item2;

                    return;
                }
                var tov2 = new Segment2D(point2D.X, point2D.Y, s.P0.X,
                    s.P0.Y);
                var res3 = AnnotationToolCommand.IntersectLines(s2.P0, s2.P1, tov2.P0,
                    tov2.P1, false, false, 0, 0);

                item4 = res3.Value.Item2;
            }
        }
        // Mirror of the case above with the roles of the two angles swapped: item3 is the corner
        // and item2 is zeroed in the else branch.
        if (Math.Sin(item22.Item1) > 1e-5 && Math.Abs(Math.Sin(item12.Item1)) < 1e-5)
        {
            item1 = startRad / Math.Tan(item22.Item1) + item22.Item3 / Math.Sin(item22.Item1);
              var endang = angle + item22.Item1;
            var endRadangle = angle + item12.Item1;
            var s = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endang), point2D.Y + 1000 * Math.Sin(endang));
            var s2 = new Segment2D(point2D.X, point2D.Y, point2D.X + 1000 * Math.Cos(endRadangle), point2D.Y + 1000 * Math.Sin(endRadangle));
            s = s.Offset(item22.Item3);
            s2 = s2.Offset(item12.Item3);
            if (item12.Item3 > endRad)
            {
                var tov = new Segment2D(point2D2.X, point2D2.Y, point2D.X, point2D.Y);
                var tovedio = tov.Offset(endRad);
                var res2 = AnnotationToolCommand.IntersectLines(s.P0, s.P1, tovedio.P0,
                    tovedio.P1, false, false, 0, 0);
                if (!res2.Value.Item6)
                {
                    item3 = res2.Value.Item2;
                    return;
                }
                var tov2 = new Segment2D(point2D.X, point2D.Y, s2.P0.X,
                    s2.P0.Y);
                var res3 = AnnotationToolCommand.IntersectLines(s.P0, s.P1, tov2.P0,
                    tov2.P1, false, false, 0, 0);

                item3 = res3.Value.Item2;
            }
            else
            {
                item2 = 0;
                var res2 = AnnotationToolCommand.IntersectLines(s.P0, s.P1, s2.P0,
                    s2.P1, false, true, 0, 0);
                if (res2 != null)
                {

                    item4 = s2.P0;
                    item3 = res2.Value.Item2;

                    return;
                }
                var tov2 = new Segment2D(point2D.X, point2D.Y, s2.P0.X,
                    s2.P0.Y);
                var res3 = AnnotationToolCommand.IntersectLines(s.P0, s.P1, tov2.P0,
                    tov2.P1, false, false, 0, 0);

                item3 = res3.Value.Item2;
            }
            
        }
    }
    /// <summary>
    /// Appends hatch segments to segments and returns the spacing used. With v the outline is reg's
    /// bounding-box points and the given interval is kept. Without v it is m's closed point list,
    /// and the spacing is stretched to divide the span evenly.
    /// </summary>
    internal double GenerateHatchLines(FrameAnalysis areaToSeg, DynamicValue m, Region reg, List<Segment3D> segments, double angle, double interval, bool v, double colFaceMinimizer, bool ablout)
    {
        var endAngle = angle + Math.PI / 2;
        // Repeating the first point closes m's outline, so the loop below also tests the
        // last-to-first edge.
        var regionPoints = v ? reg.GetPointsForBb() : m.GetPointList().Concat(new[] { m.GetPointList()[0] }).Select(DelegateCache.Instance.ToPoint3DKeepZ).ToArray();
        var segment = new Segment3D(0, 0, 0, Math.Cos(endAngle) ,  Math.Sin(endAngle) , 0);
        
        
        Point3D minproj = regionPoints[0];
        Point3D maxproj = regionPoints[0];
        
        // The axis has unit length at angle + π/2, so projections measure distance across the
        // hatch lines. The extreme points are kept along with their projections.
        var minProj = segment.Project(minproj);
        var maxProj = segment.Project(maxproj);
        foreach (var regionPoint in regionPoints)
        {
            var proj = segment.Project(regionPoint);
            if (proj < minProj)
            {
                minProj = proj;
                minproj = regionPoint;
            }

            if (proj > maxProj)
            {
                maxProj = proj;
                maxproj = regionPoint;
            }
        }

        double startn = 0;
        double endn = 0;
        // A weighted edge through an extreme point narrows the span on that side. The largest of
        // these widths wins, and values of 1e5 or more are ignored.
        foreach (var kkk in areaToSeg.WeightedSegments)
        {
            var bef = kkk.Item1.Project(minproj);
            if (bef > -1e-5 && bef < 1.00001)
            {
                var newPol = kkk.Item1.PointAt(bef);
                     
                if (newPol.DistanceTo(minproj) < 1e-5)
                {
                    var preAng = endAngle;
                    var ctan = kkk.Item1.Tan().Angle;
                    // The width is the full weight for an edge parallel to the hatch lines and
                    // zero for one along the axis. Weight 2 at 30° off the axis gives 1.
                    var res3 = Math.Abs(kkk.Item2 * Math.Sin(Math.Abs(preAng - ctan)));
                    if(res3 < 1e5)
                        startn = Math.Max(startn, res3);
                    
                }
            }
            var beg = kkk.Item1.Project(maxproj);
            if (beg > -1e-5 && beg < 1.00001)
            {
                var newPol = kkk.Item1.PointAt(beg);
                if (newPol.DistanceTo(maxproj) < 1e-5)
                {
                    var preAng = endAngle;
                    var ctan = kkk.Item1.Tan().Angle;
                    var res3 = Math.Abs(kkk.Item2 * Math.Sin(Math.Abs(preAng - ctan)));
                    if(res3 < 1e5)
                        endn = Math.Max(endn, res3);
                }
                
            }

         }
        var size = (maxProj - minProj) - startn - endn;
        // Rounding to 8 places keeps a float tail such as 4.0000000001 from ceiling to 5. Size 10
        // with interval 3 gives 4 steps of 2.5.
        var segmentn = Math.Ceiling(Math.Round(size / interval,8));
        var intervalf = size / segmentn;
        if (v)
        {
            intervalf = interval;
        }
        
        var points = regionPoints.Select(DelegateCache.Instance.ToPoint3DKeepZCopy1).ToArray();

        // A 20000-long line through the low extreme along the hatch angle, moved past the start
        // trim.
        var sweep = new Segment2D(minproj.X - 10000 * Math.Cos(angle), minproj.Y - 10000 * Math.Sin(angle), minproj.X + 10000 * Math.Cos(angle), minproj.Y + 10000 * Math.Sin(angle));
        sweep = sweep.Offset(-startn);
        var started = 0d;
        // Stepping back one spacing and starting the count at -intervalf makes the first step land
        // on the start edge, so a line is drawn there.
        if (ablout)
        {
            sweep = sweep.Offset(intervalf);
            started -= intervalf;
        }
        // These flags choose each step. The first step is intervalf, and with ablout the second is
        // too. After that, with v and colFaceMinimizer > 0, steps alternate colFaceMinimizer and
        // intervalf; otherwise they stay intervalf.
        var startf = true;
        var startl = true;
        var startF = false;

        var id = intervalf;
        var indexx = 0;
        while (started < size- (1e-5))
        {
            if (startf && !startF) {
                id = intervalf;
                startf = false;
            }
            else if(!startf && !startF && ablout)
            {
                id = intervalf;
              startF = true;
            }
            else if (startl && v && colFaceMinimizer > 0)
            {
                id = colFaceMinimizer;
                startl = false;
            }
            else
            {
                id = intervalf;
                startl = true;
            }
            indexx = 0;
            started += id;
            
            // The count stops just short of the far edge, so no line is drawn there.
            if (started > size - (1e-5)) 
            { 
                break; 
            }
            sweep = sweep.Offset(-id);
            var segmentPoints = new List<Point3D>();
            for (var index = 0; index < points.Length-1; index++)
            {

                // Each outline edge is tested against the sweep in order, and both lines are
                // bounded.
                var pInt = AnnotationToolCommand.IntersectLines(sweep.P0, sweep.P1, points[index], points[index + 1], true, true, 0, 0);
                if (pInt == null)
                {
                    continue;
                }

                // A hit close to the first one kept, as at a vertex shared by two edges, is
                // skipped.
                if (segmentPoints.Count > 0 && AnnotationToolCommand.AreClose(segmentPoints[0].X, pInt.Value.Item4.X, 20)  && AnnotationToolCommand.AreClose(segmentPoints[0].Y ,pInt.Value.Item4.Y, 20))
                {
                    continue;
                }

                // Z is interpolated along the edge by the hit's position on it, Item3.
                var newPoint = new Point3D(pInt.Value.Item4.X, pInt.Value.Item4.Y, points[index].Z + pInt.Value.Item3 * (points[index+ 1].Z - points[index].Z)); ;
                segmentPoints.Add(newPoint);
                indexx++;
                // Only the first two distinct crossings in outline order form a segment. The step
                // ends after them even if more follow, and a zero-length pair adds nothing.
                if (indexx == 2)
                {
                    if (segmentPoints[0].DistanceTo(segmentPoints[1]) < 1e-5)
                    {
                        break;
                    }                   
                    segments.Add(new Segment3D(segmentPoints[0].X, segmentPoints[0].Y, segmentPoints[0].Z, segmentPoints[1].X, segmentPoints[1].Y, segmentPoints[1].Z ));
                    break;
                }
            }
        }
        return intervalf;
    }

    private sealed partial class DelegateCache
    {
        // The linked entities of a story that are equations (BuildOffsetContours casts each one
        // to TermEquation to walk its accessors).
        internal bool IsSpecialTag((double Offset, AnnotationBase Entity) pair)
        {
            return pair.Entity is TermEquation;
        }

        // The joined key of a combination, the separator as DynamicOperations joins its keys.
        internal string JoinWithSeparator(string key, string value)
        {
            return DynamicOperations.JoinWithSeparator(key, value);
        }

        // Copies of the outline points, so the hatch work below never moves the member's own points.
        internal Point3D ToPoint3DKeepZ(Point3D point)
        {
            return new Point3D(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// Same copy as ToPoint3DKeepZ. GenerateHatchLines applies it to regionPoints, so the
        /// points swept against are separate from those used for projection.
        /// </summary>
        internal Point3D ToPoint3DKeepZCopy1(Point3D point)
        {
            return new Point3D(point.X, point.Y, point.Z);
        }
    }
}
