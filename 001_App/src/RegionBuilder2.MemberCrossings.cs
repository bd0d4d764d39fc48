/*
 * Works out, for each patterned region polygon, where visible frame-plan members cross its sloped
 * edges and what half-width profile values apply at the crossing ends, and stores them in the
 * region's MemberLoads. Each polygon is projected onto its own 2D plane. Its edges are split at
 * the height of every corner. A half-width is measured at each split point by cutting the polygon
 * with a horizontal line. Those widths are then interpolated along each member crossing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper {

    /// <summary>
    /// Collects the regions and members from the same item walk. With no patterned region it
    /// returns before touching any MemberLoads.
    /// </summary>
    private void BuildSectionProfiles() {
        DynamicValue[] dynamicValues = GetAllItemsWithChildren().Where(DelegateCache.Instance.HasPatterns).Cast<DynamicValue>().ToArray();
        FramePlanItem[] framePlanItems = GetAllItemsWithChildren().Where(DelegateCache.Instance.IsVisibleEdge).Cast<FramePlanItem>().ToArray();
        if (dynamicValues == null || dynamicValues.Length == 0) return;

        foreach (DynamicValue io in dynamicValues)
        {
            // Reset on every run, so loads from an earlier build never pile up.
            io.MemberLoads = new List<(FramePlanItem, double, double, double, double)>();
            List<Point3D> row = new List<Point3D>(io.GetPointList());
            int count = row.Count;

            //add last one same as first one
            row.Add(row[0]);

            //create face plane
            Vector3D ams;
            Vector3D iiq;
            // The in-plane axes come from the normal's horizontal part. A near-vertical normal
            // leaves no horizontal part, so the offset, read in degrees, sets the in-plane X
            // direction instead.
            if (Math.Abs(io.Normal.X) > 0.01 || Math.Abs(io.Normal.Y) > 0.01) {
                Vector3D smh = new Vector3D(io.Normal.X, io.Normal.Y);
                if (Math.Abs(io.Normal.Z) > 0.01) {
                    ams = Vector3D.Cross(smh, io.Normal);
                    ams.Normalize();
                }
                else {
                    // A horizontal normal makes the cross product with its own horizontal part
                    // zero, so the perpendicular is built by hand.
                    ams = new Vector3D(-smh.Y, smh.X);
                    ams.Normalize();
                }
                iiq = Vector3D.Cross(ams, io.Normal);
                iiq.Normalize();
            } else {
                double ago = io.GetOffset() * Math.PI / 180;
                ams = new Vector3D(Math.Cos(ago), Math.Sin(ago));
                iiq = new Vector3D(-ams.Y, ams.X);
                ams.Normalize();
                iiq.Normalize();
            }

            // All later projections and back-transforms use this plane, so 2D Y is height along
            // iiq.
            Plane sli = new Plane(row[0], ams, iiq);

            List<Point2D> p2d = new List<Point2D>();
            foreach (Point3D sad in row)
            {
                p2d.Add(sli.Project(sad));
            }

            //itersect all edges with verticals to create more cutting elements for the GLPs
            List<Point3D> edges = new List<Point3D>();
            Point3D lastann = null;
            for (int at = 0; at < count; at++) {
                double minx = p2d[at].X, miny = p2d[at].Y;
                double maxx = p2d[at + 1].X, maxy = p2d[at + 1].Y;
                double sign = 1;
                // The sign makes the range test and ordering below follow the edge's direction.
                // The 0.1 slack treats nearly level edges as rising.
                if (p2d[at].Y > p2d[at + 1].Y + 0.1)
                    sign = -1;

                // Keeps the corner heights that lie along this edge, its ends included, ordered
                // in the edge's direction (descending when sign is -1) and without
                // repeats.
                double[] intersectys = p2d.Select(b => b.Y).Where(b => sign * b >= sign * p2d[at].Y && sign * b <= sign * p2d[at + 1].Y).OrderBy(o => sign * o).Distinct().ToArray();
                // lastann skips points within 1e-7 of the one just added, so shared edge ends and
                // split points are not repeated.
                if (lastann == null || !lastann.Equals(row[at], tolerance: 1e-7)) {
                    edges.Add(row[at]);
                    lastann = row[at];
                }

                // Only corner heights strictly inside the edge give new points. For example, an
                // edge from Y 0 to 5 with a corner at Y 2 yields {0, 2, 5}, so a split point at Y
                // 2 is added. With just {0, 5} the far end comes in as the next edge's start.
                if (intersectys.Count() > 2) {
                    foreach (double intersecty in intersectys) {
                        // Linear interpolation of X at the chosen height along this edge.
                        double intersectx = minx + ((maxx - minx) / (maxy - miny)) * (intersecty - miny);
                        //transform back to point
                        var newp = sli.PointAt(new Point2D(intersectx, intersecty));
                        if (lastann == null || !lastann.Equals(newp, tolerance: 1e-7))
                        {
                            edges.Add(newp);
                            lastann = newp;
                        }
                    }
                }
            }

            if (!edges.First().Equals(edges.Last(), tolerance: 1e-7))
                edges.Add(edges.First());

            // Number of segments in the closed split outline.
            double nb = edges.Count() - 1;

            //mapped
            List<Point2D> mapped = new List<Point2D>();
            foreach (Point3D nedge in edges) {
                mapped.Add(sli.Project(nedge));
            }

            List<Segment2D> segs = new List<Segment2D>();
            for (int ff = 0; ff < nb; ff++) {
                segs.Add(new Segment2D(mapped[ff], mapped[ff + 1]));
            }

            double[] angplan = new double[(int)nb + 1];
            double mintol = mapped.Min(b => b.X);
            double maxtol = mapped.Max(b => b.X);
            for (int fg = 0; fg < nb + 1; fg++) {
                double ang = 0;
                var point = mapped[fg];
                // The horizontal line spans the outline's full X range, so it meets every segment
                // at this height.
                Segment2D seg = new Segment2D(new Point2D(mintol, point.Y), new Point2D(maxtol, point.Y));
                List<Point2D> cont1 = new List<Point2D>();
                foreach (Segment2D mseg in segs)
                {
                    var inte = seg.P0.GetIntersection(seg.P1, mseg.P0, mseg.P1, false);
                    if (inte != null) cont1.Add(inte.Value.Item2);
                }
                List<double> origxs = new List<double>();
                foreach (var xelem in cont1.Select(b => b.X)) {
                    // Exact-equality dedup, so a vertex hit by two segments counts once.
                    if (!origxs.Any(r => r.Equals(xelem)))
                        origxs.Add(xelem);
                }
                // Half the width of the section at this height. Crossings at X 1 and 7 give 3. A
                // single crossing leaves 0.
                if (origxs.Count > 1)
                    ang = (origxs.Max() - origxs.Min()) / 2;

                angplan[fg] = ang;
            }

            //for each element, check angle
            for (int y = 0; y < nb; y++) {
                // Level segments carry no load, so only sloped ones are tested against members.
                if (!(AnnotationToolCommand.AreClose(mapped[y].Y, mapped[y + 1].Y, tolerance: 1e-7))) { //also need to create vertical
                    Point3D eip1 = edges[y], eip4 = edges[y + 1];
                    double eip0 = angplan[y], eip3 = angplan[y + 1];
                    foreach (var quemove in framePlanItems) {
                        double pi1 = eip0, pi2 = eip3;
                        var pi3 = quemove.GetStartPoint();
                        var pi4 = quemove.GetEndPoint();

                        //now try intersecture
                        var c4 = quemove.StartPoint.GetIntersection(pi4, eip1, eip4);
                        if (c4 == null) continue;
                        double dist1 = c4.Value.Item1;
                        double dist2 = c4.Value.Item2;

                        double adist1 = dist1, adist2 = dist2;
                        // A crossing entirely before 0 or beyond 1 on both parameters misses, so
                        // it is skipped.
                        if ((dist1 < 1E-05 && dist2 < 1E-05) || (dist1 > 0.99999 && dist2 > 0.99999)) continue;

                        // Parameters are clamped to [0, 1] and the end widths are found by a line
                        // through (dist1, eip0) and (dist2, eip3). With eip0 0, eip3 4, dist1 -0.5
                        // and dist2 1.5, the clamped 0 and 1 give 1 and 3.
                        if (dist1 < 1E-05) adist1 = 0; if (dist1 > 0.99999) adist1 = 1;
                        if (dist2 < 1E-05) adist2 = 0; if (dist2 > 0.99999) adist2 = 1;
                        pi1 = eip0 + ((eip3 - eip0) / (dist2 - dist1)) * (adist1 - dist1);
                        pi2 = eip0 + ((eip3 - eip0) / (dist2 - dist1)) * (adist2 - dist1);

                        // Keeps the stored range ascending, with each width kept beside its own
                        // parameter.
                        if (adist1 > adist2)
                        {
                            (adist1, adist2) = (adist2, adist1);
                            (pi1, pi2) = (pi2, pi1);
                        }

                        // Crossings whose widths both stay within ±1 are dropped.
                        if (Math.Abs(pi1) <= 1 && Math.Abs(pi2) <= 1) continue; //skip if both in range of 0

                        io.MemberLoads.Add((quemove, adist1, adist2, pi1, pi2));
                    }
                }
            }
        }
    }
}
