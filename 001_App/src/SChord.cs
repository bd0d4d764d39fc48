using System;
using devDept.Geometry;

/// <summary>
/// The chord of a frame object read from the analysis program: its start and end points. The
/// frame list (EtabsData2.Sections) carries one per frame; plan positions, lengths and the
/// horizontal normal of a wall face are read from it.
/// </summary>
[Serializable]
internal sealed class SChord
{
    private readonly Point3D start;
    private readonly Point3D end;

    internal SChord(Point3D start, Point3D end)
    {
        this.start = start;
        this.end = end;
    }

    internal Point3D StartPoint() => start;

    internal Point3D EndPoint() => end;

    internal Point3D GetStartPoint() => start;

    internal Point3D GetEndPoint() => end;

    internal Point3D GetStart() => start;

    internal Point3D GetEnd() => end;

    internal Point3D akla() => start;

    internal Point3D aklb() => end;

    /// <summary>Where the frame stands: its start point (the foot of a column).</summary>
    internal Point3D GetLocation() => start;

    /// <summary>The midpoint.</summary>
    internal Point3D GetCentroid()
    {
        return new Point3D((start.X + end.X) / 2d, (start.Y + end.Y) / 2d, (start.Z + end.Z) / 2d);
    }

    /// <summary>The length.</summary>
    internal double akky()
    {
        return start.DistanceTo(end);
    }

    /// <summary>The foot of the horizontal normal: the midpoint.</summary>
    internal Point3D GetNormalX()
    {
        return GetCentroid();
    }

    /// <summary>The head of the horizontal normal: the midpoint moved one unit square to the chord in plan.</summary>
    internal Point3D GetNormalY()
    {
        Point3D mid = GetCentroid();
        double dx = end.X - start.X;
        double dy = end.Y - start.Y;
        double length = Math.Sqrt(dx * dx + dy * dy);
        if (length == 0)
        {
            return new Point3D(mid.X + 1d, mid.Y, mid.Z);
        }
        return new Point3D(mid.X - dy / length, mid.Y + dx / length, mid.Z);
    }

    internal Segment3D ToSegment()
    {
        return new Segment3D(start, end);
    }
}
