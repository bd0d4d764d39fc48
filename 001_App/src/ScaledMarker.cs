/*
 * A ProfileItem that also stores a position, width, height and fixed-size flag, and reports its
 * extents from width and height.
 */
using System;
using devDept.Geometry;

internal sealed class ScaledMarker : ProfileItem
{
	public ScaledMarker(double size, string name, double x, double y, double z, System.Drawing.Color color, double positionX, 
		double positionY, double positionZ, double width, double height, bool isFixedSize) : base(size, name, x, y, z, color)
	{
		this.positionX = positionX; this.positionY = positionY; this.positionZ = positionZ; this.width = width; this.height = height; this.isFixedSize = isFixedSize;
	}
	/// <summary>
	/// Extents are four times width and height: width 2.5, height 1 gives (10, 4).
	/// </summary>
	protected override System.ValueTuple<double, double> GetExtents()
	{
		return new System.ValueTuple<double, double>(width * 4, height * 4);
	}
	private double positionX;
	private double positionY;
	private double positionZ;
	private double width;
	private double height;
	private bool isFixedSize;
}
