/*
 * Runs model checks over every item from GetAllItemsWithChildren and gathers their
 * ValidationNotice results into one list. CollectResults first refills the shared lists
 * flaggedPoints, arcEntities, segments, firstPolylines and closedLoops, then calls seven checks in
 * a fixed order with the same tolerance b. The checks shown here read those lists, so they only
 * see current data after CollectResults has refilled them. FindGridPairs sorts all weighted points
 * into X, Y and Z cells and reports cells that hold points near each other but not coinciding.
 * FindSegmentHits reports points lying close to the interior of a frame segment or loop edge.
 * FindIsolatedPoints reports arc-entity points that the AnchorLocator tests match to no flagged
 * location and no segment.
 */
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// b is the tolerance passed unchanged to every check. Each call replaces the shared lists with
    /// new ones, so items from an earlier call are not carried over. The result is all checks'
    /// notices concatenated in call order, and one point can appear in several notices.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<ValidationNotice> CollectResults(double b)
    {
        System.Collections.Generic.List<ValidationNotice> e = new System.Collections.Generic.List<ValidationNotice>();
        // flaggedPoints holds the location of each line-entity node that reports any of its six
        // linked states; FindIsolatedPoints compares points against it.
        this.flaggedPoints = new System.Collections.Generic.List<devDept.Geometry.Point3D>();
        StructuralMember[] array = System.Linq.Enumerable.ToArray<StructuralMember>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, bool>(RegionBuilder2.DelegateCache.Instance.IsLineEntity)));
        for (int i = 0; i < array.Length; i++)
        {
            // Every item that passes IsLineEntity is cast to ConnectionNode here.
            ConnectionNode node = (ConnectionNode)array[i];
            // Any one of the six linked states is enough to flag the node. A node with none of
            // them adds nothing.
            bool flag = node.IsFirstLinked() || node.IsSecondLinked() || node.IsMiddleLinked() || node.IsThirdLinked() || node.IsFourthLinked() || node.IsFifthLinked();
            if (flag)
            {
                this.flaggedPoints.Add(node.GetLocation());
            }
        }
        // arcEntities keeps only ConnectionNode items whose primary key is an Annotation.
        this.arcEntities = new System.Collections.Generic.List<ConnectionNode>();
        foreach (ConnectionNode current in System.Linq.Enumerable.ToArray<StructuralMember>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), delegate (StructuralMember z)
        {
            ConnectionNode candidate = z as ConnectionNode;
            return candidate != null && candidate.GetPrimaryKey() is Annotation;
        })))
        {
            this.arcEntities.Add(current);
        }
        // segments collects every FramePlanItem. FindSegmentHits turns each one into a
        // start-to-end segment, and FindIsolatedPoints tests points against it.
        this.segments = new System.Collections.Generic.List<FramePlanItem>();
        foreach (StructuralMember current2 in System.Linq.Enumerable.ToArray<StructuralMember>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), delegate (StructuralMember by)
        {
            return by is FramePlanItem;
        })))
        {
            this.segments.Add((FramePlanItem)current2);
        }
        this.firstPolylines = new System.Collections.Generic.List<DynamicValue>();
        // firstPolylines takes items that pass IsClosedWire, and closedLoops below also takes items
        // that pass IsClosedWire. Only closedLoops is read by the checks shown here.
        foreach (StructuralMember current3 in System.Linq.Enumerable.ToArray<StructuralMember>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, bool>(RegionBuilder2.DelegateCache.Instance.IsClosedWire))))
        {
            this.firstPolylines.Add((DynamicValue)current3);
        }
        this.closedLoops = new System.Collections.Generic.List<DynamicValue>();
        foreach (StructuralMember current4 in System.Linq.Enumerable.ToArray<StructuralMember>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, bool>(RegionBuilder2.DelegateCache.Instance.IsClosedWire))))
        {
            this.closedLoops.Add((DynamicValue)current4);
        }
        // The checks run in this order, and their notices are appended in the same order.
        e.AddRange(this.FindGridPairs(b));
        e.AddRange(this.FindIsolatedPoints(b));
        e.AddRange(this.BuildPointConnections(b));
        e.AddRange(this.FindNodeConnections(b));
        e.AddRange(this.FindSegmentCrossings(b));
        e.AddRange(this.FindQuadJoints(b));
        e.AddRange(this.FindSegmentHits(b));
        return e;
    }

    /// <summary>
    /// Builds one segment per frame item and one per loop edge. It then tests every weighted point
    /// of every item against every segment, reporting points that lie close to a segment's interior
    /// without lying on it.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindSegmentHits(double b)
    {
        System.Collections.Generic.List<ValidationNotice> s = new System.Collections.Generic.List<ValidationNotice>();
        System.Collections.Generic.List<devDept.Geometry.Segment3D> list = new System.Collections.Generic.List<devDept.Geometry.Segment3D>();
        foreach (FramePlanItem current in this.segments)
        {
            list.Add(new devDept.Geometry.Segment3D(current.GetStartPoint(), current.GetEndPoint()));
        }
        foreach (DynamicValue current2 in this.closedLoops)
        {
            // A loop of n points gives n-1 edges here plus the closing edge below. For example, 4
            // points P0..P3 give P0-P1, P1-P2, P2-P3 and P3-P0.
            for (int i = 0; i < current2.GetPointList().Count - 1; i++)
            {
                list.Add(new devDept.Geometry.Segment3D(current2.GetPointList()[i], current2.GetPointList()[i + 1]));
            }
            list.Add(new devDept.Geometry.Segment3D(current2.GetPointList()[current2.GetPointList().Count - 1], current2.GetPointList()[0]));
        }
        // Weighted points come from all items, not only from frame items or loops, so the end
        // points of the segments themselves are also tested against every segment.
        System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>[] array = System.Linq.Enumerable.ToArray<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.SelectMany<StructuralMember, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>((StructuralMember dx) => dx.WeightedPoints)));
        for (int i = 0; i < array.Length; i++)
        {
            System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> valueTuple = array[i];
            foreach (devDept.Geometry.Segment3D current3 in list)
            {
                // ClosestPointTo gives a position along the segment. Only values strictly between
                // 0.01 and 0.99 go on, so points whose nearest position lies at or next to either
                // end are skipped.
                double num = current3.ClosestPointTo(valueTuple.Item1);
                bool flag = num > 0.01 && num < 0.99;
                if (flag)
                {
                    double num2 = valueTuple.Item1.DistanceTo(current3);
                    // The distance must be below b and above 1E-05, so a point lying on the
                    // segment is not reported. For example, with b = 0.5 a point 0.2 away passes,
                    // while one 0.000001 away or exactly 0.5 away does not.
                    bool flag2 = num2 < b && num2 > 1E-05;
                    if (flag2)
                    {
                        // A notice is added for each matching point and segment, so a point near
                        // two edges yields two notices.
                        s.Add(new SelectionInfoPopup(valueTuple.Item1, new PlacementCalcer[]
                        {
                            valueTuple.Item2
                        }));
                    }
                }
            }
        }
        return s;
    }

    /// <summary>
    /// Groups every weighted point into cells of a three-level dictionary keyed by X, then Y, then
    /// Z. It then reports each cell in which at least one pair of points is closer than b without
    /// coinciding.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindGridPairs(double b)
    {
        System.Collections.Generic.List<ValidationNotice> u;
        RegionBuilder2.GridContext context = new RegionBuilder2.GridContext();
        context.tolerance = b;
        // Each key is the coordinate of the point that opened the cell. A later point joins the
        // first existing key within b on each axis, so the cells depend on point order. For
        // example, with b = 0.1, X values 0, 0.08 and 0.15 in that order give key 0 for the first
        // two, and 0.15 opens its own key.
        System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>> dictionary = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>();
        u = new System.Collections.Generic.List<ValidationNotice>();
        System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>[] array = System.Linq.Enumerable.ToArray<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.SelectMany<StructuralMember, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>((StructuralMember pp) => pp.WeightedPoints)));
        for (int i = 0; i < array.Length; i++)
        {
            RegionBuilder2.PointQuery query = new RegionBuilder2.PointQuery();
            query.Context = context;
            query.Point = array[i];
            KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>> keyValuePair = System.Linq.Enumerable.FirstOrDefault<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>>(System.Linq.Enumerable.Where<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>>(dictionary, new System.Func<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>, bool>(query.IsNearX)));
            // When nothing matches, FirstOrDefault returns a default KeyValuePair whose Value is
            // null; that is how a missing X key is detected. The same test is used for Y and Z
            // below.
            bool flag = keyValuePair.Value != null;
            if (flag)
            {
                KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>> keyValuePair2 = System.Linq.Enumerable.FirstOrDefault<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>(System.Linq.Enumerable.Where<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>>(keyValuePair.Value, new System.Func<KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>, bool>(query.IsNearY)));
                bool flag2 = keyValuePair2.Value != null;
                if (flag2)
                {
                    KeyValuePair<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>> keyValuePair3 = System.Linq.Enumerable.FirstOrDefault<KeyValuePair<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>(System.Linq.Enumerable.Where<KeyValuePair<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>(keyValuePair2.Value, new System.Func<KeyValuePair<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>, bool>(query.IsNearZ)));
                    bool flag3 = keyValuePair3.Value != null;
                    if (flag3)
                    {
                        // All three axes matched existing keys, so the point joins that Z list and
                        // the loop moves to the next point.
                        keyValuePair3.Value.Add(query.Point);
                        continue;
                    }

                    // X and Y matched but no Z key did, so a new Z list keyed by this point's Z is
                    // opened under the existing keys.
                    dictionary[keyValuePair.Key][keyValuePair2.Key][query.Point.Item1.Z] = new System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>
                    {
                        query.Point
                    };
                    continue;
                }

                // X matched but no Y key did, so a new Y level holding one Z list is made, keyed
                // by this point's Y and Z.
                System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>> value = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>();
                value[query.Point.Item1.Z] = new System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>
                {
                    query.Point
                };
                dictionary[keyValuePair.Key][query.Point.Item1.Y] = value;
                continue;
            }

            // No X key lies within b, so a whole new X, Y and Z branch is opened from this point.
            System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>> value2 = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>();
            value2[query.Point.Item1.Z] = new System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>
            {
                query.Point
            };
            System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>> value3 = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>();
            value3[query.Point.Item1.Y] = value2;
            dictionary[query.Point.Item1.X] = value3;
        }
        foreach (KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>>> keyValuePair4 in dictionary)
        {
            foreach (KeyValuePair<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>> keyValuePair5 in keyValuePair4.Value)
            {
                using (System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>.Enumerator enumerator5 = keyValuePair5.Value.GetEnumerator())
                {
                    while (enumerator5.MoveNext())
                    {
                        RegionBuilder2.ZBucket bucket = new RegionBuilder2.ZBucket();
                        bucket.Level = enumerator5.Current;
                        // A cell with a single point has no pair and is skipped.
                        bool flag4 = bucket.Level.Value.Count > 1;
                        if (flag4)
                        {
                            // Each point is paired with the points after it, giving n(n-1)/2 pairs
                            // for n points, for example 3 pairs for 3 points.
                            System.Collections.Generic.IEnumerable<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>> pairs = System.Linq.Enumerable.SelectMany<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>(bucket.Level.Value, new System.Func<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>(bucket.PointsAfter), new System.Func<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>(RegionBuilder2.DelegateCache.Instance.MakeSegmentPair));
                            // The pair test is created on first use and kept in context.comparer
                            // for all later cells. Any stops at the first pair whose distance
                            // falls in the band, so one cell gives at most one notice.
                            bool flag5 = System.Linq.Enumerable.Any<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.Select<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.Where<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>>(pairs, context.comparer ?? (context.comparer = new System.Func<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>, bool>(context.HasChanged))), new System.Func<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(RegionBuilder2.DelegateCache.Instance.GetPairValue)));
                            if (flag5)
                            {
                                // The notice is placed at the cell's key coordinates, which come
                                // from the points that opened the keys. It lists the
                                // PlacementCalcer of every point in the cell, including points
                                // that were in no close pair.
                                u.Add(new PointSelectionInfo(new Point3D(keyValuePair4.Key, keyValuePair5.Key, bucket.Level.Key), System.Linq.Enumerable.Select<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, PlacementCalcer>(bucket.Level.Value, (System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> xx) => xx.Item2)));
                            }
                        }
                    }
                }
            }
        }
        return u;
    }

    /// <summary>
    /// Reports each weighted point of an item passing IsArcEntity that no flagged node location
    /// matches through IsNearAnchorPoint and no frame item matches through IsOnAnchorLine. It
    /// relies on flaggedPoints and segments as filled by CollectResults.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindIsolatedPoints(double b)
    {
        System.Collections.Generic.List<ValidationNotice> e = new System.Collections.Generic.List<ValidationNotice>();
        System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>[] array = System.Linq.Enumerable.ToArray<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.SelectMany<StructuralMember, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>(System.Linq.Enumerable.Where<StructuralMember>(this.GetAllItemsWithChildren(), new System.Func<StructuralMember, bool>(RegionBuilder2.DelegateCache.Instance.IsArcEntity)), (StructuralMember r) => r.WeightedPoints));
        for (int i = 0; i < array.Length; i++)
        {
            RegionBuilder2.AnchorLocator locator = new RegionBuilder2.AnchorLocator();
            locator.Anchor = array[i];
            // Both conditions must hold, so a match with either a flagged point or a segment keeps
            // the point out of the result.
            bool flag = !System.Linq.Enumerable.Any<devDept.Geometry.Point3D>(this.flaggedPoints, new System.Func<devDept.Geometry.Point3D, bool>(locator.IsNearAnchorPoint)) && !System.Linq.Enumerable.Any<FramePlanItem>(this.segments, new System.Func<FramePlanItem, bool>(locator.IsOnAnchorLine));
            if (flag)
            {
                // Each unmatched point gets its own notice, carrying only that point's
                // PlacementCalcer.
                e.Add(new SelectionMessage(locator.Anchor.Item1, new PlacementCalcer[]
                {
                    locator.Anchor.Item2
                }));
            }
        }
        return e;
    }

    // The captures of FindGridPairs: the tolerance the check was called with and the pair test
    // it caches. A pair of one bucket is reported when its two points lie nearer than the
    // tolerance without coinciding (the same near-miss band as FindSegmentHits: a point within
    // 1E-05 is taken as the same point).
    private sealed class GridContext
    {
        /// <summary>
        /// The b of the current FindGridPairs call. It is used both for the per-axis key match and
        /// for the pair distance band.
        /// </summary>
        public double tolerance;

        /// <summary>
        /// Starts null and is filled on first use in FindGridPairs, so a single delegate serves
        /// every cell.
        /// </summary>
        public System.Func<Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>, bool> comparer;

        /// <summary>
        /// For example, with tolerance 0.1, points 0.05 apart pass, while points 0.1 apart or
        /// exactly coinciding do not.
        /// </summary>
        internal bool HasChanged(Pair<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>, System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>> b)
        {
            double distance = b.GetFirst().Item1.DistanceTo(b.GetSecond().Item1);
            return distance < this.tolerance && distance > 1E-05;
        }
    }

    // The captures of one point of FindGridPairs: the context and the point; the three tests find
    // the bucket of each level whose key lies within the tolerance of the point's X, Y and Z.
    private sealed class PointQuery
    {
        public RegionBuilder2.GridContext Context;

        public System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> Point;

        /// <summary>
        /// The comparison is strict, so a key exactly one tolerance away does not match. For
        /// example, with tolerance 0.1, key 0 matches X 0.09 but not X 0.1, and the second point
        /// opens a new bucket.
        /// </summary>
        internal bool IsNearX<TValue>(KeyValuePair<double, TValue> b)
        {
            return System.Math.Abs(b.Key - this.Point.Item1.X) < this.Context.tolerance;
        }

        /// <summary>
        /// Same strict test as IsNearX, applied to the Y keys inside the matched X entry.
        /// </summary>
        internal bool IsNearY<TValue>(KeyValuePair<double, TValue> b)
        {
            return System.Math.Abs(b.Key - this.Point.Item1.Y) < this.Context.tolerance;
        }

        /// <summary>
        /// Same strict test, applied to the Z keys inside the matched Y entry. A match here means
        /// the point joins that list.
        /// </summary>
        internal bool IsNearZ<TValue>(KeyValuePair<double, TValue> b)
        {
            return System.Math.Abs(b.Key - this.Point.Item1.Z) < this.Context.tolerance;
        }
    }

    // The capture of one Z bucket of FindGridPairs: each point is paired with the points after
    // it in the bucket, so every pair is tested once.
    private sealed class ZBucket
    {
        public KeyValuePair<double, System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>>> Level;

        /// <summary>
        /// IndexOf finds the first entry equal to b by tuple equality, and Skip returns the entries
        /// after it. For a list A, B, C this gives B and C for A, C for B, and nothing for C.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer>> PointsAfter(System.ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> b)
        {
            return System.Linq.Enumerable.Skip(this.Level.Value, this.Level.Value.IndexOf(b) + 1);
        }
    }
}
