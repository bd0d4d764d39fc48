/*
 * Pairs a 3D position with the object it belongs to; each constructor sets either Joint or Frame
 * and leaves the other null.
 */
using devDept.Geometry;
using Point=devDept.Geometry.Point3D;

namespace PrilaFens;

internal sealed class PointObjectRef
{
	internal ValuationInputs Joint;

	internal SnapshotState Frame;

	internal Point Position;

	public PointObjectRef(double x, double y, double z, ValuationInputs joint)
	{
		this.Joint = joint;
		this.Position = new Point(x, y, z);
	}

	public PointObjectRef(double x, double y, double z, SnapshotState frame)
	{
		this.Frame = frame;
		this.Position = new Point(x, y, z);
	}
}
