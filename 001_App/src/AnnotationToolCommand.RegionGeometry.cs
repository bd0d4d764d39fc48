/*
 * Builds, cleans and combines flat Eyeshot regions from point outlines. Point lists go through
 * CreateCurve, which removes near-duplicate points, can replace them with a clockwise convex hull,
 * closes the loop and can drop collinear vertices, then returns a LinearPath; CreateRegion wraps
 * that curve in a Region. RebuildRegion resamples an existing region's contours and sends them
 * through CreateCurve again, dropping pieces with fewer than three samples or an area below
 * tolerance squared. The union, subtraction and pairwise intersection helpers use it to tidy the
 * results of Eyeshot boolean operations, and ComputeAreaCentroid supplies the net area CleanRegion
 * uses to reject empty regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	/// <summary>
	/// Only X and Y are used, and an empty array gives an all-zero box instead of reaching Min/Max,
	/// which throw on an empty sequence.
	/// </summary>
	internal static (double minx, double maxx, double miny, double maxy) GetBoundingBox(Point3D[] points)
	{
		if (points.Count() == 0)
		{
			return (minx: 0.0, maxx: 0.0, miny: 0.0, maxy: 0.0);
		}
		return (minx: points.Select((Point3D point) => point.X).Min(), maxx: points.Select((Point3D point) => point.X).Max(), miny: points.Select((Point3D point) => point.Y).Min(), maxy: points.Select((Point3D point) => point.Y).Max());
	}

	/// <summary>
	/// Each candidate is compared with every kept point, so the cost is quadratic, and the first of
	/// any close group wins. A closing point that repeats the first vertex is dropped as well,
	/// which is why CreateCurve closes the list again afterwards.
	/// </summary>
	internal static List<Point3D> RemoveDuplicatePoints(IEnumerable<Point3D> points, double tolerance)
	{
		List<Point3D> result = new List<Point3D>();
		foreach (Point3D candidate in points)
		{
			if (!result.Any((Point3D point) => point.DistanceTo(candidate) < tolerance))
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	internal static List<Point3D> RemoveCollinearPoints(IList<Point3D> points, double tolerance)
	{
		List<Point3D> result = new List<Point3D>();
		List<Point3D> closed = new List<Point3D>(points);
		// The method works on a closed copy so the wrap-around vertex can be tested against its
		// neighbours; the caller's list is not changed.
		if (!AreEqual3D(closed[0], closed.Last(), 1E-07))
		{
			closed.Add(closed[0]);
		}
		Point3D previous = closed[0];
		int count = closed.Count;
		// A vertex survives only if it is apart from the last kept vertex and from its successor,
		// and is not on the line between them. Comparing with the last kept vertex, not the direct
		// predecessor, lets a long run of nearly straight points shrink to its ends. Collinearity
		// uses a fixed 0.1, while tolerance only governs coincidence.
		for (int index = 1; index < count - 1; index++)
		{
			if (!AreEqual3D(previous, closed[index], tolerance) && !AreEqual3D(closed[index], closed[index + 1], tolerance) && !IsCollinearWithin(previous, closed[index], closed[index + 1], 0.1))
			{
				result.Add(closed[index]);
				previous = closed[index];
			}
		}
		// The closing vertex, which sits at the start position, is tested across the seam against
		// the last kept vertex and closed[1], so a start point in the middle of a straight edge is
		// left out.
		if (!IsCollinearWithin(previous, closed[count - 1], closed[1], 0.1))
		{
			result.Add(closed[count - 1]);
		}
		// The result is closed again, because the start vertex may have been dropped or skipped by
		// the seam test.
		Point3D first = result.First();
		Point3D last = result.Last();
		if (!AreNear2D(first.X, first.Y, last.X, last.Y, tolerance))
		{
			result.Add(first);
		}
		return result;
	}

	/// <summary>
	/// Coincident neighbours count as collinear, so callers discard them. Otherwise the Atan of the
	/// angle between the two unit directions must fall below 0.1·tolerance divided by the longer
	/// segment, so longer segments need straighter joins: with tolerance 0.1 and a longest segment
	/// of 5, the limit is 0.002.
	/// </summary>
	private static bool IsCollinearWithin(Point3D start, Point3D middle, Point3D end, double tolerance)
	{
		if (AreEqual3D(start, middle, tolerance) || AreEqual3D(middle, end, tolerance))
		{
			return true;
		}
		double length = Math.Max(start.DistanceTo(middle), middle.DistanceTo(end));
		Vector2D firstDirection = new Vector2D(start, middle);
		Vector2D secondDirection = new Vector2D(middle, end);
		firstDirection.Normalize();
		secondDirection.Normalize();
		if (Math.Atan(Vector2D.AngleBetween(firstDirection, secondDirection)) < 0.1 * tolerance / length)
		{
			return true;
		}
		return false;
	}

	internal static List<Point3D> KeepCornerPoints(IList<Point3D> points, double tolerance)
	{
		List<Point3D> result = new List<Point3D>();
		int count = points.Count;
		// previousDirection changes only when a point is kept, so each candidate is compared with
		// the direction leaving the last kept corner.
		Vector2D previousDirection = new Vector2D(points[1].X - points[0].X, points[1].Y - points[0].Y);
		result.Add(points[0]);
		for (int index = 1; index < count - 1; index++)
		{
			Vector2D direction = new Vector2D(points[index + 1].X - points[index].X, points[index + 1].Y - points[index].Y);
			// Both directions are placed as lines through the origin, and the point is kept
			// whenever IntersectLines returns a value for them.
			if (IntersectLines(new Point2D(0.0, 0.0), new Point2D(previousDirection.X, previousDirection.Y), new Point2D(0.0, 0.0), new Point2D(direction.X, direction.Y), false, false, 0.0, 0.0).HasValue)
			{
				result.Add(points[index]);
				previousDirection = direction;
			}
			// The final point is always appended, so both endpoints of an open path survive. A
			// two-point path never enters this loop and gets its end point below.
			if (index == count - 2)
			{
				result.Add(points[index + 1]);
			}
		}
		if (count == 2)
		{
			result.Add(points[1]);
		}
		return result;
	}

	/// <summary>
	/// flatten drops Z before the curve is built. A null curve, from no points or a hull of fewer
	/// than three, gives a null region.
	/// </summary>
	internal static Region CreateRegion(IList<Point3D> points, double tolerance, bool simplify, bool convexHull, bool flatten)
	{
		if (flatten)
		{
			points = points.Select((Point3D point) => new Point3D(point.X, point.Y, 0.0)).ToArray();
		}
		ICurve curve = CreateCurve(points, tolerance, simplify, convexHull);
		if (curve == null)
		{
			return null;
		}
		return new Region(curve);
	}

	internal static ICurve CreateCurve(IEnumerable<Point3D> points, double tolerance, bool simplify, bool convexHull)
	{
		List<Point3D> list = RemoveDuplicatePoints(points, tolerance);
		if (convexHull)
		{
			// The hull is computed in 2D, so Z is set to zero. The hull is then made clockwise
			// with IsClockwise, using a margin of 100.
			list = new List<Point3D>(UtilityEx.ConvexHull2D(list.Select((Point3D point) => new Point2D(point.X, point.Y)).ToArray(), true).Select((Point2D point) => new Point3D(point.X, point.Y, 0.0)));
			if (!list.Any() || list.Count < 3)
			{
				return null;
			}
			if (!IsClockwise(list, 100.0))
			{
				list.Reverse();
			}
		}
		if (list.Count == 0)
		{
			return null;
		}
		Point3D first = list.First();
		Point3D last = list.Last();
		// The loop has to be closed here because RemoveDuplicatePoints removes a repeated start
		// point.
		if (!AreNear2D(first.X, first.Y, last.X, last.Y, tolerance))
		{
			list.Add(first);
		}
		if (simplify)
		{
			list = RemoveCollinearPoints(list, tolerance);
		}
		return new LinearPath(list);
	}

	internal static IEnumerable<Region> UnionRegions(IEnumerable<Region> regions, double tolerance, bool simplify)
	{
		// Inputs are rebuilt first, so collapsing regions are dropped before merging. Any pair
		// whose union is a single region is replaced by the rebuilt union, and the scan restarts.
		// Breaking out of both foreach loops is needed because the list was just changed. The loop
		// ends after a pass with no single-region union, which leaves disjoint regions separate.
		List<Region> list = new List<Region>(RebuildRegion(regions.Distinct(), tolerance, false));
		if (list.Count() > 0)
		{
			bool merged;
			do
			{
				merged = false;
				foreach (Region first in list)
				{
					foreach (Region second in list)
					{
						if (first != second)
						{
							Region[] union = Region.Union(first, second);
							if (union.Length == 1)
							{
								list.Remove(first);
								list.Remove(second);
								// If the merged region collapses when rebuilt, both inputs are
								// lost from the result.
								Region region = RebuildRegion(union[0], tolerance, false);
								if (region != null)
								{
									list.Add(region);
								}
								merged = true;
								break;
							}
						}
					}
					if (merged)
					{
						break;
					}
				}
			}
			while (merged);
		}
		return list;
	}

	/// <summary>
	/// Each bounding-box point of region is replaced by the cell that FindNearestPoint picks from
	/// cells, giving a flat single-contour region whose vertices are cell positions.
	/// </summary>
	private static Region BuildRegionFromCells(Region region, HashSet<(double, double)> cells)
	{
		CellSetContext context = new CellSetContext();
		context.Points = cells;
		return new Region(new LinearPath((from cell in (from point in region.GetPointsForBb()
			select context.FindNearestPoint(point))
			select new Point3D(cell.Item1, cell.Item2, 0.0)).ToArray()));
	}

	/// <summary>
	/// Returns null when every contour is removed, when the new region's area is within tolerance
	/// squared of zero, or when building or measuring it throws.
	/// </summary>
	internal static Region CleanRegion(Region region, double tolerance)
	{
		List<ICurve> contours = new List<ICurve>();
		foreach (ICurve contour in region.ContourList)
		{
			if (contour is CompositeCurve composite)
			{
				List<ICurve> segments = new List<ICurve>();
				foreach (ICurve segment in composite.CurveList)
				{
					// Line and Arc segments whose ends coincide within tolerance are dropped; any
					// other segment type is kept.
					if (segment is Line)
					{
						if (!AreEqual3D(segment.StartPoint, segment.EndPoint, tolerance))
						{
							segments.Add(segment);
						}
					}
					else if (segment is Arc)
					{
						if (!AreEqual3D(segment.StartPoint, segment.EndPoint, tolerance))
						{
							segments.Add(segment);
						}
					}
					else
					{
						segments.Add(segment);
					}
				}
				contours.Add(new CompositeCurve(segments));
			}
			else if (contour is LinearPath linearPath)
			{
				// A linear path needs at least three distinct vertices to enclose area. Distinct
				// also removes the repeated closing vertex, so the first vertex is appended again
				// to close the path.
				if (linearPath.Vertices.Distinct().Count() > 2)
				{
					contours.Add(new LinearPath(linearPath.Vertices.Distinct().Concat(new[] { linearPath.Vertices[0] }).ToArray()));
				}
			}
			else
			{
				contours.Add(contour);
			}
		}
		if (contours.Count == 0)
		{
			return null;
		}
		try
		{
			Region cleaned = new Region(contours);
			// Only the area entry of ComputeAreaCentroid is used here.
			if (AreClose(ComputeAreaCentroid(tolerance, new Region[1] { cleaned }).Item1, 0.0, tolerance * tolerance))
			{
				return null;
			}
			return cleaned;
		}
		catch
		{
			return null;
		}
	}

	internal static Region RebuildRegion(Region region, double tolerance, bool simplify)
	{
		// The first contour is taken as the outer boundary and every later one as a hole. Each is
		// sampled at tolerance and passed through CreateCurve.
		List<Point3D> outline = new List<Point3D>(GeometryHelper.SampleCurvePoints(region.ContourList[0], tolerance));
		if (outline.Count < 3)
		{
			return null;
		}
		ICurve curve = CreateCurve(outline, tolerance, simplify, false);
		if (curve == null)
		{
			return null;
		}
		// The area test uses the sampled points, closed by repeating the first one, not the built
		// curve. The outline must reach tolerance squared in area.
		outline.Add(outline[0]);
		if (curve == null || !curve.IsClosed || curve.IsPoint || ComputeArea(outline) < tolerance * tolerance)
		{
			return null;
		}
		List<ICurve> contours = new List<ICurve>();
		contours.Add(curve);
		for (int index = 1; index < region.ContourList.Count; index++)
		{
			List<Point3D> hole = new List<Point3D>(GeometryHelper.SampleCurvePoints(region.ContourList[index], tolerance));
			if (hole.Count < 3)
			{
				continue;
			}
			ICurve holeCurve = CreateCurve(hole, tolerance, simplify, false);
			hole.Add(hole[0]);
			// Holes that are open, reduce to a point, or have an area no greater than tolerance
			// squared are skipped, and the outer boundary is kept.
			if (holeCurve.IsClosed && !holeCurve.IsPoint && ComputeArea(hole) > tolerance * tolerance)
			{
				contours.Add(holeCurve);
			}
		}
		if (contours.Count() > 0)
		{
			return new Region(contours);
		}
		return null;
	}

	/// <summary>
	/// Regions that collapse during rebuilding are left out of the result.
	/// </summary>
	internal static IEnumerable<Region> RebuildRegion(IEnumerable<Region> regions, double tolerance, bool simplify)
	{
		List<Region> list = new List<Region>();
		foreach (Region item in regions)
		{
			Region region = RebuildRegion(item, tolerance, simplify);
			if (region != null)
			{
				list.Add(region);
			}
		}
		return list;
	}

	/// <summary>
	/// When the ends differ, the method works on a closed copy, so the caller's list is untouched.
	/// The origin is moved below and left of every point by margin. Each edge then adds
	/// 0.5·r1·r2·sin of the angle change, which is half the cross product, so the sum is the signed
	/// shoelace area. Example: (0,0),(1,0),(1,1),(0,1) sums to +1, giving false; the reverse order
	/// gives −1 and true.
	/// </summary>
	internal static bool IsClockwise(IList<Point3D> points, double margin)
	{
		if (points[0].X != points[points.Count - 1].X || points[0].Y != points[points.Count - 1].Y)
		{
			points = new List<Point3D>(points);
			points.Add(points[0]);
		}
		double originX = points.Select((Point3D point) => point.X).Min() - margin;
		double originY = points.Select((Point3D point) => point.Y).Min() - margin;
		double signedArea = 0.0;
		double previousAngle = Math.Atan2(points[0].Y - originY, points[0].X - originX);
		for (int index = 1; index < points.Count; index++)
		{
			double angle = Math.Atan2(points[index].Y - originY, points[index].X - originX);
			signedArea += Math.Sqrt(Math.Pow(points[index].X - originX, 2.0) + Math.Pow(points[index].Y - originY, 2.0)) * Math.Sqrt(Math.Pow(points[index - 1].X - originX, 2.0) + Math.Pow(points[index - 1].Y - originY, 2.0)) * 0.5 * Math.Sin(angle - previousAngle);
			previousAngle = angle;
		}
		return signedArea < 0.0;
	}

	internal static List<Region> SubtractRegions(IEnumerable<Region> regions, IEnumerable<Region> cutters, double tolerance, bool rebuild)
	{
		// Each cutter is applied to every piece left by the earlier cutters. Null or contour-less
		// regions are dropped, and a region whose difference is null or empty disappears. With
		// rebuild set, pieces that collapse in RebuildRegion are also dropped. With no cutters,
		// the distinct inputs are returned as given.
		List<Region> current = new List<Region>(regions.Distinct());
		List<Region> next = new List<Region>();
		foreach (Region cutter in cutters)
		{
			foreach (Region region in current)
			{
				if (region == null || !region.ContourList.Any())
				{
					continue;
				}
				// A null or empty cutter cuts nothing, so the region goes on to the next pass as it
				// is.
				if (cutter != null && cutter.ContourList.Any())
				{
					Region[] difference = Region.Difference(region, cutter);
					if (difference != null && difference.Any())
					{
						foreach (Region part in difference)
						{
							Region result = (rebuild ? RebuildRegion(part, tolerance, false) : part);
							if (result != null)
							{
								next.Add(result);
							}
						}
					}
				}
				else
				{
					next.Add(region);
				}
			}
			current = new List<Region>(next);
			next = new List<Region>();
		}
		return current;
	}

	internal static IEnumerable<Region> IntersectRegions(Region region, IEnumerable<Region> others, double tolerance)
	{
		List<Region> list = new List<Region>();
		foreach (Region other in others)
		{
			try
			{
				// An exception from Intersection skips only that pair, and null parts are ignored.
				Region[] intersection = Region.Intersection(region, other);
				foreach (Region part in intersection)
				{
					if (part != null)
					{
						list.Add(part);
					}
				}
			}
			catch
			{
			}
		}
		return list;
	}

	internal static IEnumerable<Region> IntersectPairs(IEnumerable<Region> first, IEnumerable<Region> second, double tolerance, bool offset)
	{
		List<Region> list = new List<Region>();
		// Every first/second pair is intersected, in first-major order.
		List<(Region, Region)> pairs = new List<(Region, Region)>();
		foreach (Region firstRegion in first)
		{
			foreach (Region secondRegion in second)
			{
				pairs.Add((firstRegion, secondRegion));
			}
		}
		foreach (var pair in pairs)
		{
			try
			{
				Region region = pair.Item2;
				if (offset)
				{
					// With offset set, the second region is replaced by a Region built from its
					// QuickOffset(0.0, 0.0) result before intersecting.
					region = new Region(region.QuickOffset(0.0, 0.0));
				}
				Region[] intersection = Region.Intersection(region, pair.Item1);
				// Intersection pieces are rebuilt without simplifying and collapsed ones are
				// dropped; an exception skips the pair.
				IEnumerable<Region> rebuilt = RebuildRegion(intersection, tolerance, false);
				foreach (Region part in rebuilt)
				{
					list.Add(part);
				}
			}
			catch
			{
			}
		}
		return list;
	}

	internal static (double, double, double) ComputeAreaCentroid(double tolerance, IEnumerable<Region> regions)
	{
		double area = 0.0;
		double sumQy = 0.0;
		double sumQx = 0.0;
		double unused = 0.0;
		foreach (Region region in regions)
		{
			// Only each region's first contour is read; SplitContour divides it into outline and
			// hole point lists.
			var (outlines, holes) = SplitContour(region.ContourList[0], tolerance, ModelTolerance);
			if (outlines != null)
			{
				foreach (List<Point3D> outline in outlines)
				{
					global::SectionProperties.Compute(outline, out double partArea, out double partQx, out double partQy, ref unused, ref unused, ref unused, ref unused);
					// A negative area means reversed orientation. Flipping the area and both
					// moments makes the totals independent of direction.
					if (partArea < 0.0)
					{
						partArea = 0.0 - partArea;
						partQy = 0.0 - partQy;
						partQx = 0.0 - partQx;
					}
					area += partArea;
					sumQy += partQy;
					sumQx += partQx;
				}
			}
			if (holes == null)
			{
				continue;
			}
			foreach (List<Point3D> hole in holes)
			{
				global::SectionProperties.Compute(hole, out double holeArea, out double holeQx, out double holeQy, ref unused, ref unused, ref unused, ref unused);
				if (holeArea < 0.0)
				{
					holeArea = 0.0 - holeArea;
					holeQy = 0.0 - holeQy;
					holeQx = 0.0 - holeQx;
				}
				// Holes subtract their area and moments: an outline of area 10 with a hole of 4
				// gives 6.
				area -= holeArea;
				sumQy -= holeQy;
				sumQx -= holeQx;
			}
		}
		// The second and third entries are the summed moments divided by the net area. A zero net
		// area makes them infinite or NaN; CleanRegion reads only the area.
		return (area, sumQy / area, sumQx / area);
	}
}
