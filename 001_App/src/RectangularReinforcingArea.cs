using System;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// A rectangular area of reinforcement in a section drawing, given by its four corners in order;
/// placing it moves the corners.
/// </summary>
[Serializable]
internal sealed class RectangularReinforcingArea
{
    internal readonly Point2D[] Corners;

    internal RectangularReinforcingArea(Point2D[] corners)
    {
        Corners = corners;
    }

    /// <summary>A copy with its corners moved by the transformation.</summary>
    internal RectangularReinforcingArea TransformBy(Transformation transformation)
    {
        Point2D[] moved = Corners.Select(corner =>
        {
            Point3D point = transformation * new Point3D(corner.X, corner.Y, 0d);
            return new Point2D(point.X, point.Y);
        }).ToArray();
        return new RectangularReinforcingArea(moved);
    }
}
