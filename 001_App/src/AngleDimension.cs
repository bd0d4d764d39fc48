/*
 * Builds a red overlay for a measured line in a view: an axis through a point at a given
 * direction, a perpendicular tick and a dot at each station along it, and a rounded distance label
 * between each pair of neighbouring stations. The constructor mixes every input into the hash
 * code, and Equals compares the same values, so two instances built from identical inputs compare
 * equal. ClassifyItems creates the entities only when GetEntities returns none; otherwise it
 * reuses the entities held for layer 0.
 */
using System;

using System.Linq;

using System.Drawing;
using devDept.Geometry;
using devDept.Eyeshot.Labels;

using System.Collections.Generic;
using devDept.Eyeshot.Entities;

using Mesh = devDept.Eyeshot.Entities.Mesh;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed class AngleDimension : EntityBase2
{
	private readonly bool firstFlag;

	private readonly bool secondFlag;

	private readonly bool thirdFlag;

	private readonly bool isHighlighted;

	private readonly double originX;

	private readonly double originY;

	private readonly double angle;

	private readonly List<double> stations;

	public AngleDimension(object source, AnalysisContext context, bool first, bool second, bool third, bool highlighted, double x, double y, double direction, List<double> offsets)
		: base(1, new object[1] { source }, context, null, null)
	{
		firstFlag = first;
		secondFlag = second;
		thirdFlag = third;
		isHighlighted = highlighted;
		originX = x;
		originY = y;
		angle = direction;
		stations = offsets;
		// Each value is mixed in with a multiply-by-23 step. Stations are mixed in list order, so
		// the same offsets in another order give a different hash.
		HashCode = HashCode * 23 + first.GetHashCode();
		HashCode = HashCode * 23 + second.GetHashCode();
		HashCode = HashCode * 23 + third.GetHashCode();
		HashCode = HashCode * 23 + highlighted.GetHashCode();
		HashCode = HashCode * 23 + x.GetHashCode();
		HashCode = HashCode * 23 + y.GetHashCode();
		HashCode = HashCode * 23 + direction.GetHashCode();
		foreach (double item in offsets)
		{
			HashCode = HashCode * 23 + item.GetHashCode();
		}
	}

	public override bool Equals(object obj)
	{
		// The base comparison runs first, so a mismatch there ends the check before any field is
		// read.
		if (!base.Equals(obj))
		{
			return false;
		}
		if (!(obj is AngleDimension other))
		{
			return false;
		}
		if (originX == other.originX && originY == other.originY && angle == other.angle && stations.SequenceEqual(other.stations) && firstFlag == other.firstFlag && secondFlag == other.secondFlag && thirdFlag == other.thirdFlag)
		{
			return isHighlighted == other.isHighlighted;
		}
		return false;
	}

	internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
	{
		List<Entity> list = new List<Entity>();
		Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>
		{
			[0] = list
		};
		List<Label> labels = new List<Label>();
		Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
		labelGroups[0] = labels;
		// When the master selection object reports no appearance for the source, both groups are
		// returned empty and nothing is drawn.
		if (!state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter).Item1)
		{
			return UpdateCollections(entityGroups, labelGroups);
		}
		if (!GetEntities().Any())
		{
			// The axis has unit length, so PointAt(t) lands t units from the origin along the
			// direction, and each station value acts as a distance along the axis.
			Segment2D axis = new Segment2D(originX, originY, originX + Math.Cos(angle), originY + Math.Sin(angle));
			Line line = null;
			// With two or more stations, the line spans them with 20 extra at each end, so
			// stations {0, 500} give a line from -20 to 520 along the axis. Otherwise a fixed span
			// from -100 to 100 is drawn.
			if (stations.Count >= 2)
			{
				double start = stations.First() - 20.0;
				double end = stations.Last() + 20.0;
				Point2D startPoint = axis.PointAt(start);
				Point2D endPoint = axis.PointAt(end);
				line = new Line(startPoint.X, startPoint.Y, 200.0, endPoint.X, endPoint.Y, 200.0);
			}
			else
			{
				Point2D startPoint = axis.PointAt(-100.0);
				Point2D endPoint = axis.PointAt(100.0);
				line = new Line(startPoint.X, startPoint.Y, 200.0, endPoint.X, endPoint.Y, 200.0);
			}
			line.EntityData = Arguments[0];
			((Entity)line).ColorMethod = colorMethodType.byLayer;
			((Entity)line).LineWeightMethod = colorMethodType.byLayer;
			((Entity)line).LineWeight = 2f;
			((Entity)line).Color = Color.FromArgb(200, 255, 0, 0);
			list.Add((Entity)(object)line);
			foreach (double item in stations)
			{
				Point2D stationPoint = axis.PointAt(item);
				// The offset (-sin, cos) is the axis normal, so each tick crosses the axis at a
				// right angle and reaches 20 to either side of its station.
				Line tick = new Line(stationPoint.X - Math.Sin(angle) * 20.0, stationPoint.Y + Math.Cos(angle) * 20.0, 200.0, stationPoint.X + Math.Sin(angle) * 20.0, stationPoint.Y - Math.Cos(angle) * 20.0, 200.0);
				tick.EntityData = Arguments[0];
				((Entity)tick).ColorMethod = colorMethodType.byLayer;
				((Entity)tick).LineWeightMethod = colorMethodType.byLayer;
				((Entity)tick).LineWeight = 2f;
				((Entity)tick).Color = Color.FromArgb(200, 255, 0, 0);
				list.Add((Entity)(object)tick);
			}
			foreach (double item2 in stations)
			{
				Point2D dotPoint = axis.PointAt(item2);
				// Each dot is a radius-5 circle turned into a mesh and lifted to z 300, above the
				// lines drawn at z 200.
				Mesh mesh = Region.CreateCircle(dotPoint.X, dotPoint.Y, 5.0).ConvertToMesh(1.0, (Mesh.natureType)5);
				((Entity)mesh).Translate(0.0, 0.0, 300.0);
				mesh.EntityData = Arguments[0];
				((Entity)mesh).ColorMethod = colorMethodType.byLayer;
				((Entity)mesh).LineWeightMethod = colorMethodType.byLayer;
				((Entity)mesh).LineWeight = 2f;
				((Entity)mesh).Color = Color.FromArgb(200, 255, 0, 0);
				list.Add((Entity)(object)mesh);
			}
			// Folds the direction into (-π/2, π/2] so the labels never read upside down. An angle
			// of 2.5 becomes about -0.64, and -π/2 becomes π/2.
			double rotation = angle;
			if (rotation <= -1.5707963267948966)
			{
				rotation += Math.PI;
			}
			if (rotation > 1.5707963267948966)
			{
				rotation -= Math.PI;
			}
			// Runs once per neighbouring pair, so fewer than two stations produce no labels.
			for (int index = 0; index < stations.Count - 1; index++)
			{
				Point2D fromPoint = axis.PointAt(stations[index]);
				Point2D toPoint = axis.PointAt(stations[index + 1]);
				Point2D midPoint = axis.PointAt((stations[index] + stations[index + 1]) / 2.0);
				// The label is the gap between the pair divided by 100 and rounded to three
				// places, so stations 0 and 1234.56 give 12.346.
				string text = Math.Round(fromPoint.DistanceTo(toPoint) / 100.0, 3).ToString();
				Text distanceText = new Text(midPoint.X, midPoint.Y, 300.0, text, 20.0, (Text.alignmentType)1);
				((Entity)distanceText).Rotate(rotation, Vector3D.AxisZ, new Point3D(midPoint.X, midPoint.Y));
				distanceText.EntityData = Arguments[0];
				((Entity)distanceText).ColorMethod = colorMethodType.byLayer;
				((Entity)distanceText).LineWeightMethod = colorMethodType.byLayer;
				((Entity)distanceText).LineWeight = 2f;
				((Entity)distanceText).Color = Color.FromArgb(200, 255, 0, 0);
				list.Add((Entity)(object)distanceText);
			}
		}
		else
		{
			list.AddRange(EntitiesByLayer[0]);
		}
		return UpdateCollections(entityGroups, labelGroups);
	}

	/// <summary>
	/// Returns the given color unless it is Color.Empty. In that case it picks one of two
	/// semi-transparent colors according to the highlight flag.
	/// </summary>
	private Color ResolveColor(Color color)
	{
		if (color == Color.Empty)
		{
			if (isHighlighted)
			{
				color = Color.FromArgb(150, 220, 225, 0);
			}
			else
			{
				color = Color.FromArgb(150, 0, 100, 0);
			}
		}
		return color;
	}
}
