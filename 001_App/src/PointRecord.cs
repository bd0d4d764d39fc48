using System;

/// <summary>
/// A value the leader export converts a stored value to (LeaderBuilder's PointSite10, one of the dynamic conversions of its
/// writer routine); nothing reads a member of it, so it holds only the point it names.
/// </summary>
[Serializable]
internal sealed class PointRecord
{
    internal PointRecord(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    internal double X { get; }
    internal double Y { get; }
    internal double Z { get; }
}
