using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// The points of a path, in order, compared by position (like SegmentSet does for segments) so
/// drawings built from the same path are recognised as equal. A closed chain repeats its first
/// point at the end.
/// </summary>
internal sealed class PointChain : IEquatable<PointChain>
{
    internal readonly Point3D[] Points;
    private readonly int hashCode;

    internal PointChain(IEnumerable<Point3D> points, bool closed)
    {
        List<Point3D> list = new List<Point3D>(points ?? Enumerable.Empty<Point3D>());
        if (closed && list.Count > 1 && !Same(list[0], list[list.Count - 1]))
        {
            list.Add(list[0]);
        }
        Points = list.ToArray();
        // The hash is fixed here, so Points must not change while the chain is a dictionary key.
        hashCode = 17;
        foreach (Point3D point in Points)
        {
            // Points are matched with a tolerance in Equals, so only the point count feeds the hash.
            hashCode = hashCode * 23 + 1;
        }
    }

    internal Point3D[] vertices => Points;

    internal int Length => Points.Length;

    public bool Equals(PointChain other)
    {
        if (other == null || other.Points.Length != Points.Length)
        {
            return false;
        }
        for (int i = 0; i < Points.Length; i++)
        {
            if (!Same(Points[i], other.Points[i]))
            {
                return false;
            }
        }
        return true;
    }

    private static bool Same(Point3D a, Point3D b)
    {
        return Math.Abs(a.X - b.X) <= 1E-07 && Math.Abs(a.Y - b.Y) <= 1E-07 && Math.Abs(a.Z - b.Z) <= 1E-07;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PointChain);
    }

    public override int GetHashCode()
    {
        return hashCode;
    }

    public static bool operator ==(PointChain b, PointChain e)
    {
        return EqualityComparer<PointChain>.Default.Equals(b, e);
    }

    public static bool operator !=(PointChain b, PointChain e)
    {
        return !(b == e);
    }
}
