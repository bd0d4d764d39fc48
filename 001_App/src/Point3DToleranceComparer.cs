using System.Collections.Generic;

using devDept.Geometry;
using devDept.Eyeshot.Entities;

/// <summary>
/// Treats points as equal when they lie within the given tolerance.
/// </summary>
public sealed class Point3DToleranceComparer : IEqualityComparer<Point3D>
{
    private double tolerance;

    public Point3DToleranceComparer(double delta)
    {
        tolerance = delta;
    }

    public bool Equals(Point3D x, Point3D y)
    {
        return AnnotationToolCommand.AreEqual3D(x, y, tolerance);
    }

    /// <summary>
    /// The hash is the same for every point, so points that are close but not identical always
    /// share a hash bucket and are compared with Equals.
    /// </summary>
    public int GetHashCode(Point3D obj)
    {
        return 0;
    }
}
