/*
 * Builds a rebar hatch layout around one analysis node. The constructor reads sizes, counts,
 * spacing, angle and bar data from the element data, places the center at the node's position, and
 * then calls AddRegions with a large square boundary. AddRegions runs AddDirection once along
 * Angle, which replaces the stored segments and points, and, unless the mode kind is Points, once
 * more at Angle plus 90 degrees, which appends to them. The main segment endpoints then form
 * Boundary. When IsSolid is set, only HatchPoints survive each pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

internal sealed class RegionHatch : StructuralMember
{
	internal HatchMode Mode;

	internal double Offset;

	internal double Width;

	internal double Depth;

	internal double Angle;

	internal double SpacingY;

	internal double SpacingX;

	internal double Columns;

	internal double Rows;

	internal double CellWidth;

	internal double CellHeight;

	internal Rebar Direction;

	internal Rebar Normal;

	internal double Diameter;

	internal double Clearance;

	internal double Area;

	internal double Inset;

	internal List<Segment2D> MainSegments = new List<Segment2D>();

	internal List<Segment2D> EdgeSegments = new List<Segment2D>();

	internal List<Segment2D> CornerSegments = new List<Segment2D>();

	internal List<Point3D> HatchPoints = new List<Point3D>();

	internal Point3D BasePoint;

	internal Point3D Center;

	internal Region Boundary;

	internal bool IsSolid;

	internal RegionHatch(AnnotationToolCommand command, ICalcerHost host, ElementData data, ElementData source, FrameAnalysis analysis)
		: base(command, host, analysis, data, source, StringDecoder.GetString(995005110), null)
	{
		Width = EvaluateQuery(data, new QueryKey[] { ElementData.Width });
		Depth = EvaluateQuery(data, new QueryKey[] { ElementData.Depth });
		Angle = EvaluateQuery(data, new QueryKey[] { ElementData.Angle });
		SpacingY = EvaluateQuery(data, new QueryKey[] { ElementData.Spacing });
		// Both directions use the one Spacing value, so SpacingX and SpacingY start out equal.
		SpacingX = SpacingY;
		Columns = EvaluateQuery(data, new QueryKey[] { ElementData.Columns });
		Rows = EvaluateQuery(data, new QueryKey[] { ElementData.Rows });
		CellWidth = EvaluateQuery(data, new QueryKey[] { ElementData.CellWidth });
		CellHeight = EvaluateQuery(data, new QueryKey[] { ElementData.CellHeight });
		Direction = EvaluateQuery(data, new QueryKey[] { ElementData.Direction });
		Normal = EvaluateQuery(data, new QueryKey[] { ElementData.Normal });
		Mode = EvaluateQuery(data, new QueryKey[] { ElementData.PointParameter });
		Diameter = EvaluateQuery(Normal, new QueryKey[] { Rebar.Diameter });
		Clearance = EvaluateQuery(Direction, new QueryKey[] { Rebar.Diameter });
		// Bar cross-section area from the Normal bar diameter, pi*d²/4; for d = 12 this gives
		// about 113.1.
		Area = Math.PI * Diameter * Diameter / 4.0;
		Dimension cover = EvaluateQuery(Normal, new QueryKey[] { Rebar.Operator });
		Inset = EvaluateQuery(cover, new QueryKey[] { Dimension.YieldStress });
		// The node position follows the owner model's ShowDeformed flag, so the hatch sits on the
		// deformed shape when that flag is on.
		Center = analysis.GetNodePosition(data.GetNode(), GetOwnerModel().Model.ShowDeformed, 0, null);
		BasePoint = new Point3D(Center.X, Center.Y, 0.0);
		WeightedPoints.Add((Center, data.GetNode()));
		// IsSolid must be set before AddRegions runs, because every AddDirection pass reads it at
		// its end.
		IsSolid = Mode.Kind == HatchKind.Points;
		// A 100000 by 100000 rectangle is used as the boundary, so in practice the strips are
		// clipped only by their own length.
		AddRegions(new Region[] { Region.CreateRectangle(100000.0, 100000.0, true) });
	}

	internal override IEnumerable<Point3D> GetSamplePoints()
	{
		return new Point3D[1] { Center };
	}

	internal Point3D GetCenter()
	{
		return Center;
	}

	public override string GetLabel()
	{
		string text = string.Empty;
		if (Label != string.Empty)
		{
			text = text + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
		}
		if (Mode != null)
		{
			text = text + StringDecoder.GetString(995004496) + Mode.ToString() + StringDecoder.GetString(994830606);
		}
		if (text != string.Empty)
		{
			// The two-character trim runs only when at least one piece was appended, so an empty
			// label stays empty.
			text = text.Remove(text.Length - 2, 2);
		}
		return text;
	}

	internal bool HasNoCenter()
	{
		return Center == null;
	}

	internal void AddRegions(Region[] boundaries)
	{
		// The spread is the distance between the outer rows of a direction; with 3 columns at a
		// cell width of 200 it is 400. Each pass receives the other direction's spread as its gap.
		double spreadX = CellWidth * (Columns - 1.0);
		double spreadY = CellHeight * (Rows - 1.0);
		Point3D origin = new Point3D(Center.X, Center.Y, 0.0);
		double angle = Angle * Math.PI / 180.0;
		AddDirection(boundaries, origin, angle, Columns, Width, CellWidth, spreadX, spreadY, SpacingY, SpacingX, true);
		if (Mode.Kind != HatchKind.Points)
		{
			AddDirection(boundaries, origin, angle + Math.PI / 2.0, Rows, Depth, CellHeight, spreadY, spreadX, SpacingX, SpacingY, false);
			// Only the main segment endpoints are collected here, flattened to z = 0, before they
			// are turned into Boundary.
			Point3D[] points = MainSegments.SelectMany((Segment2D segment) => new Point3D[2]
			{
				new Point3D(segment.P0.X, segment.P0.Y),
				new Point3D(segment.P1.X, segment.P1.Y)
			}).ToArray();
			Boundary = AnnotationToolCommand.CreateRegion(points, 0.1, true, true, false);
		}
	}

	/// <summary>
	/// Geometry is built in a local frame where the row runs along X through origin, and each
	/// result is rotated back by angle about origin. Row j is offset perpendicular to that axis,
	/// centered on zero.
	/// </summary>
	private void AddDirection(Region[] boundaries, Point3D origin, double angle, double count, double length, double pitch, double spread, double gap, double spacing, double crossSpacing, bool replace)
	{
		bool isGrid = Mode.Kind == HatchKind.Grid;
		// The gap leaves a central opening between the left and right point runs, and it applies
		// only in Grid mode. In every other mode the runs start half a spacing from the center.
		double gapWidth = gap;
		if (!isGrid)
		{
			gapWidth = 0.0;
		}
		List<Segment2D> mainSegments = new List<Segment2D>();
		List<Segment2D> cornerSegments = new List<Segment2D>();
		List<Segment2D> edgeSegments = new List<Segment2D>();
		List<Point3D> points = new List<Point3D>();
		// These sentinels are narrowed to the X range that every matched row shares. A sentinel
		// left untouched means no piece matched.
		double startX = -1E+10;
		double endX = 1E+10;
		// With count = 3 and pitch = 200, the rows sit at offsets -200, 0 and 200.
		double offset = (0.0 - pitch) * (count - 1.0) / 2.0;
		for (int j = 0; (double)j < count; j++)
		{
			Point3D rowCenter = new Point3D(origin.X - offset * Math.Sin(angle), origin.Y + offset * Math.Cos(angle), 0.0);
			// The strip is 2 units thick, so intersecting it with the boundaries yields roughly
			// the part of that row line lying inside them.
			Region strip = Region.CreateRectangle(rowCenter.X, rowCenter.Y, length, 2.0, angle, true);
			IEnumerable<Region> pieces = AnnotationToolCommand.IntersectPairs(boundaries, new Region[] { strip }, 0.1, true);
			if (pieces != null)
			{
				// Only the pieces that contain or touch the row center are kept, which drops
				// unrelated fragments of the intersection.
				foreach (Region item in pieces.Where((Region piece) => piece.IsPointInside(rowCenter) || piece.IsPointOnContour(rowCenter, 0.01)))
				{
					Region region = (Region)item.Clone();
					// The clone is rotated by -angle so that the piece's bounding-box X range
					// measures its extent along the row.
					region.Rotate(0.0 - angle, Vector3D.AxisZ, origin);
					Point3D[] pointsForBb = region.GetPointsForBb();
					double minX = pointsForBb.Select((Point3D rnd) => rnd.X).Min();
					double maxX = pointsForBb.Select((Point3D sec) => sec.X).Max();
					startX = Math.Max(startX, minX);
					endX = Math.Min(endX, maxX);
					// Grid mode only collects the shared X range in this loop. Its lines and
					// points are built afterwards, once the range is known.
					if (isGrid)
					{
						continue;
					}
					Line line = new Line(minX, origin.Y + offset, maxX, origin.Y + offset);
					line.Rotate(angle, Vector3D.AxisZ, origin);
					mainSegments.Add(new Segment2D(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y));
					edgeSegments.Add(new Segment2D(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y));
					// Points step outward by spacing from half a spacing either side of center,
					// and they stop within half a spacing of the piece end. With spacing 100 they
					// fall at ±50, ±150 and so on.
					for (double leftX = origin.X - gapWidth / 2.0 - spacing / 2.0; leftX > minX + spacing / 2.0; leftX -= spacing)
					{
						Line leftLine = new Line(leftX, origin.Y + offset, origin.X, origin.Y + offset);
						leftLine.Rotate(angle, Vector3D.AxisZ, origin);
						points.Add(new Point3D(leftLine.StartPoint.X, leftLine.StartPoint.Y, 0.0));
					}
					double rightX = origin.X + gapWidth / 2.0 + spacing / 2.0;
					while (rightX < maxX - spacing / 2.0)
					{
						Line rightLine = new Line(rightX, origin.Y + offset, origin.X, origin.Y + offset);
						rightLine.Rotate(angle, Vector3D.AxisZ, origin);
						points.Add(new Point3D(rightLine.StartPoint.X, rightLine.StartPoint.Y, 0.0));
						rightX += spacing;
					}
				}
			}
			offset += pitch;
		}
		// If no piece matched, the row falls back to the full nominal length centered on origin.
		if (startX == -1E+10 || endX == 1E+10)
		{
			startX = origin.X - length / 2.0;
			endX = origin.X + length / 2.0;
		}
		// The offset is reset so that the grid rows are laid out from the first row again.
		offset = (0.0 - pitch) * (count - 1.0) / 2.0;
		if (isGrid)
		{
			int row = 0;
			while ((double)row < count)
			{
				Line rowLine = new Line(startX, origin.Y + offset, endX, origin.Y + offset);
				rowLine.Rotate(angle, Vector3D.AxisZ, origin);
				mainSegments.Add(new Segment2D(rowLine.StartPoint.X, rowLine.StartPoint.Y, rowLine.EndPoint.X, rowLine.EndPoint.Y));
				// Only the first and last rows become edge segments. When count is 1, that single
				// row is both.
				if (row == 0 || (double)row == count - 1.0)
				{
					edgeSegments.Add(new Segment2D(rowLine.StartPoint.X, rowLine.StartPoint.Y, rowLine.EndPoint.X, rowLine.EndPoint.Y));
				}
				offset += pitch;
				row++;
			}
			for (double leftX = origin.X - gapWidth / 2.0 - spacing / 2.0; leftX > startX + spacing / 2.0; leftX -= spacing)
			{
				// Each cross line spans the spread centered on origin, and it places count points
				// evenly along it. With one row, its start point is used instead.
				Line crossLine = new Line(leftX, origin.Y - spread / 2.0, leftX, origin.Y + spread / 2.0);
				crossLine.Rotate(angle, Vector3D.AxisZ, origin);
				Segment2D segment = new Segment2D(crossLine.StartPoint.X, crossLine.StartPoint.Y, crossLine.EndPoint.X, crossLine.EndPoint.Y);
				for (int k = 0; (double)k < count; k++)
				{
					if (count > 1.0)
					{
						Point2D point2D = segment.PointAt((double)k / (count - 1.0));
						points.Add(new Point3D(point2D.X, point2D.Y, 0.0));
					}
					else
					{
						points.Add(new Point3D(segment.P0.X, segment.P0.Y, 0.0));
					}
				}
				if (isGrid)
				{
					// The cross segment is lengthened by 3 at both ends before it is stored as a
					// corner segment.
					segment.ExtendBy(3.0, 3.0);
					cornerSegments.Add(segment);
				}
			}
			for (double rightX = origin.X + gapWidth / 2.0 + spacing / 2.0; rightX < endX - spacing / 2.0; rightX += spacing)
			{
				Line crossLine = new Line(rightX, origin.Y - spread / 2.0, rightX, origin.Y + spread / 2.0);
				crossLine.Rotate(angle, Vector3D.AxisZ, origin);
				Segment2D segment2D = new Segment2D(crossLine.StartPoint.X, crossLine.StartPoint.Y, crossLine.EndPoint.X, crossLine.EndPoint.Y);
				for (int k = 0; (double)k < count; k++)
				{
					if (count > 1.0)
					{
						Point2D point2D2 = segment2D.PointAt((double)k / (count - 1.0));
						points.Add(new Point3D(point2D2.X, point2D2.Y, 0.0));
					}
					else
					{
						points.Add(new Point3D(segment2D.P0.X, segment2D.P0.Y, 0.0));
					}
				}
				if (isGrid)
				{
					segment2D.ExtendBy(3.0, 3.0);
					cornerSegments.Add(segment2D);
				}
			}
		}
		// An empty pass leaves the existing lists untouched. The first pass replaces the lists and
		// the second appends to them.
		if (CollectionHelpers.HasItems(mainSegments))
		{
			if (replace)
			{
				MainSegments = mainSegments;
				EdgeSegments = edgeSegments;
				CornerSegments = cornerSegments;
				HatchPoints = points;
			}
			else
			{
				MainSegments.AddRange(mainSegments);
				EdgeSegments.AddRange(edgeSegments);
				CornerSegments.AddRange(cornerSegments);
				HatchPoints.AddRange(points);
			}
		}
		// Solid mode keeps only the points and discards every segment list, including those from
		// earlier passes.
		if (IsSolid)
		{
			MainSegments.Clear();
			EdgeSegments.Clear();
			CornerSegments.Clear();
		}
	}
}
