using System;
using devDept.Geometry;

/// <summary>
/// A point used as a dictionary key: two keys are equal when their coordinates agree to the
/// millimetre-scale tolerance below (coordinates are rounded to it), so points computed along
/// different paths still meet at one joint.
/// </summary>
[Serializable]
internal sealed class PointKey : IEquatable<PointKey>
{
    private const int Digits = 4;

    private readonly double x;
    private readonly double y;
    private readonly double z;

    internal PointKey(double x, double y, double z)
    {
        this.x = Math.Round(x, Digits);
        this.y = Math.Round(y, Digits);
        this.z = Math.Round(z, Digits);
    }

    internal PointKey(Point3D point) : this(point.X, point.Y, point.Z)
    {
    }

    internal double GetX() => x;

    internal double GetY() => y;

    internal double GetZ() => z;

    internal double Magnitude() => Math.Sqrt(x * x + y * y + z * z);

    public bool Equals(PointKey other)
    {
        return other != null && x == other.x && y == other.y && z == other.z;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PointKey);
    }

    public override int GetHashCode()
    {
        return ((x.GetHashCode() * 397) ^ y.GetHashCode()) * 397 ^ z.GetHashCode();
    }

    public override string ToString()
    {
        return x + ", " + y + ", " + z;
    }
}
