/*
 * Splits straight members into pieces where they cross, gives every piece an offset top and bottom
 * side, and trims those sides where members meet so neighbouring sides end at a common corner.
 * BuildRegions does this work. Along the way it builds a start polygon and an end polygon for each
 * member and sorts the members into connected groups through MergeGroups. JoinCorner and GetAngle
 * handle each shared point. BuildLoops must run afterwards: it chains each group's segments head
 * to tail into closed loops and adds one Region per group to the results. The static Tolerance
 * decides when two points count as the same, both for grouping and for chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using LinearPath = devDept.Eyeshot.Entities.LinearPath;
using Region = devDept.Eyeshot.Entities.Region;

/// <summary>
/// The region mesher.
/// </summary>
internal sealed class RegionBuilder4
{
    /// <summary>
    /// The mesher model geoms.
    /// </summary>
    private List<SegmentSet2> entities = new List<SegmentSet2>();

    /// <summary>
    /// Disjoint sets of members; members whose ends touch or whose base segments cross share a set,
    /// and after BuildRegions every member sits in one set.
    /// </summary>
    private List<HashSet<SegmentSet2>> groups = new List<HashSet<SegmentSet2>>();

    /// <summary>
    /// The mesher region results.
    /// </summary>
    private List<Region> regions = new List<Region>();

    public RegionBuilder4(IEnumerable<SegmentSet2> b)
    {
        // The constructor copies the sequence into its own list.
        entities = new List<SegmentSet2>(b);
    }

    /// <summary>
    /// Point-matching distance used when grouping members in BuildRegions and when chaining
    /// segments in BuildLoops; being static, it applies to every instance at once.
    /// </summary>
    internal static double Tolerance = 0.01;

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <returns></returns>
    internal List<SegmentSet2> GetEntities()
    {
        return entities;
    }

    /// <summary>
    /// Sets the model.
    /// </summary>
    /// <param name="b">The b.</param>
    internal void SetEntities(List<SegmentSet2> b)
    {
        // Keeps the caller's list itself rather than a copy, so later changes to it reach
        // BuildRegions.
        entities = b;
    }

    /// <summary>
    /// Gets the results.
    /// </summary>
    /// <returns></returns>
    public List<Region> GetRegions()
    {
        return regions;
    }

    /// <summary>
    /// Sets the results.
    /// </summary>
    /// <param name="b">The b.</param>
    public void SetRegions(List<Region> b)
    {
        regions = b;
    }

    /// <summary>
    /// Puts both members into the same connected group.
    /// </summary>
    /// <param name="b">The b.</param>
    /// <param name="e">The e.</param>
    private void MergeGroups(SegmentSet2 b, SegmentSet2 e)
    {
        // Because the sets are kept disjoint, each lookup finds at most one set.
        HashSet<SegmentSet2> hashSet = groups.Where((HashSet<SegmentSet2> g) => g.Contains(b)).FirstOrDefault();
        HashSet<SegmentSet2> hashSet2 = groups.Where((HashSet<SegmentSet2> g) => g.Contains(e)).FirstOrDefault();
        // Neither member is grouped yet, so the pair starts a new set.
        if (hashSet == null && hashSet2 == null)
        {
            HashSet<SegmentSet2> item = new HashSet<SegmentSet2>
            {
                b,
                e
            };
            groups.Add(item);
            return;
        }

        // Only one member is grouped, so the other joins that member's set.
        if (hashSet != null && hashSet2 == null)
        {
            hashSet.Add(e);
            return;
        }

        if (hashSet == null && hashSet2 != null)
        {
            hashSet2.Add(b);
            return;
        }

        // The members are in different sets, so the second set is folded into the first and
        // dropped; if both are already in the same set, nothing changes.
        if (hashSet != hashSet2)
        {
            hashSet.UnionWith(hashSet2);
            groups.Remove(hashSet2);
        }
    }

    /// <summary>
    /// Works in stages: collect split parameters along each base segment, cut the segments into
    /// rounded pieces with offset sides, index the piece ends by point, trim the sides at each
    /// shared point, build the start and end polygons, then give each ungrouped member a set of its
    /// own.
    /// </summary>
    internal void BuildRegions()
    {
        foreach (SegmentSet2 item0 in entities)
        {
            // Parameters 0 and 1 mark the base segment's own ends, so the sorted pieces always
            // span the whole member.
            item0.UniqueValues.Add(0.0);
            item0.UniqueValues.Add(1.0);
        }

        // Each unordered pair is visited once, because j starts after i.
        for (int i = 0; i < entities.Count - 1; i++)
        {
            for (int j = i + 1; j < entities.Count; j++)
            {
                (double, Point2D, double, Point2D, bool, bool)? r = null;
                bool flag = false;
                // Members whose ends lie within Tolerance are grouped even when no crossing is
                // found below; flag stops the same pair from being merged twice.
                if (AnnotationToolCommand.AreNear2D(entities[i].BaseSegment.P0, entities[j].BaseSegment.P0, Tolerance) || AnnotationToolCommand.AreNear2D(entities[i].BaseSegment.P1, entities[j].BaseSegment.P0, Tolerance) || AnnotationToolCommand.AreNear2D(entities[i].BaseSegment.P0, entities[j].BaseSegment.P1, Tolerance) || AnnotationToolCommand.AreNear2D(entities[i].BaseSegment.P1, entities[j].BaseSegment.P1, Tolerance))
                {
                    MergeGroups(entities[i], entities[j]);
                    flag = true;
                }

                // Item1 and Item3 are the crossing's parameters along member i and member j, and
                // Item2 is the crossing point; a null point means no crossing.
                r = AnnotationToolCommand.IntersectLines(entities[i].BaseSegment.P0, entities[i].BaseSegment.P1, entities[j].BaseSegment.P0, entities[j].BaseSegment.P1, true, true, 0.0, 0.0);
                if (r.HasValue && r.Value.Item2 != null)
                {
                    if (!flag)
                    {
                        MergeGroups(entities[i], entities[j]);
                    }

                    // A parameter within 1E-05 of a stored one is skipped, so a crossing at a
                    // shared end does not create a zero-length piece; a crossing at 0.5 on a
                    // member holding {0, 1} gives {0, 0.5, 1}.
                    if (!entities[i].UniqueValues.Any((double b) => Math.Abs(b - r.Value.Item1) < 1E-05))
                    {
                        entities[i].UniqueValues.Add(r.Value.Item1);
                    }

                    if (!entities[j].UniqueValues.Any((double b) => Math.Abs(b - r.Value.Item3) < 1E-05))
                    {
                        entities[j].UniqueValues.Add(r.Value.Item3);
                    }
                }
            }
        }

        foreach (SegmentSet2 be2 in entities)
        {
            double[] array = be2.UniqueValues.OrderBy((double b) => b).ToArray();
            // Each pair of consecutive sorted parameters bounds one piece; {0, 0.5, 1} yields the
            // pieces [0, 0.5] and [0.5, 1].
            for (int k = 0; k < array.Length - 1; k++)
            {
                devDept.Geometry.Segment2D segment2D = new devDept.Geometry.Segment2D(be2.BaseSegment.PointAt(array[k]), be2.BaseSegment.PointAt(array[k + 1]));
                // Rounding to 5 decimals makes the ends of touching pieces compare exactly equal,
                // which the dictionary keyed by raw coordinates below relies on.
                segment2D = new devDept.Geometry.Segment2D(Math.Round(segment2D.P0.X, 5), Math.Round(segment2D.P0.Y, 5), Math.Round(segment2D.P1.X, 5), Math.Round(segment2D.P1.Y, 5));
                be2.Segments.Add(segment2D);
                // The top side lies at Spacing - Offset/2 and the bottom at Spacing + Offset/2;
                // Spacing 0 with Offset 2 gives -1 and +1, while Spacing 1 puts the top on the
                // piece itself.
                be2.TopSegments.Add(segment2D.Offset(be2.Spacing - be2.Offset / 2.0));
                be2.BottomSegments.Add(segment2D.Offset(be2.Spacing + be2.Offset / 2.0));
            }
        }

        (SegmentSet2 Owner, devDept.Geometry.Segment2D Segment, int Index)[] array2 = entities.SelectMany((SegmentSet2 b) => b.Segments.Select((devDept.Geometry.Segment2D s, int i) => (b, s, i))).ToArray();
        // Maps each rounded point to every piece end lying there. Each entry records whether that
        // end is the piece's P1 (AtEnd), the piece's angle pointing away from the point, and the
        // piece's index within its owner.
        Dictionary<(double, double), List<(SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index)>> dictionary = new Dictionary<(double, double), List<(SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index)>>();
        foreach (var val in array2)
        {
            SegmentSet2 b = val.Owner;
            if (dictionary.TryGetValue((val.Segment.P0.X, val.Segment.P0.Y), out var value))
            {
                value.Add((b, false, GetAngle(b, false, val.Segment), val.Segment, val.Index));
            }
            else
            {
                dictionary[(val.Segment.P0.X, val.Segment.P0.Y)] = new List<(SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index)>
                {
                    (b, false, GetAngle(b, false, val.Segment), val.Segment, val.Index)
                };
            }

            if (dictionary.TryGetValue((val.Segment.P1.X, val.Segment.P1.Y), out var value2))
            {
                value2.Add((b, true, GetAngle(b, true, val.Segment), val.Segment, val.Index));
            }
            else
            {
                dictionary[(val.Segment.P1.X, val.Segment.P1.Y)] = new List<(SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index)>
                {
                    (b, true, GetAngle(b, true, val.Segment), val.Segment, val.Index)
                };
            }
        }

        // A point with one entry is a free member end; a point with several entries is a joint
        // where pieces meet.
        foreach (KeyValuePair<(double, double), List<(SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index)>> item in dictionary)
        {
            if (item.Value.Count < 1)
            {
                continue;
            }

            if (item.Value.Count == 1)
            {
                SegmentSet2 ol2 = item.Value.First().Owner;
                // At a free end, a cap segment runs from the bottom offset to the top offset of
                // the whole base segment; it is stored as EndSegment at P1 or as StartSegment at
                // P0.
                devDept.Geometry.Segment2D xbx = ol2.BaseSegment.Offset(ol2.Spacing + ol2.Offset / 2.0);
                devDept.Geometry.Segment2D segment2D2 = ol2.BaseSegment.Offset(ol2.Spacing - ol2.Offset / 2.0);
                if (item.Value.First().AtEnd)
                {
                    ol2.EndSegment = new devDept.Geometry.Segment2D(xbx.P1, segment2D2.P1);
                }
                else
                {
                    ol2.StartSegment = new devDept.Geometry.Segment2D(xbx.P0, segment2D2.P0);
                }
            }

            if (item.Value.Count <= 1)
            {
                continue;
            }

            // Sorting by outgoing angle orders the arms counterclockwise. Each neighbouring pair
            // is then joined, and so is the last arm with the first to close the circle; arms at
            // 0, π/2 and π give the joins (0,π/2), (π/2,π) and (π,0).
            var array4 = item.Value.OrderBy((b) => b.Angle).ToArray();
            for (int l = 0; l < array4.Length - 1; l++)
            {
                JoinCorner(array4[l], array4[l + 1]);
            }

            JoinCorner(array4.Last(), array4.First());
        }

        // For each member, StartRegion takes the trimmed corners wherever JoinCorner set a flag,
        // and EndRegion uses the untrimmed offsets.
        foreach (SegmentSet2 be3 in entities)
        {
            be3.CenterLine = new devDept.Eyeshot.Entities.Line(be3.BaseSegment);
            devDept.Geometry.Segment2D other = be3.BaseSegment.Offset(be3.Spacing - be3.Offset / 2.0);
            devDept.Geometry.Segment2D segment2D3 = be3.BaseSegment.Offset(be3.Spacing + be3.Offset / 2.0);
            // other2 is a 100-unit line perpendicular to the top side, drawn from its start.
            // Projecting onto it measures position across the member, so the two projections give
            // where the two sides lie.
            double angle = other.Tan().Angle + Math.PI / 2.0;
            devDept.Geometry.Segment2D other2 = new devDept.Geometry.Segment2D(other.P0, new Point2D(other.P0.X + 100.0 * Math.Cos(angle), other.P0.Y + 100.0 * Math.Sin(angle)));
            double topProjection = other2.Project(other.P0);
            double bottomProjection = other2.Project(segment2D3.P0);
            // Each corner takes the trimmed piece end only when JoinCorner recorded, through one
            // of the four flags, that the corner moved off the plain offset end.
            Point2D startTop = (be3.HasLeadIn ? be3.TopSegments.First().P0 : other.P0);
            Point2D endTop = (be3.IsMirrored ? be3.TopSegments.Last().P1 : other.P1);
            Point2D endBottom = (be3.IsInverted ? be3.BottomSegments.Last().P1 : segment2D3.P1);
            Point2D p = (be3.HasLeadOut ? be3.BottomSegments.First().P0 : segment2D3.P0);
            List<Point2D> list = new List<Point2D>();
            // The base start becomes a vertex only when it is on neither chosen corner and lies
            // across the member apart from both sides. Spacing 0 with Offset 2 puts it midway, so
            // it is added; Spacing 1 puts it on the top side, so it is left out.
            if (!AnnotationToolCommand.AreNear2D(be3.BaseSegment.P0, startTop, 1E-07) && !AnnotationToolCommand.AreNear2D(be3.BaseSegment.P0, p, 1E-07) && IsDistinct(other2.Project(be3.BaseSegment.P0), topProjection, bottomProjection))
            {
                list.Add(be3.BaseSegment.P0);
            }

            // Vertices run from start-top to end-top, then the optional base end, then end-bottom
            // and start-bottom, tracing the outline in one direction.
            list.Add(startTop);
            list.Add(endTop);
            if (!AnnotationToolCommand.AreNear2D(be3.BaseSegment.P1, endTop, 1E-07) && !AnnotationToolCommand.AreNear2D(be3.BaseSegment.P1, endBottom, 1E-07) && IsDistinct(other2.Project(be3.BaseSegment.P1), topProjection, bottomProjection))
            {
                list.Add(be3.BaseSegment.P1);
            }

            list.Add(endBottom);
            list.Add(p);
            be3.StartRegion = Region.CreatePolygon(list.ToArray());
            double value3 = be3.Spacing - be3.Offset / 2.0;
            double value4 = be3.Spacing + be3.Offset / 2.0;
            other = be3.BaseSegment.Offset(value3);
            segment2D3 = be3.BaseSegment.Offset(value4);
            List<Point2D> list2 = new List<Point2D>();
            // The end polygon uses the plain offsets and only the near-point test, without the
            // projection check.
            if (!AnnotationToolCommand.AreNear2D(be3.BaseSegment.P0, other.P0, 1E-07) && !AnnotationToolCommand.AreNear2D(be3.BaseSegment.P0, segment2D3.P0, 1E-07))
            {
                list2.Add(be3.BaseSegment.P0);
            }

            list2.Add(other.P0);
            list2.Add(other.P1);
            if (!AnnotationToolCommand.AreNear2D(be3.BaseSegment.P1, other.P1, 1E-07) && !AnnotationToolCommand.AreNear2D(be3.BaseSegment.P1, segment2D3.P1, 1E-07))
            {
                list2.Add(be3.BaseSegment.P1);
            }

            list2.Add(segment2D3.P1);
            list2.Add(segment2D3.P0);
            be3.EndRegion = Region.CreatePolygon(list2.ToArray());
        }

        // Members that touched and crossed nothing still get a one-member group, so BuildLoops
        // traces them as well.
        foreach (SegmentSet2 item2 in entities.Except(groups.SelectMany((HashSet<SegmentSet2> b) => b)).ToArray())
        {
            HashSet<SegmentSet2> item3 = new HashSet<SegmentSet2> { item2 };
            groups.Add(item3);
        }
    }

    /// <summary>
    /// Joins the side segments of two members that meet at a common point.
    /// </summary>
    /// <param name="b">The b.</param>
    /// <param name="e">The e.</param>
    private void JoinCorner((SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index) b, (SegmentSet2 Owner, bool AtEnd, double Angle, devDept.Geometry.Segment2D Segment, int Index) e)
    {
        // For an arm leaving the point from its P0, b supplies its top side and e its bottom side;
        // for an arm ending at the point the roles swap, since the piece runs the other way.
        devDept.Geometry.Segment2D segment2D = (b.AtEnd ? b.Owner.BottomSegments[b.Index] : b.Owner.TopSegments[b.Index]);
        devDept.Geometry.Segment2D segment2D2 = (e.AtEnd ? e.Owner.TopSegments[e.Index] : e.Owner.BottomSegments[e.Index]);
        (double, Point2D, double, Point2D, bool, bool)? r = AnnotationToolCommand.IntersectLines(segment2D.P0, segment2D.P1, segment2D2.P0, segment2D2.P1, false, false, 0.0, 0.0);
        // A corner is accepted only when it lies less than half a side length beyond either end of
        // both sides. A parameter of 1.2 stretches a side, 2.0 is rejected, and nearly parallel
        // sides fall through to the side-segment branch.
        if (r.HasValue && r.Value.Item2 != null && r.Value.Item1 < 1.5 && r.Value.Item1 > -0.5 && r.Value.Item3 < 1.5 && r.Value.Item3 > -0.5)
        {
            if (b.AtEnd)
            {
                // The side that ends at the point now ends at the corner. A parameter away from 1
                // on the last piece sets IsInverted, which makes StartRegion read this corner.
                b.Owner.BottomSegments[b.Index] = new devDept.Geometry.Segment2D(segment2D.P0, r.Value.Item2);
                // A trim point short of or past the face end counts only on the last piece, which
                // is the piece the outline code reads through BottomSegments.Last().
                if (Math.Abs(r.Value.Item1 - 1.0) > 0.00001 && b.Index == b.Owner.BottomSegments.Count - 1)
                {
                    b.Owner.IsInverted = true;
                }
            }
            else
            {
                // The side that starts at the point now starts at the corner, and HasLeadIn
                // records a moved start on the first piece.
                b.Owner.TopSegments[b.Index] = new devDept.Geometry.Segment2D(r.Value.Item2, segment2D.P1);
                if (Math.Abs(r.Value.Item1 - 0.0) > 0.00001 && b.Index == 0)
                {
                    b.Owner.HasLeadIn = true;
                }
            }

            // The same trimming is applied to e, with IsMirrored and HasLeadOut as its flags.
            if (e.AtEnd)
            {
                e.Owner.TopSegments[e.Index] = new devDept.Geometry.Segment2D(segment2D2.P0, r.Value.Item2);
                if (Math.Abs(r.Value.Item3 - 1.0) > 0.00001 && e.Index == e.Owner.TopSegments.Count - 1)
                {
                    e.Owner.IsMirrored = true;
                }
            }
            else
            {
                e.Owner.BottomSegments[e.Index] = new devDept.Geometry.Segment2D(r.Value.Item2, segment2D2.P1);
                if (Math.Abs(r.Value.Item3 - 0.0) > 0.00001 && e.Index == 0)
                {
                    e.Owner.HasLeadOut = true;
                }
            }
        }
        else if (Math.Abs(segment2D.P0.X - segment2D2.P0.X) > 0.00001 || Math.Abs(segment2D.P0.Y - segment2D2.P0.Y) > 0.00001)
        {
            // When no usable corner exists and the sides' starts differ by more than 1e-5, a
            // segment joining their ends at the point is stored on b's owner instead.
            b.Owner.SideSegments.Add(new devDept.Geometry.Segment2D(b.AtEnd ? segment2D.P1 : segment2D.P0, e.AtEnd ? segment2D2.P1 : segment2D2.P0));
        }
    }

    /// <summary>
    /// Checks that a value differs from both given values.
    /// </summary>
    /// <param name="b">The b.</param>
    /// <param name="e">The e.</param>
    /// <param name="i">The i.</param>
    /// <returns></returns>
    private bool IsDistinct(double b, double e, double i)
    {
        // (0.5, 0, 1) gives true, while (0.000001, 0, 1) gives false.
        return Math.Abs(b - e) > 0.00001 && Math.Abs(b - i) > 0.00001;
    }

    /// <summary>
    /// Gets the direction angle of a segment, seen from its start or its end.
    /// </summary>
    /// <param name="b">The b.</param>
    /// <param name="e">The e.</param>
    /// <param name="i">The i.</param>
    /// <returns></returns>
    private double GetAngle(SegmentSet2 b, bool e, devDept.Geometry.Segment2D i)
    {
        // Points away from the shared point, so the direction is reversed (P1 toward P0) when the
        // point is the piece's end.
        double num = (e ? Math.Atan2(i.P0.Y - i.P1.Y, i.P0.X - i.P1.X) : Math.Atan2(i.P1.Y - i.P0.Y, i.P1.X - i.P0.X));
        // Math.Atan2 already returns values in [-π, π], so these loops only turn -π into π, giving
        // opposite arms a single sort key.
        while (num > Math.PI)
        {
            num -= Math.PI * 2.0;
        }

        while (num <= -Math.PI)
        {
            num += Math.PI * 2.0;
        }

        return num;
    }

    /// <summary>
    /// Traces the closed loops of each group into regions.
    /// </summary>
    internal void BuildLoops()
    {
        // Relies on the groups filled by BuildRegions; if BuildRegions has not run, there is
        // nothing to trace.
        double tolerance = Tolerance;
        foreach (HashSet<SegmentSet2> item in groups)
        {
            List<List<devDept.Geometry.Segment2D>> list = new List<List<devDept.Geometry.Segment2D>>();
            List<devDept.Geometry.Segment2D> list2 = null;
            HashSet<devDept.Geometry.Segment2D> hashSet = item.SelectMany((SegmentSet2 b) => b.GetLongSegments()).ToHashSet();
            devDept.Geometry.Segment2D seg1 = null;
            devDept.Geometry.Segment2D current = null;
            while (hashSet.Count > 0)
            {
                // A new loop starts from an arbitrary remaining segment.
                if (seg1 is null)
                {
                    seg1 = hashSet.First();
                    current = seg1;
                    hashSet.Remove(seg1);
                    list2 = new List<devDept.Geometry.Segment2D>();
                    list2.Add(seg1);
                    continue;
                }

                devDept.Geometry.Segment2D nseg = null;
                devDept.Geometry.Segment2D seg = null;
                // A segment that starts where the current one ends is preferred; failing that, one
                // ending there is taken and reversed so the chain stays head to tail.
                nseg = (from b in hashSet
                        where AnnotationToolCommand.AreNear2D(current.P1, b.P0, tolerance)
                        select b).FirstOrDefault();
                if (nseg is null)
                {
                    seg = (from b in hashSet
                           where AnnotationToolCommand.AreNear2D(current.P1, b.P1, tolerance)
                           select b).FirstOrDefault();
                    if (!(seg is null))
                    {
                        hashSet.Remove(seg);
                        nseg = new devDept.Geometry.Segment2D(seg.P1, seg.P0);
                    }
                }
                else
                {
                    hashSet.Remove(nseg);
                }

                if (!(nseg is null))
                {
                    list2.Add(nseg);
                    // The loop closes when the new segment ends within tolerance of the loop's
                    // first start; a chain still open when the set runs out is never added.
                    if (AnnotationToolCommand.AreNear2D(seg1.P0, nseg.P1, tolerance))
                    {
                        list.Add(list2);
                        seg1 = null;
                        current = null;
                        list2 = null;
                    }
                    else
                    {
                        current = nseg;
                    }

                    continue;
                }

                // A chain with no continuation means the group's segments do not form closed
                // loops, and the whole call throws.
                throw new Exception(StringDecoder.GetString(994824460));
            }

            // Loops of one or two segments enclose no area, so they are discarded.
            list = list.Where((List<devDept.Geometry.Segment2D> b) => b.Count > 2).ToList();
            if (list.Count == 0)
            {
                continue;
            }

            // The outer loop is the one with the largest X extent, measured from the end X values:
            // extents 10 and 4 pick the 10-wide loop. On equal extents, the stable sort lets the
            // later loop win.
            List<devDept.Geometry.Segment2D> item2 = list
                .Select((List<devDept.Geometry.Segment2D> b) => (Loop: b, Min: b.SelectMany((devDept.Geometry.Segment2D s) => new double[] { s.P0.X, s.P1.X }).Min(), Max: b.SelectMany((devDept.Geometry.Segment2D s) => new double[] { s.P0.X, s.P1.X }).Max()))
                .Select(b => (b.Loop, Length: b.Max - b.Min))
                .OrderBy(b => b.Length)
                .Last().Loop;
            List<devDept.Geometry.Segment2D>[] others = list.Where((List<devDept.Geometry.Segment2D> b) => b != item2).ToArray();
            List<List<devDept.Geometry.Segment2D>> loops = new List<List<devDept.Geometry.Segment2D>> { item2 };
            if (CollectionHelpers.dnc(others))
            {
                loops.AddRange(others);
            }

            // The outer loop is passed first, followed by the other loops when the helper check
            // admits them.
            regions.Add(new Region(loops.Select(CreatePath).ToArray()));
        }
    }

    private LinearPath CreatePath(List<devDept.Geometry.Segment2D> b)
    {
        // Each segment contributes its start point, and the last segment's end is appended so the
        // polyline returns to its start.
        return new LinearPath(b.Select((devDept.Geometry.Segment2D s) => new Point3D(s.P0.X, s.P0.Y, 0.0)).Concat(new Point3D[1] { new Point3D(b.Last().P1.X, b.Last().P1.Y, 0.0) }).ToArray());
    }
}
