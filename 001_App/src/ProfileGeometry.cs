/*
 * Holds the display inputs for a profile built from a point chain: fill, edge, highlight, active
 * and closed flags and an elevation, with groupKey passed to the base. The constructor folds the
 * same seven values into eoc that Equals compares after the base check.
 */
using System;
using System.Collections.Generic;
using App.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Graphics;
using devDept.Geometry;

internal sealed class ProfileGeometry : EntityBase2
{
	public ProfileGeometry(object owner, AnalysisContext context, IEnumerable<Point3D> points, bool isActive, bool isFilled, bool showEdges, bool isHighlighted, double elevation, bool isClosed, int groupKey, BuildContext2 buildContext)
		: base(1, new[] { owner }, context, groupKey, buildContext)
	{
		this.isFilled = isFilled; this.showEdges = showEdges; this.isHighlighted = isHighlighted; this.isActive = isActive; this.elevation = elevation; this.isClosed = isClosed; pointChain = new PointChain(points, false);
		eoc = (eoc * 23) + pointChain.GetHashCode(); eoc = (eoc * 23) + isFilled.GetHashCode(); eoc = (eoc * 23) + showEdges.GetHashCode(); eoc = (eoc * 23) + isHighlighted.GetHashCode();
		eoc = (eoc * 23) + isActive.GetHashCode(); eoc = (eoc * 23) + elevation.GetHashCode(); eoc = (eoc * 23) + isClosed.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}
		ProfileGeometry other = obj as ProfileGeometry;
		return ((other != null) && (pointChain == other.pointChain) && (isFilled == other.isFilled) && (showEdges == other.showEdges) && (isHighlighted == other.isHighlighted) && (isActive == other.isActive) && (elevation == other.elevation) &&
			(isClosed == other.isClosed));
	}
	/// <summary>
	/// With no supplied color, or when highlighted, picks the fill: pale yellow when highlighted,
	/// otherwise light gray when active or light cyan when inactive, both at alpha 200 so they are
	/// partly transparent.
	/// </summary>
	private System.Drawing.Color GetFillColor(System.Drawing.Color color)
	{
		if ((color == System.Drawing.Color.Empty) || isHighlighted)
		{
			if (isHighlighted)
			{
				color = System.Drawing.Color.FromArgb(255, 230, 128);
			}
			else if (isActive)
			{
				color = System.Drawing.Color.FromArgb(200, 220, 220, 220);
			}
			else
			{
				color = System.Drawing.Color.FromArgb(200, 179, 255, 255);
			}
		}
		return color;
	}
	private bool isActive;
	private bool isHighlighted;
	private bool isClosed;
	private bool isFilled;
	private bool showEdges;
	private double elevation;
	private PointChain pointChain;
}
