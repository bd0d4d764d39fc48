/*
 * Builds a structural member from a hatch by reading its referenced sheet and tolerance, taking a
 * line colour only when a sheet is found, and resolving each hatch node to a 3D position. Each
 * position is also stored with its source node in WeightedPoints. Exceptions are caught and
 * attached to the hatch as item messages. IsValidated marks a set with a null point or fewer than
 * three points. Null, short or duplicate point sets also add an error to the model diagnostics.
 * Later callers read the points, their Z range and a label built from Label and the sheet name.
 */
using Dialogs;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

internal sealed class PointSetEntity : StructuralMember
{
	private List<Point3D> points;

	internal double Depth;

	internal double Height;

	internal DesignSheet Layer;

	internal double Tolerance;

	internal Color? Color;

	internal Region PrimaryRegion;

	internal Region SecondaryRegion;

	internal Region TertiaryRegion;

	internal List<ValueTuple<double, double, double, double>> Bounds;

	internal double Thickness;

	internal PointSetEntity(AnnotationToolCommand command, ICalcerHost host, HatchEntity hatch, HatchEntity parentHatch, FrameAnalysis analysis) : base(command, host, analysis, hatch, parentHatch, StringDecoder.GetString(995005655), null)
	{
		try
		{
			this.Layer = this.EvaluateQuery(hatch, new CalcerKey[]
			{
				HatchEntity.ReferenceLiteral
			});
			this.Tolerance = this.EvaluateQuery(hatch, new CalcerKey[]
			{
				HatchEntity.ToleranceLiteral
			});
			// Tolerances below 10 are raised to 10, so 4 becomes 10 while 25 stays.
			bool flag = this.Tolerance < 10.0;
			if (flag)
			{
				this.Tolerance = 10.0;
			}
			// Colour is read only when a sheet reference resolved; otherwise Color keeps its
			// default null.
			bool flag2 = this.Layer != null;
			if (flag2)
			{
				ValueTuple<bool, byte, byte, byte, byte>? argb = this.EvaluateQuery(hatch, new CalcerKey[]
				{
					CalcerKeys2.LineColorKey
				});
				// The first tuple item acts as a has-colour flag, and the other four bytes go to
				// FromArgb as alpha, red, green and blue.
				bool flag3 = argb.HasValue && argb.Value.Item1;
				if (flag3)
				{
					this.Color = new Color?(System.Windows.Media.Color.FromArgb(argb.Value.Item2, argb.Value.Item3, argb.Value.Item4, argb.Value.Item5));
				}
				else
				{
					this.Color = null;
				}
			}
			this.points = new List<Point3D>();
			foreach (PlacementCalcer node in hatch.Nodes)
			{
				this.points.Add(analysis.GetNodePosition(node, this.GetOwnerModel().Model.UseAltAxis, 0, null));
				// Last is the point just added, so each position is paired with its own node.
				this.WeightedPoints.Add(new ValueTuple<Point3D, PlacementCalcer>(this.points.Last<Point3D>(), node));
			}
			int x = this.points.Count<Point3D>();
			// Set when any node resolved to null or there are fewer than three nodes, for example
			// two nodes.
			this.IsValidated = this.points.Any((Point3D pt) => pt == null) || x < 3;
		}
		catch (Exception ex)
		{
			this.IsValidated = true;
			this.GetOwnerModel().Model.Diagnostics.AddItemMessage(hatch, ex.Message);
		}
		// Runs even after a caught exception; duplicates are checked with a distance argument of
		// 1.0.
		bool flag7 = this.HasNullPoints() || AnnotationToolCommand.HasDuplicatePoints(this.points, 1.0);
		if (flag7)
		{
			// The same message goes to the general error list and to the hatch's own messages.
			this.GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995005576));
			this.GetOwnerModel().Model.Diagnostics.AddItemMessage(hatch, StringDecoder.GetString(995005576));
		}
	}

	internal override IEnumerable<Point3D> GetSamplePoints()
	{
		return base.GetSamplePoints();
	}

	internal List<Point3D> GetPoints()
	{
		return this.points;
	}

	internal double GetMinZ()
	{
		// LINQ Min and Max throw on an empty list, so these need at least one point.
		return Enumerable.Min<Point3D>(this.points, (Func<Point3D, double>)((Point3D pt) => pt.Z));
	}

	internal double GetMaxZ()
	{
		return Enumerable.Max<Point3D>(this.points, (Func<Point3D, double>)((Point3D pt) => pt.Z));
	}

	public override string GetLabel()
	{
		string text = string.Empty;
		// Each present part is wrapped in its decoded prefix and suffix, and the last two
		// characters of any non-empty result are then cut.
		bool flag = this.Label != string.Empty;
		if (flag)
		{
			text = text + StringDecoder.GetString(995004101) + this.Label + StringDecoder.GetString(995004124);
		}
		bool flag2 = this.Layer != null;
		if (flag2)
		{
			text = text + StringDecoder.GetString(995004416) + this.Layer.ReadName() + StringDecoder.GetString(994830606);
		}
		bool flag3 = !string.Equals(text, string.Empty);
		if (flag3)
		{
			text = text.Remove(text.Length - 2, 2);
		}
		return text;
	}

	internal bool HasNullPoints()
	{
		// Unlike IsInvalid, this also scans the list for null points.
		return this.IsValidated || this.points.Count < 3 || Enumerable.Any<Point3D>(this.points, (Point3D pt) => pt == null);
	}

	internal bool IsInvalid()
	{
		return this.IsValidated || this.points.Count < 3;
	}

	internal DesignSheet GetLayer()
	{
		return this.Layer;
	}

	internal void SetLayer(DesignSheet b)
	{
		this.Layer = b;
	}
}
