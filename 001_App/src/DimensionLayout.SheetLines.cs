/*
 * Lays out dimension lines for each frame of a region. Every candle in FirstSeries becomes a
 * vertical line at its evaluated x, and every candle in DetailRows becomes a horizontal line at
 * its evaluated y; each line spans the extent of the other series widened by the frame's boundary.
 * All geometry is built in a local frame whose origin and rotation come from openings, then moved
 * onto the sheet by one shared transform. For each matched sample it stores the transformed path,
 * its segments, optional start and end ticks and an empty segment list under frame.Spec, and
 * passes the tick-bearing samples to ArrangeLabels. Leader groups get polylines the same way, and
 * enabled candles are joined by chain and overall lines drawn outside the bounds; these become
 * this layout's SegmentSources entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class DimensionLayout
{
    /// <summary>
    /// Works frame by frame: bounds, side lists and transforms are rebuilt on each iteration.
    /// Results are written into dictionaries keyed by frame.Spec or by this layout, so frames with
    /// different Spec values keep separate results.
    /// </summary>
    internal override void ProjectSheetLines(RegionBuilder2 region, Point2D[] boundary)
    {
        foreach (var frame in region.GetItems())
        {
            // The points are cloned because TransformBy below changes them in place. Without the
            // copy the caller's array would be altered, and each later frame would start from
            // points already moved by the previous frame.
            Point2D[] localBoundary = (from f in boundary select (Point2D)f.Clone()).ToArray();

            // The local origin is the position openings reports for the region item matching this
            // frame's Spec.
            double originX = openings.GetX(region.FindItem(frame.Spec), false);
            double originY = openings.GetY(region.FindItem(frame.Spec), false);

            // The angle stays 0 when openings has no rotation, so the rotation below becomes the
            // identity.
            double thetaDeg = 0d;
            if (openings.HasRotation())
            {
                thetaDeg = new ValuePair(frame.Context, openings).Evaluate(DescriptionDescriptor);
            }
            // Degrees to radians, for example 90 gives π/2 ≈ 1.5708.
            double thetaRad = thetaDeg * (Math.PI / 180.0);

            Translation translationToOrigin = new Translation(originX, originY, 0);
            Rotation rotationCCW = new Rotation(thetaRad, Vector3D.AxisZ);

            // Maps local coordinates, where dimension lines are axis-aligned, onto the sheet by
            // combining the rotation about Z with the shift to (originX, originY).
            var orientTransform = translationToOrigin * rotationCCW;

            Translation inverseTranslation = new Translation(-originX, -originY, 0);
            Rotation inverseRotation = new Rotation(-thetaRad, Vector3D.AxisZ);

            // The factors are negated and multiplied in reverse order, so this is the exact
            // inverse of orientTransform and takes sheet points into the local frame.
            var inversetoOrient = inverseRotation * inverseTranslation;

            foreach (var p in localBoundary)
            {
                p.TransformBy(inversetoOrient);
            }

            // When a series has candles, the MaxValue/MinValue sentinels let the first candle
            // position replace both bounds. When a series is empty, the bounds start at 0, so that
            // range always contains 0 and can grow only from the boundary.
            double xleft = FirstSeries.Any() ? double.MaxValue : 0;
            double xrigt = FirstSeries.Any() ? double.MinValue : 0;
            double ybot = DetailRows.Any() ? double.MaxValue : 0;
            double ytop = DetailRows.Any() ? double.MinValue : 0;

            // Widens the local extent so lines also cover the transformed boundary. For example,
            // boundary x values from -20 to 300 and candles at 0 and 250 give xleft -20 and xrigt
            // 300.
            if (localBoundary.Length > 0)
            {
                xleft = Math.Min(xleft, localBoundary.Min(pointy => pointy.X));

                xrigt = Math.Max(xrigt, localBoundary.Max(pointy => pointy.X));

                ybot = Math.Min(ybot, localBoundary.Min(pointy => pointy.Y));

                ytop = Math.Max(ytop, localBoundary.Max(pointy => pointy.Y));
            }

            // Collects (position, candle) pairs for enabled candles, split by the candle's own
            // side. Because the loops below are ordered by position, each list is ascending, which
            // the chain lines at the end rely on.
            var topLej = new List<(double, Candle)>();
            var topRej = new List<(double, Candle)>();
            var botLej = new List<(double, Candle)>();
            var botRej = new List<(double, Candle)>();

            // Collects the samples that received a start or an end tick, grouped by series and
            // side, for ArrangeLabels.
            var topLE = new List<ContourPath>();
            var topRE = new List<ContourPath>();
            var botLE = new List<ContourPath>();
            var botRE = new List<ContourPath>();

            // First pass over FirstSeries. It only widens the x extent and fills the chain lists;
            // the chain selection uses the candle's enabled flag and kind, not the sample's cut
            // settings that decide ticks later.
            foreach (var candle in FirstSeries.OrderBy(c => new ValuePair(frame.Context, c).Evaluate(Candle.RateAProperty)))
            {
                double position = new ValuePair(frame.Context, candle).Evaluate(Candle.RateAProperty);
                if (position < xleft)
                {
                    xleft = position;
                }
                if (position > xrigt)
                {
                    xrigt = position;
                }
                if (candle.GetIsEnabled() && (candle.GetKind().Side == AggregateMode.Start || candle.GetKind().Side == AggregateMode.Both))
                {
                    topLej.Add((position, candle));
                }
                if (candle.GetIsEnabled() && (candle.GetKind().Side == AggregateMode.End || candle.GetKind().Side == AggregateMode.Both))
                {
                    topRej.Add((position, candle));
                }
            }

            // Same pass for DetailRows, widening the y extent. The lines are built in separate
            // later loops because vertical lines need the final ybot/ytop, which are known only
            // after this loop.
            foreach (var candle in DetailRows.OrderBy(c => new ValuePair(frame.Context, c).Evaluate(Candle.RateAProperty)))
            {
                double position = new ValuePair(frame.Context, candle).Evaluate(Candle.RateAProperty);
                if (position < ybot)
                {
                    ybot = position;
                }
                if (position > ytop)
                {
                    ytop = position;
                }
                if (candle.GetIsEnabled() && (candle.GetKind().Side == AggregateMode.Start || candle.GetKind().Side == AggregateMode.Both))
                {
                    botLej.Add((position, candle));
                }
                if (candle.GetIsEnabled() && (candle.GetKind().Side == AggregateMode.End || candle.GetKind().Side == AggregateMode.Both))
                {
                    botRej.Add((position, candle));
                }
            }

            // Builds a vertical line for each FirstSeries candle, in the same position order.
            foreach (var candle in FirstSeries.OrderBy(c => new ValuePair(frame.Context, c).Evaluate(Candle.RateAProperty)))
            {
                double position = new ValuePair(frame.Context, candle).Evaluate(Candle.RateAProperty);
                // Finds this layout's sample whose contour is this exact candle object, by
                // reference. Each candle is expected to have one; if none matches, path is null
                // and the next call throws.
                var path = frame.SampleGroups[this].Where(s => (object)s.GetContour() == (object)candle).FirstOrDefault();
                path.SetOffset(position);
                path.SetSpanX(position);
                path.SetSpanY(position);

                // The vertical line runs from ybot to ytop at the candle's x, in local
                // coordinates.
                var dimPath = new LinearPath(new Point3D[] { new Point3D(position, ybot), new Point3D(position, ytop) });
                path.GetPaths()[frame.Spec] = dimPath;
                // The bounding-box points are cloned before the path is transformed, so the ticks
                // below are computed from the untransformed local coordinates.
                Point3D[] pathPoints = dimPath.GetPointsForBb().Select(pt => pt.Clone()).Cast<Point3D>().ToArray();
                ((Entity)path.GetPaths()[frame.Spec]).TransformBy(orientTransform);
                // Segments are taken from the already transformed path, so they are in sheet
                // coordinates.
                path.GetSegmentsByEntity()[frame.Spec] = LinearPathToSegments(path.GetPaths()[frame.Spec]);

                // A start tick is built from the second point toward the first, so its direction
                // ends at the start of the line. The tick is made in local coordinates and then
                // moved with the same transform.
                if (pathPoints.Length > 1)
                {
                    if (path.GetCutSettings().Side == AggregateMode.Start || path.GetCutSettings().Side == AggregateMode.Both)
                    {
                        Line startTick = CreateExtendedLine(pathPoints[1], pathPoints[0], DefaultWidth, MaxHeight);
                        ((Entity)startTick).TransformBy(orientTransform);
                        path.GetStartSegments()[frame.Spec] = new Segment2D((Point2D)startTick.StartPoint, (Point2D)startTick.EndPoint);
                        topLE.Add(path);
                    }
                }
                if (pathPoints.Length > 1)
                {
                    if (path.GetCutSettings().Side == AggregateMode.End || path.GetCutSettings().Side == AggregateMode.Both)
                    {
                        // The end tick runs from the second-to-last point to the last point,
                        // giving the direction at the end of the line.
                        Line endTick = CreateExtendedLine(pathPoints[pathPoints.Length - 2], pathPoints[pathPoints.Length - 1], DefaultWidth, MaxHeight);
                        ((Entity)endTick).TransformBy(orientTransform);
                        path.GetEndSegments()[frame.Spec] = new Segment2D((Point2D)endTick.StartPoint, (Point2D)endTick.EndPoint);
                        topRE.Add(path);
                    }
                }
                // Each frame starts this sample's segment list empty.
                path.GetSegmentLists()[frame.Spec] = new List<Segment2D>();
            }

            // Builds a horizontal line for each DetailRows candle. The lookup, ticks and reset
            // follow the same rules as the vertical pass.
            foreach (var candle in DetailRows.OrderBy(c => new ValuePair(frame.Context, c).Evaluate(Candle.RateAProperty)))
            {
                double position = new ValuePair(frame.Context, candle).Evaluate(Candle.RateAProperty);
                var path = frame.SampleGroups[this].Where(s => (object)s.GetContour() == (object)candle).FirstOrDefault();
                path.SetOffset(position);
                path.SetSpanX(position);
                path.SetSpanY(position);

                // Spans the full x extent, xleft to xrigt, at the candle's y.
                var dimPath = new LinearPath(new Point3D[] { new Point3D(xleft, position), new Point3D(xrigt, position) });
                path.GetPaths()[frame.Spec] = dimPath;
                Point3D[] pathPoints = dimPath.GetPointsForBb().Select(pt => pt.Clone()).Cast<Point3D>().ToArray();
                ((Entity)path.GetPaths()[frame.Spec]).TransformBy(orientTransform);
                path.GetSegmentsByEntity()[frame.Spec] = LinearPathToSegments(path.GetPaths()[frame.Spec]);

                if (pathPoints.Length > 1)
                {
                    if (path.GetCutSettings().Side == AggregateMode.Start || path.GetCutSettings().Side == AggregateMode.Both)
                    {
                        Line startTick = CreateExtendedLine(pathPoints[1], pathPoints[0], DefaultWidth, MaxHeight);
                        ((Entity)startTick).TransformBy(orientTransform);
                        path.GetStartSegments()[frame.Spec] = new Segment2D((Point2D)startTick.StartPoint, (Point2D)startTick.EndPoint);
                        botLE.Add(path);
                    }
                }
                if (pathPoints.Length > 1)
                {
                    if (path.GetCutSettings().Side == AggregateMode.End || path.GetCutSettings().Side == AggregateMode.Both)
                    {
                        Line endTick = CreateExtendedLine(pathPoints[pathPoints.Length - 2], pathPoints[pathPoints.Length - 1], DefaultWidth, MaxHeight);
                        ((Entity)endTick).TransformBy(orientTransform);
                        path.GetEndSegments()[frame.Spec] = new Segment2D((Point2D)endTick.StartPoint, (Point2D)endTick.EndPoint);
                        botRE.Add(path);
                    }
                }
                path.GetSegmentLists()[frame.Spec] = new List<Segment2D>();
            }

            // The first flag is true for the start-tick lists and false for the end-tick lists.
            // The second flag is true for the FirstSeries lists and false for the DetailRows
            // lists.
            ArrangeLabels(frame.Spec, topLE, true, true);
            ArrangeLabels(frame.Spec, topRE, false, true);
            ArrangeLabels(frame.Spec, botLE, true, false);
            ArrangeLabels(frame.Spec, botRE, false, false);

            // Each leader group becomes a polyline through its pairs, evaluated in this frame's
            // context.
            foreach (var group in LeaderItems)
            {
                var leaderPoints = new List<Point3D>();
                foreach (var point in group.Pairs)
                {
                    // The pair's First gives x and its Second gives y, for example (40, 15) when
                    // First evaluates to 40 and Second to 15.
                    double px = new ValuePair(frame.Context, point.First).Evaluate(Candle.RateAProperty);
                    double py = new ValuePair(frame.Context, point.Second).Evaluate(Candle.RateAProperty);
                    leaderPoints.Add(new Point3D(px, py));
                }
                var leader = frame.SampleGroups[this].Where(s => (object)s.GetContour() == (object)group).FirstOrDefault();
                // Unlike candles, groups with no matching sample are skipped.
                if (leader != null)
                {
                    // At least two points are needed to give a tick a direction. A one-point group
                    // still gets a path, but no ticks.
                    if (leaderPoints.Count > 1)
                    {
                        if (leader.GetCutSettings().Side == AggregateMode.Start || leader.GetCutSettings().Side == AggregateMode.Both)
                        {
                            // Leader ticks use DefaultSpacing and MaxLength instead of the
                            // DefaultWidth and MaxHeight used for candle ticks.
                            Line startTick = CreateExtendedLine(leaderPoints[1], leaderPoints[0], DefaultSpacing, MaxLength);
                            ((Entity)startTick).TransformBy(orientTransform);
                            leader.GetStartSegments()[frame.Spec] = new Segment2D((Point2D)startTick.StartPoint, (Point2D)startTick.EndPoint);
                        }
                    }
                    if (leaderPoints.Count > 1)
                    {
                        if (leader.GetCutSettings().Side == AggregateMode.End || leader.GetCutSettings().Side == AggregateMode.Both)
                        {
                            Line endTick = CreateExtendedLine(leaderPoints[leaderPoints.Count - 2], leaderPoints[leaderPoints.Count - 1], DefaultSpacing, MaxLength);
                            ((Entity)endTick).TransformBy(orientTransform);
                            leader.GetEndSegments()[frame.Spec] = new Segment2D((Point2D)endTick.StartPoint, (Point2D)endTick.EndPoint);
                        }
                    }
                    // The path is built after the ticks, so the ticks read leaderPoints before any
                    // transform.
                    leader.GetPaths()[frame.Spec] = new LinearPath(leaderPoints);
                    ((Entity)leader.GetPaths()[frame.Spec]).TransformBy(orientTransform);
                    leader.GetSegmentsByEntity()[frame.Spec] = LinearPathToSegments(leader.GetPaths()[frame.Spec]);
                    leader.GetSegmentLists()[frame.Spec] = new List<Segment2D>();
                }
            }

            // ExtraLeaderItems are handled exactly like LeaderItems, writing into their own
            // matched samples.
            foreach (var group in ExtraLeaderItems)
            {
                var leaderPoints = new List<Point3D>();
                foreach (var point in group.Pairs)
                {
                    double px = new ValuePair(frame.Context, point.First).Evaluate(Candle.RateAProperty);
                    double py = new ValuePair(frame.Context, point.Second).Evaluate(Candle.RateAProperty);
                    leaderPoints.Add(new Point3D(px, py));
                }
                var leader = frame.SampleGroups[this].Where(s => (object)s.GetContour() == (object)group).FirstOrDefault();
                if (leader != null)
                {
                    if (leaderPoints.Count > 1)
                    {
                        if (leader.GetCutSettings().Side == AggregateMode.Start || leader.GetCutSettings().Side == AggregateMode.Both)
                        {
                            Line startTick = CreateExtendedLine(leaderPoints[1], leaderPoints[0], DefaultSpacing, MaxLength);
                            ((Entity)startTick).TransformBy(orientTransform);
                            leader.GetStartSegments()[frame.Spec] = new Segment2D((Point2D)startTick.StartPoint, (Point2D)startTick.EndPoint);
                        }
                    }
                    if (leaderPoints.Count > 1)
                    {
                        if (leader.GetCutSettings().Side == AggregateMode.End || leader.GetCutSettings().Side == AggregateMode.Both)
                        {
                            Line endTick = CreateExtendedLine(leaderPoints[leaderPoints.Count - 2], leaderPoints[leaderPoints.Count - 1], DefaultSpacing, MaxLength);
                            ((Entity)endTick).TransformBy(orientTransform);
                            leader.GetEndSegments()[frame.Spec] = new Segment2D((Point2D)endTick.StartPoint, (Point2D)endTick.EndPoint);
                        }
                    }
                    leader.GetPaths()[frame.Spec] = new LinearPath(leaderPoints);
                    ((Entity)leader.GetPaths()[frame.Spec]).TransformBy(orientTransform);
                    leader.GetSegmentsByEntity()[frame.Spec] = LinearPathToSegments(leader.GetPaths()[frame.Spec]);
                    leader.GetSegmentLists()[frame.Spec] = new List<Segment2D>();
                }
            }

            // Joins consecutive positions in each ascending side list, drawn DefaultOffset outside
            // the opposite bound. For example, start positions 0, 100 and 250 with ybot 0 and
            // offset 10 give (0,-10)-(100,-10) and (100,-10)-(250,-10). A list of n entries yields
            // n-1 lines, and none when n is below 2.
            var chainLines = new List<Line>();
            for (int i = 0; i < topLej.Count - 1; i++)
            {
                chainLines.Add(new Line(topLej[i].Item1, ybot - DefaultOffset, topLej[i + 1].Item1, ybot - DefaultOffset));
            }
            for (int i = 0; i < topRej.Count - 1; i++)
            {
                chainLines.Add(new Line(topRej[i].Item1, ytop + DefaultOffset, topRej[i + 1].Item1, ytop + DefaultOffset));
            }
            for (int i = 0; i < botLej.Count - 1; i++)
            {
                chainLines.Add(new Line(xleft - DefaultOffset, botLej[i].Item1, xleft - DefaultOffset, botLej[i + 1].Item1));
            }
            for (int i = 0; i < botRej.Count - 1; i++)
            {
                chainLines.Add(new Line(xrigt + DefaultOffset, botRej[i].Item1, xrigt + DefaultOffset, botRej[i + 1].Item1));
            }
            // Adds an overall line from the first to the last position, drawn DefaultHeight
            // further out than the chain. With height 5, the example above gives
            // (0,-15)-(250,-15).
            if (topLej.Count > 1)
            {
                chainLines.Add(new Line(topLej[0].Item1, ybot - DefaultOffset - DefaultHeight, topLej[topLej.Count - 1].Item1, ybot - DefaultOffset - DefaultHeight));
            }
            if (topRej.Count > 1)
            {
                chainLines.Add(new Line(topRej[0].Item1, ytop + DefaultOffset + DefaultHeight, topRej[topRej.Count - 1].Item1, ytop + DefaultOffset + DefaultHeight));
            }
            if (botLej.Count > 1)
            {
                chainLines.Add(new Line(xleft - DefaultOffset - DefaultHeight, botLej[0].Item1, xleft - DefaultOffset - DefaultHeight, botLej[botLej.Count - 1].Item1));
            }
            if (botRej.Count > 1)
            {
                chainLines.Add(new Line(xrigt + DefaultOffset + DefaultHeight, botRej[0].Item1, xrigt + DefaultOffset + DefaultHeight, botRej[botRej.Count - 1].Item1));
            }

            // Chain lines are built in local coordinates and moved onto the sheet in place.
            foreach (var go in chainLines)
            {
                ((Entity)go).TransformBy(orientTransform);
            }

            // Select is deferred, so new Segment2D objects are created from chainLines each time
            // the stored sequence is enumerated.
            frame.SegmentSources[this] = chainLines.Select(l => new Segment2D((Point2D)l.StartPoint, (Point2D)l.EndPoint));
        }
    }
}
