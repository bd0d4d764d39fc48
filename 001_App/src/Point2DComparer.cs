/// <summary>
/// Represents a comparer for 2D points to use in hash sets.
/// </summary>
internal sealed class Point2DComparer : System.Collections.Generic.IEqualityComparer<devDept.Geometry.Point2D>
{
    public bool Equals(devDept.Geometry.Point2D first, devDept.Geometry.Point2D second)
    {
        return AnnotationToolCommand.AreNear2D(first, second, 1e-07);
    }

    /// <summary>
    /// Equality allows a tolerance of 1e-07, so the hash is the same for every point: points that
    /// are close but not identical share a hash bucket and are compared with Equals.
    /// </summary>
    public int GetHashCode(devDept.Geometry.Point2D point)
    {
        return 17;
    }
}
