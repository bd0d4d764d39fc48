/*
 * Draws a point and a block marker at one XYZ position, plus an optional label built from the
 * selection's text parts. The constructor folds all seven inputs into HashCode, and Equals
 * compares the same seven after the base check. ClassifyItems uses a single group 0. On first
 * build it creates the point and marker; later it reuses the existing entities and recolors all of
 * them through GetMarkerColor.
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

internal sealed class PointMarker : EntityBase2
{
	public PointMarker(object owner, AnalysisContext context, double x, double y, double z, BracingKind firstKind, BracingKind secondKind, bool isActive, bool isHighlighted, BuildContext2 buildContext)
		: base(1, new[] { owner }, context, null, buildContext)
	{
		this.isHighlighted = isHighlighted; this.isActive = isActive; this.x = x; this.y = y; this.z = z; this.firstKind = firstKind; this.secondKind = secondKind;
		HashCode = (HashCode * 23) + isHighlighted.GetHashCode(); HashCode = (HashCode * 23) + isActive.GetHashCode(); HashCode = (HashCode * 23) + x.GetHashCode(); HashCode = (HashCode * 23) + y.GetHashCode();
		HashCode = (HashCode * 23) + z.GetHashCode(); HashCode = (HashCode * 23) + firstKind.GetHashCode(); HashCode = (HashCode * 23) + secondKind.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}
		PointMarker other = obj as PointMarker;
		return ((other != null) && (isHighlighted == other.isHighlighted) && (isActive == other.isActive) && (x == other.x) && (y == other.y) && (z == other.z) && (firstKind == other.firstKind) &&
			(secondKind == other.secondKind));
	}
	internal override System.ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>> ClassifyItems(ViewDisplayState viewState,
		RegionBuilder2 regionBuilder)
	{
		List<Entity> markerEntities = new List<Entity>();
		Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>();
		entityGroups[0] = markerEntities;
		Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
		List<Label> labels = new List<Label>();
		labelGroups[0] = labels;
		System.ValueTuple<bool, System.Drawing.Color, string[]> selection = viewState.GetMasterSelectObject().CollectAppearance(viewState, Arguments[0], regionBuilder, Parameter);
		if (!selection.Item1)
		{
			// A false first tuple item means nothing is drawn; empty groups are still passed on.
			return UpdateCollections(entityGroups, labelGroups);
		}
		if (!GetEntities().Any())
		{
			Point point = new Point(x, y, z);
			// Highlighted copies carry no EntityData link to Arguments[0], for both the point and
			// the marker.
			if (!isHighlighted)
			{
				point.EntityData = Arguments[0];
			}
			markerEntities.Add(point);
			BlockReference marker = new BlockReference(AnalysisDrawing.DoubleBarBlock);
			marker.InsertionPoint = new Point3D(x, y, z);
			marker.ColorMethod = colorMethodType.byEntity;
			marker.Color = GetMarkerColor(selection.Item2);
			if (!isHighlighted)
			{
				marker.EntityData = Arguments[0];
			}
			markerEntities.Add(marker);
		}
		else
		{
			markerEntities.AddRange(GetEntities());
			System.Drawing.Color markerColor = GetMarkerColor(selection.Item2);
			// Every reused entity, the point included, takes the marker color, so a new selection
			// color applies without rebuilding.
			foreach (Entity entity in markerEntities)
			{
				if (markerColor != entity.Color)
				{
					entity.Color = markerColor;
				}
			}
		}
		string labelText = string.Empty;
		if ((selection.Item3 != null) && (selection.Item3.Length != 0))
		{
			// Parts are joined with the separator between them, never before the first.
			foreach (string part in selection.Item3)
			{
				if (labelText != string.Empty)
				{
					labelText += StringDecoder.GetString(994830606);
				}
				labelText += part;
			}
		}
		// The label is centered on the mean vertex position of group 0 and uses the view's font
		// size unscaled, unlike the length-scaled size for dimensioned lines.
		if ((selection.Item3 != null) && (selection.Item3.Length != 0) && entityGroups[0].Any())
		{
			double centerX = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.X)).Average();
			double centerY = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.Y)).Average();
			double centerZ = entityGroups[0].SelectMany(entity => (entity.Vertices == null) ? new double[0] : entity.Vertices.Select(vertex => vertex.Z)).Average();
			TextOnly textLabel = CreateTextLabel(new Point3D(centerX, centerY, centerZ), labelText, System.Drawing.Color.Red, (float)viewState.GetFontSize());
			textLabel.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
			labels.Add(textLabel);
		}
		return UpdateCollections(entityGroups, labelGroups);
	}
	private System.Drawing.Color GetMarkerColor(System.Drawing.Color color)
	{
		// Highlight overrides any supplied color with pale yellow; with no supplied color, active
		// gives opaque orange-red (255, 55, 0) and inactive light cyan.
		if ((color == System.Drawing.Color.Empty) || isHighlighted)
		{
			if (isHighlighted)
			{
				color = System.Drawing.Color.FromArgb(255, 230, 128);
			}
			else if (isActive)
			{
				color = System.Drawing.Color.FromArgb(255, 255, 55, 0);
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
	private double x;
	private double y;
	private double z;
	private BracingKind firstKind;
	private BracingKind secondKind;
}
