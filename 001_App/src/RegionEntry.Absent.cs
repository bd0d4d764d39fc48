using devDept.Geometry;

/// <summary>A point of a hatch outline in plan, measured from an origin (the builder counts the outline edges inside each region).</summary>
internal sealed partial class RegionEntry
{
    internal static Point2D PlanOffset(Point3D point, Point3D origin)
    {
        return new Point2D(point.X - origin.X, point.Y - origin.Y);
    }
}
