/*
 * Builds a surface strip between two chains of corner points read from a source placeholder and
 * cuts it into small quads. Corners alternate between a left and a right chain, and each
 * left/right pair forms a rung. For each span between two consecutive rungs, the left and right
 * edges become a curve, an arc or a straight chord, depending on the end conditions and the
 * geometry. Each span is then sampled into a grid of cells, and every cell's outline, mesh and 3D
 * corners go into SweepRegions. When the input passes the checks, hatch segments are gathered and
 * BuildRegions wraps each cell into a face; the getters only read this state afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class BlendedSurfaceBuilder : StructuralMember
{
	internal List<DynamicValue> Faces;

	internal List<ConnectionNode> Sections;

	internal ProfileSourceType ProfileSource;

	internal RequestHandlerBase MaterialInfo;

	internal Color? MaterialColor;

	/// <summary>
	/// Holds the positions at even indices of source.GetCorners(), trimmed to rightPoints' length
	/// so index j on both lists describes one rung.
	/// </summary>
	private List<Point3D> leftPoints;

	private List<Point3D> rightPoints;

	private EndConditionType leftEnd;

	private EndConditionType rightEnd;

	/// <summary>
	/// One entry per grid cell: the flat outline region, its mesh (null if meshing threw) and the
	/// four 3D corners in grid order.
	/// </summary>
	internal List<(Region, Mesh, Point3D[])> SweepRegions;

	internal ArgSet HatchPattern;

	internal double BlendRadius;

	internal double Pitch;

	internal double AngleTolerance;

	internal double PatternOffset;

	/// <summary>
	/// Filled only on input that passes the checks and has hatch bounds; every entry added here
	/// carries true.
	/// </summary>
	internal List<(LoadCaseElement, double, bool)> Segments;

	internal BlendedSurfaceBuilder(AnnotationToolCommand command, CalcerInterop.ICalcerHost host, IPlaceholder source, IPlaceholder parent, FrameAnalysis analysis) : base(command, host, analysis, source, parent, StringDecoder.GetString(995005153), null)
	{
		try
		{
			ProfileSource = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.ValueField });
			MaterialInfo = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.NameField });
			HatchPattern = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.ItemsField });
			Pitch = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.NameField, EntityRecord.Spacing });
			leftEnd = EvaluateQuery(source, new CalcerKey[] { FaceKind.LeftEndKey });
			rightEnd = EvaluateQuery(source, new CalcerKey[] { FaceKind.RightEndKey });
			if (MaterialInfo != null)
			{
				(bool, byte, byte, byte, byte)? color = EvaluateQuery(MaterialInfo, new CalcerKey[] { CalcerKeys2.LineColorKey });
				// The tuple's first item acts as an on/off flag, and the other four become the
				// ARGB channels; when MaterialInfo is null, MaterialColor keeps its default of
				// null.
				if (color.HasValue && color.Value.Item1)
				{
					MaterialColor = Color.FromArgb(color.Value.Item2, color.Value.Item3, color.Value.Item4, color.Value.Item5);
				}
				else
				{
					MaterialColor = null;
				}
			}
			leftPoints = new List<Point3D>();
			rightPoints = new List<Point3D>();
			// Corners are dealt alternately, left first: five corners give three left and two
			// right points, and the extra left one is dropped below.
			bool isLeft = true;
			foreach (PlacementCalcer node in source.GetCorners())
			{
				if (isLeft)
				{
					leftPoints.Add(analysis.GetNodePosition(node, GetOwnerModel().Model.UseAltAxis, 0, null));
					isLeft = false;
				}
				else
				{
					rightPoints.Add(analysis.GetNodePosition(node, GetOwnerModel().Model.UseAltAxis, 0, null));
					isLeft = true;
				}
			}
			int pairCount = rightPoints.Count();
			// Here IsValidated = true marks unusable input: a null position, or fewer than two
			// rungs. The hatch and face steps further down run only when it is false.
			IsValidated = leftPoints.Where((Point3D point) => point == null).Any() || rightPoints.Where((Point3D point) => point == null).Any() || pairCount < 2;
			if (leftPoints.Count > rightPoints.Count)
			{
				// Because dealing alternates, left can be at most one longer than right, so one
				// removal is enough to pair the lists.
				leftPoints.RemoveAt(leftPoints.Count - 1);
			}
			SweepRegions = new List<(Region, Mesh, Point3D[])>();
			// These are the target cell sizes across a rung (width) and along the strip (length).
			double widthStep = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.MinBoundField });
			double lengthStep = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.MaxBoundField });
			double maxWidth = 0.0;
			for (int j = 0; j < pairCount; j++)
			{
				maxWidth = Math.Max(maxWidth, leftPoints[j].DistanceTo(rightPoints[j]));
			}
			// One column count is shared by every span and comes from the widest rung: a widest
			// rung of 2.5 with a step of 1 gives 3 columns.
			double widthDivisions = Math.Ceiling(maxWidth / widthStep);
			for (int k = 0; k < pairCount - 1; k++)
			{
				// Rung directions in plan at both ends of span k; by default, each edge's handles
				// leave perpendicular to these.
				double startAngle = Math.Atan2(rightPoints[k].Y - leftPoints[k].Y, rightPoints[k].X - leftPoints[k].X);
				double endAngle = Math.Atan2(rightPoints[k + 1].Y - leftPoints[k + 1].Y, rightPoints[k + 1].X - leftPoints[k + 1].X);
				double leftStartAngle = startAngle;
				double leftEndAngle = endAngle;
				double rightStartAngle = startAngle;
				double rightEndAngle = endAngle;
				// For Smooth edges, an interior corner's angle becomes the bisector of the
				// incoming and outgoing unit edges minus 90°, so neighbouring spans share a
				// tangent. For example, edges along +X then +Y sum to (1,1), so the angle is 45° -
				// 90° = -45°. The strip's outer ends keep the rung angle.
				if (leftEnd.Kind == EndConditionKind.Smooth)
				{
					if (k > 0)
					{
						Vector2D before = new Vector2D(leftPoints[k - 1], leftPoints[k]);
						Vector2D after = new Vector2D(leftPoints[k], leftPoints[k + 1]);
						before.Normalize();
						after.Normalize();
						leftStartAngle = (before + after).Angle - Math.PI / 2.0;
					}
					if (k < pairCount - 2)
					{
						Vector2D before = new Vector2D(leftPoints[k], leftPoints[k + 1]);
						Vector2D after = new Vector2D(leftPoints[k + 1], leftPoints[k + 2]);
						before.Normalize();
						after.Normalize();
						leftEndAngle = (before + after).Angle - Math.PI / 2.0;
					}
				}
				if (rightEnd.Kind == EndConditionKind.Smooth)
				{
					if (k > 0)
					{
						Vector2D before = new Vector2D(rightPoints[k - 1], rightPoints[k]);
						Vector2D after = new Vector2D(rightPoints[k], rightPoints[k + 1]);
						before.Normalize();
						after.Normalize();
						rightStartAngle = (before + after).Angle - Math.PI / 2.0;
					}
					if (k < pairCount - 2)
					{
						Vector2D before = new Vector2D(rightPoints[k], rightPoints[k + 1]);
						Vector2D after = new Vector2D(rightPoints[k + 1], rightPoints[k + 2]);
						before.Normalize();
						after.Normalize();
						rightEndAngle = (before + after).Angle - Math.PI / 2.0;
					}
				}
				Point3D leftStart = new Point3D(leftPoints[k].X, leftPoints[k].Y, 0.0);
				Point3D leftStop = new Point3D(leftPoints[k + 1].X, leftPoints[k + 1].Y, 0.0);
				Point3D rightStart = new Point3D(rightPoints[k].X, rightPoints[k].Y, 0.0);
				Point3D rightStop = new Point3D(rightPoints[k + 1].X, rightPoints[k + 1].Y, 0.0);
				Point2D leftStartControl;
				Point2D leftEndControl;
				Point2D rightStartControl;
				Point2D rightEndControl;
				Point2D leftCenter;
				Point2D rightCenter;
				(double, Point2D, double, Point2D, bool, bool)? intersection = AnnotationToolCommand.IntersectLines(leftStart, rightStart, leftStop, rightStop, false, false, 0.0, 0.0);
				if (intersection.HasValue)
				{
					Point2D crossing = intersection.Value.Item2;
					leftCenter = crossing;
					rightCenter = crossing;
					// Each control point lies on the circle around the crossing, through the
					// edge's end point, turned part way toward the other end.
					leftStartControl = BlendPoint(crossing, leftStart, leftStop);
					leftEndControl = BlendPoint(crossing, leftStop, leftStart);
					rightStartControl = BlendPoint(crossing, rightStart, rightStop);
					rightEndControl = BlendPoint(crossing, rightStop, rightStart);
				}
				else
				{
					// When there is no crossing, the midpoint of each edge serves as both center
					// and control, so each handle's length is half the edge chord.
					leftCenter = new Point2D((leftStart.X + leftStop.X) / 2.0, (leftStart.Y + leftStop.Y) / 2.0);
					rightCenter = new Point2D((rightStart.X + rightStop.X) / 2.0, (rightStart.Y + rightStop.Y) / 2.0);
					leftStartControl = leftCenter;
					leftEndControl = leftCenter;
					rightStartControl = rightCenter;
					rightEndControl = rightCenter;
				}
				// An edge becomes a true arc only when the rungs cross, the edge is not Smooth,
				// and both ends lie within 1.0 unit of the same distance from the crossing.
				bool leftIsArc = intersection.HasValue && Math.Abs(leftStart.DistanceTo(leftCenter) - leftStop.DistanceTo(leftCenter)) < 1.0 && leftEnd.Kind != EndConditionKind.Smooth;
				bool rightIsArc = intersection.HasValue && Math.Abs(rightStart.DistanceTo(rightCenter) - rightStop.DistanceTo(rightCenter)) < 1.0 && rightEnd.Kind != EndConditionKind.Smooth;
				double leftFactor = 1.0;
				double rightFactor = 1.0;
				if (leftEnd.Kind == EndConditionKind.Smooth)
				{
					// Smooth edges use handles shortened to 80% of the distance to the control
					// point.
					leftFactor = 0.8;
				}
				if (rightEnd.Kind == EndConditionKind.Smooth)
				{
					rightFactor = 0.8;
				}
				double leftStartLength = leftStart.DistanceTo(leftStartControl) * leftFactor;
				double leftEndLength = leftStop.DistanceTo(leftEndControl) * leftFactor;
				double rightStartLength = rightStart.DistanceTo(rightStartControl) * rightFactor;
				double rightEndLength = rightStop.DistanceTo(rightEndControl) * rightFactor;
				// Handle 1 leaves the start toward angle + 90° (the -sin, +cos offset); handle 2
				// backs off from the end the same way, so both sit on the tangent lines. Their
				// heights at one third and two thirds of the rise keep height growing linearly.
				Point3D leftHandle1 = new Point3D(leftPoints[k].X - leftStartLength * Math.Sin(leftStartAngle), leftPoints[k].Y + leftStartLength * Math.Cos(leftStartAngle), leftPoints[k].Z + (leftPoints[k + 1].Z - leftPoints[k].Z) / 3.0);
				Point3D leftHandle2 = new Point3D(leftPoints[k + 1].X + leftEndLength * Math.Sin(leftEndAngle), leftPoints[k + 1].Y - leftEndLength * Math.Cos(leftEndAngle), leftPoints[k + 1].Z - (leftPoints[k + 1].Z - leftPoints[k].Z) / 3.0);
				Point3D rightHandle1 = new Point3D(rightPoints[k].X - rightStartLength * Math.Sin(rightStartAngle), rightPoints[k].Y + rightStartLength * Math.Cos(rightStartAngle), rightPoints[k].Z + (rightPoints[k + 1].Z - rightPoints[k].Z) / 3.0);
				Point3D rightHandle2 = new Point3D(rightPoints[k + 1].X + rightEndLength * Math.Sin(rightEndAngle), rightPoints[k + 1].Y - rightEndLength * Math.Cos(rightEndAngle), rightPoints[k + 1].Z - (rightPoints[k + 1].Z - rightPoints[k].Z) / 3.0);
				Point3D[] leftControl = new Point3D[4]
				{
					leftPoints[k],
					leftHandle1,
					leftHandle2,
					leftPoints[k + 1]
				};
				Point3D[] rightControl = new Point3D[4]
				{
					rightPoints[k],
					rightHandle1,
					rightHandle2,
					rightPoints[k + 1]
				};
				// Curves and paths are built in plan at Z = 0; the real heights are put back per
				// grid row below.
				Point3D[] leftFlat = leftControl.Select((Point3D point) => new Point3D(point.X, point.Y, 0.0)).ToArray();
				Point3D[] rightFlat = rightControl.Select((Point3D point) => new Point3D(point.X, point.Y, 0.0)).ToArray();
				ICurve leftCurve;
				if (!leftIsArc)
				{
					// This is a degree-2 curve over the four flattened control points.
					leftCurve = new devDept.Eyeshot.Entities.Curve(2, leftFlat);
				}
				else
				{
					leftCurve = new Arc(ToPoint3D(leftCenter), ToPoint3D(leftStart), ToPoint3D(leftStop));
				}
				ICurve rightCurve;
				if (!rightIsArc)
				{
					rightCurve = new devDept.Eyeshot.Entities.Curve(2, rightFlat);
				}
				else
				{
					rightCurve = new Arc(ToPoint3D(rightCenter), ToPoint3D(rightStart), ToPoint3D(rightStop));
				}
				LinearPath leftPath = SampleCurve(leftFlat, leftCurve);
				LinearPath rightPath = SampleCurve(rightFlat, rightCurve);
				// A Straight edge discards the sampled curve and uses only the chord between its
				// end points.
				if (leftEnd.Kind == EndConditionKind.Straight)
				{
					leftPath = new LinearPath(new Point3D[2]
					{
						leftFlat.First(),
						leftFlat.Last()
					});
				}
				if (rightEnd.Kind == EndConditionKind.Straight)
				{
					rightPath = new LinearPath(new Point3D[2]
					{
						rightFlat.First(),
						rightFlat.Last()
					});
				}
				double leftLength = leftPath.Length();
				double rightLength = rightPath.Length();
				// Each span gets its own row count from its longer edge: lengths 4.2 and 3.6 with
				// a step of 1 give 5 rows.
				double lengthDivisions = Math.Ceiling(Math.Max(leftLength, rightLength) / lengthStep);
				List<List<Point3D>> grid = new List<List<Point3D>>();
				double leftRise = leftPoints[k + 1].Z - leftPoints[k].Z;
				double rightRise = rightPoints[k + 1].Z - rightPoints[k].Z;
				// Projecting the span's end point gives the path parameter where the edge ends,
				// and the rows are spread evenly from 0 up to that value.
				leftPath.Project(leftPoints[k + 1], out double leftEndParam);
				rightPath.Project(rightPoints[k + 1], out double rightEndParam);
				for (int row = 0; row <= lengthDivisions; row++)
				{
					Point3D leftPoint = leftPath.PointAt(leftEndParam * row / lengthDivisions);
					Point3D rightPoint = rightPath.PointAt(rightEndParam * row / lengthDivisions);
					// Height does not come from the path: it rises linearly from the start
					// corner's Z to the end corner's Z, row by row.
					leftPoint = new Point3D(leftPoint.X, leftPoint.Y, leftPoints[k].Z + leftRise * row / lengthDivisions);
					rightPoint = new Point3D(rightPoint.X, rightPoint.Y, rightPoints[k].Z + rightRise * row / lengthDivisions);
					// Each row is a straight line between the two edges, split into widthDivisions
					// + 1 points, so the grid is indexed grid[row][column].
					Line line = new Line(leftPoint, rightPoint);
					List<Point3D> gridRow = new List<Point3D>();
					grid.Add(gridRow);
					for (int column = 0; column <= widthDivisions; column++)
					{
						gridRow.Add(line.PointAt(line.Length() * column / widthDivisions));
					}
				}
				for (int column = 0; column < widthDivisions; column++)
				{
					for (int row = 0; row < lengthDivisions; row++)
					{
						// The cell's outline walks the four corners and repeats the first one to
						// close the loop.
						List<Point3D> corners = new List<Point3D>
						{
							grid[row][column],
							grid[row][column + 1],
							grid[row + 1][column + 1],
							grid[row + 1][column],
							grid[row][column]
						};
						ICurve basisCurve = new LinearPath(new List<Point3D>(from point in corners
							select new Point3D(point.X, point.Y, 0.0)));
						Region region = new Region(basisCurve);
						Mesh mesh = null;
						try
						{
							// The flat region is meshed, and heights are copied onto the vertices
							// only when their count equals the four corners, which assumes the
							// same vertex order. Any failure is swallowed, leaving mesh null or
							// flat.
							mesh = region.ConvertToMesh(0.1, (Mesh.natureType)5);
							if (mesh.Vertices.Count() == corners.Count - 1)
							{
								for (int vertex = 0; vertex < mesh.Vertices.Count(); vertex++)
								{
									mesh.Vertices[vertex].Z = corners[vertex].Z;
								}
							}
						}
						catch
						{
						}
						// The closing repeat is dropped, so only the four distinct corners are
						// stored.
						SweepRegions.Add((region, mesh, corners.Take(corners.Count - 1).ToArray()));
					}
				}
			}
			if (!IsValidated)
			{
				// The plane is built through the first rung and the next left point.
				// AngleTolerance is then 90° minus the tilt of the plane's normal from XY in
				// degrees: a level strip (normal at 90°) gives 0, and a normal at 60° gives 30.
				Plane plane = new Plane(leftPoints[0], rightPoints[0], leftPoints[1]);
				AngleTolerance = Math.Abs(90.0 - Math.Abs(plane.AxisZ.AngleFromXY * 180.0 / Math.PI));
				Segments = new List<(LoadCaseElement, double, bool)>();
				HatchPattern = EvaluateQuery(source, new CalcerKey[] { IPlaceholder.ItemsField });
				if (HatchPattern != null)
				{
					double scale = 0.0;
					if (HatchPattern != null)
					{
						scale = EvaluateQuery(HatchPattern, new CalcerKey[] { ArgSet.WidthProperty });
					}
					PatternOffset = EvaluateQuery(HatchPattern, new CalcerKey[] { ArgSet.SortOrderProperty });
					OrientationResult pattern = EvaluateQuery(HatchPattern, new CalcerKey[] { ArgSet.ScaleProperty });
					Bounds bounds = EvaluateQuery(HatchPattern, new CalcerKey[] { ArgSet.SectionProperty });
					bool flag = EvaluateQuery(HatchPattern, new CalcerKey[] { ArgSet.IsActiveProperty });
					if (bounds != null)
					{
						// Only results that have a unit are kept, and the last argument tells
						// CreateResults whether the pattern's orientation is horizontal.
						Segments.AddRange(from anchor in bounds.CreateResults(command, scale, flag, this, pattern.Value == Orientation2.Horizontal, AngleTolerance, false)
							where anchor.GetUnit() != null
							select (anchor.GetUnit(), anchor.GetAmount(), true));
					}
				}
				// Faces are created only on this path, so on unusable input Faces and Sections
				// stay null.
				BuildRegions();
			}
		}
		catch (Exception ex)
		{
			// Any exception above marks the builder as unusable and attaches the message to the
			// source item.
			IsValidated = true;
			GetOwnerModel().Model.Diagnostics.AddItemMessage(source, ex.Message);
		}
		// IsValidProfile returns true whenever the input is flagged or has missing points, and in
		// that case the message is added both to the error list and to the source item.
		if (IsValidProfile())
		{
			GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995005172));
			GetOwnerModel().Model.Diagnostics.AddItemMessage(source, StringDecoder.GetString(995005172));
		}
	}

	/// <summary>
	/// Returns the list the builder holds, not a copy, so changes made by a caller affect this
	/// builder.
	/// </summary>
	internal List<Point3D> GetLeftPoints()
	{
		return leftPoints;
	}

	internal List<Point3D> GetRightPoints()
	{
		return rightPoints;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetLabel()
	{
		// The label is built from optional parts: the label, material name, hatch name and pitch.
		// Pitch is rounded to four places, so 0.123456 shows as 0.1235.
		string text = string.Empty;
		if (Label != string.Empty)
		{
			text = text + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
		}
		if (MaterialInfo != null)
		{
			text = text + StringDecoder.GetString(995004496) + MaterialInfo.GetName() + StringDecoder.GetString(994830606);
		}
		if (HatchPattern != null)
		{
			text = text + StringDecoder.GetString(995005093) + HatchPattern.ReadName() + StringDecoder.GetString(994830606);
		}
		if (Pitch > 0.0)
		{
			text = text + StringDecoder.GetString(995004512) + Math.Round(Pitch, 4).ToString() + StringDecoder.GetString(995004060);
		}
		if (text != string.Empty)
		{
			// When anything was added, the last two characters of the assembled text are removed.
			text = text.Remove(text.Length - 2, 2);
		}
		return text;
	}

	private Point3D ToPoint3D(Point2D point)
	{
		return new Point3D(point.X, point.Y, 0.0);
	}

	/// <summary>
	/// The result stays at the start point's radius but is turned toward the end direction, with
	/// the start weighted 2.2 to 1; the /3.2 does not change the Atan2 result. With a start at 0°
	/// and an end at 90°, the angle is atan(1/2.2), about 24.4°.
	/// </summary>
	private Point2D BlendPoint(Point2D center, Point3D start, Point3D end)
	{
		double radius = center.DistanceTo(start);
		double startAngle = Math.Atan2(start.Y - center.Y, start.X - center.X);
		double endAngle = Math.Atan2(end.Y - center.Y, end.X - center.X);
		double angle = Math.Atan2((Math.Sin(startAngle) * 2.2 + Math.Sin(endAngle)) / 3.2, (Math.Cos(startAngle) * 2.2 + Math.Cos(endAngle)) / 3.2);
		return new Point2D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
	}

	/// <summary>
	/// Each pair of consecutive control points is projected onto the curve, and 11 evenly spaced
	/// parameters between the two projections are sampled. Four points yield up to 33 samples
	/// before near-duplicates are skipped.
	/// </summary>
	private LinearPath SampleCurve(Point3D[] points, ICurve curve)
	{
		List<Point3D> list = new List<Point3D>();
		int steps = 10;
		for (int i = 0; i < points.Length - 1; i++)
		{
			curve.Project(points[i], out double start);
			curve.Project(points[i + 1], out double end);
			for (int j = 0; j <= steps; j++)
			{
				double t = start + j * (end - start) / steps;
				AddDistinct(list, curve.PointAt(t), 0.1);
			}
		}
		return new LinearPath(list);
	}

	/// <summary>
	/// A point is checked only against the last one kept; it is skipped when it lies within the
	/// tolerance of that point, or when that last entry is null.
	/// </summary>
	private void AddDistinct(List<Point3D> points, Point3D point, double tolerance)
	{
		if (points.Count != 0)
		{
			Point3D last = points.Last();
			if (last is null || AnnotationToolCommand.AreEqual3D(last, point, tolerance))
			{
				return;
			}
		}
		points.Add(point);
	}

	/// <summary>
	/// Returns false only when the input is not flagged, there are at least two rungs, and neither
	/// chain holds a null; every other case returns true.
	/// </summary>
	internal bool IsValidProfile()
	{
		if (!IsValidated && rightPoints.Count >= 2)
		{
			if (!leftPoints.Where((Point3D b) => b == null).Any())
			{
				return rightPoints.Where((Point3D b) => b == (Point3D)null).Any();
			}
			return true;
		}
		return true;
	}

	internal void BuildRegions()
	{
		// One face is made per grid cell from its four corners, all with the same material and
		// label text; Sections is only reset here.
		Faces = new List<DynamicValue>();
		Sections = new List<ConnectionNode>();
		foreach ((Region, Mesh, Point3D[]) region in SweepRegions)
		{
			DynamicValue face = new DynamicValue(GetSource(), GetFallback(), PrimaryKey, null, (EntityRecord)MaterialInfo, GetOwnerModel(), StringDecoder.GetString(995005153), region.Item3, 0.0, null);
			Faces.Add(face);
		}
	}

	/// <summary>
	/// Compares the coordinates exactly, with no tolerance, so points that differ only by rounding
	/// count as different.
	/// </summary>
	internal bool ArePointsEqual(Point3D b, Point3D e)
	{
		if (b.X == e.X && b.Y == e.Y)
		{
			return b.Z == e.Z;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IEnumerable<Point3D> GetSamplePoints()
	{
		// Returns the corners of every cell in turn, so grid points shared by neighbouring cells
		// appear more than once.
		return SweepRegions.SelectMany(((Region, Mesh, Point3D[]) b) => b.Item3);
	}
}
