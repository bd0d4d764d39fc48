/*
 * Builds the drawable entities and label for a dimensioned line between the first two chain
 * points, with an optional parallel offset line and optional segment lines. The constructor stores
 * every display input and folds each into HashCode, and Equals compares the same ten values.
 * ClassifyItems gets visibility, color and label text from the view's master select object. It
 * then either creates entities in three layer groups or reuses those already held, and passes the
 * groups and any label to UpdateCollections. GetLineColor falls back to a state color when no
 * color is supplied.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using App.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Graphics;
using devDept.Geometry;

internal sealed class DimensionedLines : EntityBase2
{
	/// <summary>
	/// Points must yield at least two points, since ClassifyItems reads Points[0] and Points[1]; an
	/// empty segment set draws no segment lines and therefore no label.
	/// </summary>
	public DimensionedLines(object owner, AnalysisContext context, IEnumerable<Point3D> points, IEnumerable<Segment2D> segments, 
		bool isActive, bool isHighlighted, double elevation, bool hideSegments, bool isValid, double dimensionA, double dimensionB, bool showOffsetLine, BuildContext2 buildContext) : base(1, new[] { owner }, context, null, buildContext)
	{
		this.isHighlighted = isHighlighted; this.isActive = isActive; this.elevation = elevation; this.hideSegments = hideSegments; pointChain = new PointChain(points, false); segmentSet = new SegmentSet(segments); this.isValid = isValid; this.dimensionA = dimensionA; this.dimensionB = dimensionB; this.showOffsetLine = showOffsetLine;
		// Each field is folded in with the multiply-by-23 pattern, and the list matches the fields
		// Equals compares; a field added to one must be added to the other, or equal instances
		// could hash differently.
		HashCode = (HashCode * 23) + pointChain.GetHashCode(); HashCode = (HashCode * 23) + segmentSet.GetHashCode(); HashCode = (HashCode * 23) + isHighlighted.GetHashCode(); HashCode = (HashCode * 23) + isActive.GetHashCode();
		HashCode = (HashCode * 23) + elevation.GetHashCode(); HashCode = (HashCode * 23) + hideSegments.GetHashCode(); HashCode = (HashCode * 23) + isValid.GetHashCode(); HashCode = (HashCode * 23) + dimensionA.GetHashCode();
		HashCode = (HashCode * 23) + dimensionB.GetHashCode(); HashCode = (HashCode * 23) + showOffsetLine.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}
		DimensionedLines other = obj as DimensionedLines;
		return ((other != null) && (pointChain == other.pointChain) && (segmentSet == other.segmentSet) && (isHighlighted == other.isHighlighted) && (isActive == other.isActive) && (isValid == other.isValid) && (showOffsetLine == other.showOffsetLine) &&
			(elevation == other.elevation) && (dimensionA == other.dimensionA) && (dimensionB == other.dimensionB) && (hideSegments == other.hideSegments));
	}
	internal override System.ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>> ClassifyItems(ViewDisplayState viewState, 
		RegionBuilder2 regionBuilder)
	{
		List<Entity> segmentEntities = new List<Entity>();
		List<Entity> markEntities = new List<Entity>();
		List<Entity> lineEntities = new List<Entity>();
		// Keys 0, 1 and 2 are layers: segment lines, the dashed line with its angle mark, then the
		// offset and pick lines; the reuse branch reads EntitiesByLayer with the same indexes.
		Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>();
		entityGroups[0] = segmentEntities;
		entityGroups[1] = markEntities;
		entityGroups[2] = lineEntities;
		Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
		List<Label> labels = new List<Label>();
		labelGroups[0] = labels;
		System.ValueTuple<bool, System.Drawing.Color, string[]> selection = viewState.GetMasterSelectObject().CollectAppearance(viewState, Arguments[0], regionBuilder, Parameter);
		// When the first tuple item is false nothing is drawn, but the empty groups still go
		// through UpdateCollections.
		if (!selection.Item1)
		{
			return UpdateCollections(entityGroups, labelGroups);
		}
		if (!GetEntities().Any())
		{
			double offsetX = 0, offsetY = 0;
			if (showOffsetLine)
			{
				double angle = Math.Atan2(pointChain.Points[1].Y - pointChain.Points[0].Y, pointChain.Points[1].X - pointChain.Points[0].X);
				double offsetDistance = 20;
				// (-sin, cos) times 20 is the left-hand normal, flipped to the right-hand side for
				// angles above zero. Example: (0,0) to (10,0) gives angle 0 and offset (0, 20);
				// (0,0) to (0,10) gives π/2, offset (-20, 0), flipped to (20, 0).
				offsetX = -Math.Sin(angle) * offsetDistance; offsetY = Math.Cos(angle) * offsetDistance;
				if (angle > 0)
				{
					offsetX = -offsetX; offsetY = -offsetY;
				}
				// Both ends are offset in the same direction, so the offset line runs parallel to the
				// dimensioned line.
				Line offsetLine = new Line(new Point3D(offsetX + pointChain.Points[0].X, offsetY + pointChain.Points[0].Y, elevation + 50), new Point3D(offsetX + pointChain.Points[1].X, offsetY + pointChain.Points[1].Y, elevation + 50));
				// Highlighted copies get no EntityData, so only non-highlighted entities link back
				// to Arguments[0]; every entity built here follows this rule.
				if (!isHighlighted)
				{
					offsetLine.EntityData = Arguments[0];
				}
				offsetLine.ColorMethod = colorMethodType.byEntity;
				offsetLine.LineWeightMethod = colorMethodType.byEntity;
				offsetLine.LineWeight = 2f;
				if (isHighlighted)
				{
					offsetLine.Color = System.Drawing.Color.FromArgb(255, 230, 128);
				}
				else if (isActive)
				{
					offsetLine.Color = System.Drawing.Color.FromArgb(0, 100, 0);
				}
				else
				{
					offsetLine.Color = System.Drawing.Color.FromArgb(179, 255, 255);
				}
				lineEntities.Add(offsetLine);
			}
			Line dashedLine = new Line(new Point3D(pointChain.Points[0].X, pointChain.Points[0].Y, elevation + 50), new Point3D(pointChain.Points[1].X, pointChain.Points[1].Y, elevation + 50));
			Line pickLine = new Line(new Point3D(pointChain.Points[0].X, pointChain.Points[0].Y, elevation + 50), new Point3D(pointChain.Points[1].X, pointChain.Points[1].Y, elevation + 50));
			if (!isHighlighted)
			{
				dashedLine.EntityData = Arguments[0];
				pickLine.EntityData = Arguments[0];
			}
			System.Drawing.Color dashColor = System.Drawing.Color.FromArgb(255, 120, 120, 120);
			dashedLine.ColorMethod = colorMethodType.byEntity;
			dashedLine.LineWeightMethod = colorMethodType.byEntity;
			dashedLine.LineWeight = 1f;
			dashedLine.LineTypeMethod = colorMethodType.byEntity;
			dashedLine.LineTypeName = AnalysisDrawing.ShortDashLineType;
			dashedLine.Color = dashColor;
			pickLine.ColorMethod = colorMethodType.byEntity;
			pickLine.LineWeightMethod = colorMethodType.byEntity;
			pickLine.LineWeight = 6f;
			// Alpha 0 makes this 6-weight line invisible while it still lies over the dashed line
			// and carries EntityData when not highlighted.
			pickLine.Color = System.Drawing.Color.FromArgb(0, 0, 0, 255);
			Point3D midPoint = dashedLine.MidPoint;
			double lineAngle = dashedLine.Tangent.AngleInXY;
			// The block is placed at the origin, rotated about Z to the line's XY angle and only
			// then moved to the midpoint; translating first would swing it around the world
			// origin.
			BlockReference angleMark = new BlockReference(AnalysisDrawing.AngleMarkBlock);
			angleMark.InsertionPoint = new Point3D(0, 0, 0);
			angleMark.Rotate(lineAngle, Vector3D.AxisZ);
			angleMark.Translate(midPoint.X, midPoint.Y, midPoint.Z + elevation);
			angleMark.ColorMethod = colorMethodType.byEntity;
			angleMark.Color = System.Drawing.Color.Black;
			markEntities.Add(angleMark);
			markEntities.Add(dashedLine);
			lineEntities.Add(pickLine);
			// Segment lines appear only for active instances with hideSegments false, raised to
			// elevation + 200, above the lines at elevation + 50.
			if (!hideSegments && isActive)
			{
				foreach (Segment2D segment in segmentSet.Segments)
				{
					Line segmentLine = new Line(segment);
					segmentLine.Translate(0, 0, elevation + 200);
					if (!isHighlighted)
					{
						segmentLine.EntityData = Arguments[0];
					}
					segmentLine.ColorMethod = colorMethodType.byEntity;
					segmentLine.LineWeightMethod = colorMethodType.byEntity;
					segmentLine.LineWeight = 3f;
					if (isHighlighted)
					{
						segmentLine.Color = System.Drawing.Color.FromArgb(255, 230, 128);
					}
					else if (isActive)
					{
						if (!isValid)
						{
							segmentLine.Color = System.Drawing.Color.FromArgb(0, 0, 0);
						}
						else
						{
							segmentLine.Color = System.Drawing.Color.FromArgb(0, 100, 0);
						}
					}
					else
					{
						segmentLine.Color = System.Drawing.Color.FromArgb(179, 255, 255);
					}
					// GetLineColor settles the kept color: the supplied selection color when set
					// and not highlighted, otherwise the same state color as chosen above.
					segmentLine.Color = GetLineColor(selection.Item2);
					segmentEntities.Add(segmentLine);
				}
			}
		}
		else
		{
			// Reuse path: groups are refilled from the stored layers and only group 0 is
			// recolored, so the dashed line, mark and offset line keep their colors.
			segmentEntities.AddRange(EntitiesByLayer[0]);
			markEntities.AddRange(EntitiesByLayer[1]);
			lineEntities.AddRange(EntitiesByLayer[2]);
			System.Drawing.Color lineColor = GetLineColor(selection.Item2);
			foreach (Entity entity in segmentEntities)
			{
				if (lineColor != entity.Color)
				{
					entity.Color = lineColor;
				}
			}
		}
		string labelText = string.Empty;
		// Parts are joined with a separator between consecutive parts, not before the first: A and
		// B give A, separator, B.
		if ((selection.Item3 != null) && (selection.Item3.Length != 0))
		{
			foreach (string part in selection.Item3)
			{
				if (labelText != string.Empty)
				{
					labelText += StringDecoder.GetString(994830606);
				}
				labelText += part;
			}
		}
		// Group 0 must hold segment entities, because the Average calls below need values.
		if ((selection.Item3 != null) && (selection.Item3.Length != 0) && entityGroups[0].Any())
		{
			// When GetIsModified is true, size scales with line length over the default scale,
			// clamped between half and all of the font size. With font 12 and scale 100: length 50
			// gives 6, 20 gives 2.4 raised to 6, 300 gives 36 capped at 12.
			float labelSize = viewState.GetFontSize(); if (viewState.GetIsModified()) { double length = pointChain.Points[0].DistanceTo(pointChain.Points[1]); labelSize = (float)(viewState.GetFontSize() * length / viewState.GetDefaultScale()); if (labelSize > viewState.GetFontSize()) { labelSize = (float)viewState.GetFontSize(); } if (labelSize < viewState.GetFontSize() / 2d) { labelSize = (float)(viewState.GetFontSize() / 2d); } }
			// The label sits at the mean of all segment vertex coordinates; entities with null
			// Vertices add nothing.
			double centerX = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.X)).Average();
			double centerY = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.Y)).Average();
			double centerZ = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.Z)).Average();
			TextOnly textLabel = CreateTextLabel(new Point3D(centerX, centerY, centerZ), labelText, System.Drawing.Color.Red, labelSize);
			textLabel.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
			labels.Add(textLabel);
		}
		return UpdateCollections(entityGroups, labelGroups);
	}
	private System.Drawing.Color GetLineColor(System.Drawing.Color color)
	{
		// Highlight overrides any supplied color with pale yellow; with no supplied color, active
		// and invalid gives black, active and valid dark green, and inactive light cyan.
		if ((color == System.Drawing.Color.Empty) || isHighlighted)
		{
			if (isHighlighted)
			{
				color = System.Drawing.Color.FromArgb(255, 230, 128);
			}
			else if (isActive)
			{
				if (!isValid)
				{
					color = System.Drawing.Color.FromArgb(0, 0, 0);
				}
				else
				{
					color = System.Drawing.Color.FromArgb(0, 100, 0);
				}
			}
			else
			{
				color = System.Drawing.Color.FromArgb(179, 255, 255);
			}
		}
		return color;
	}
	private bool isActive;
	private bool isHighlighted;
	private bool hideSegments;
	private double elevation;
	private PointChain pointChain;
	private SegmentSet segmentSet;
	private bool isValid;
	private double dimensionA;
	private double dimensionB;
	private bool showOffsetLine;
}
