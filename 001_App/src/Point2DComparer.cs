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
    /// Equality allows a tolerance of 1e-07, but the hash uses exact coordinates. Points that
    /// compare equal can therefore land in different buckets, so hashed lookups only match exact
    /// coordinates. A null point hashes to 17.
    /// </summary>
    public int GetHashCode(devDept.Geometry.Point2D point)
    {
        int hash = 17;
        if (point != null)
        {
            hash = hash * 23 + point.X.GetHashCode();
            hash = hash * 23 + point.Y.GetHashCode();
        }
        return hash;
    }
}
