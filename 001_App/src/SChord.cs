using System;
using devDept.Geometry;

/// <summary>
/// The chord of a frame object read from the analysis program: its start and end points. The
/// frame list (EtabsData2.Sections) carries one per frame; plan positions, lengths and the
/// frame's axis are read from it.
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

    /// <summary>Where the frame stands: its start point (the foot of a column).</summary>
    internal Point3D GetLocation() => start;

    /// <summary>The midpoint.</summary>
    internal Point3D GetCentroid()
    {
        return new Point3D((start.X + end.X) / 2d, (start.Y + end.Y) / 2d, (start.Z + end.Z) / 2d);
    }

    /// <summary>The length.</summary>
    internal double GetLength()
    {
        return start.DistanceTo(end);
    }

    /// <summary>The tail of the frame's axis (NamedGuid compares a picked member's direction with it): the start point.</summary>
    internal Point3D GetNormalX() => start;

    /// <summary>The head of the frame's axis: the end point.</summary>
    internal Point3D GetNormalY() => end;

    internal Segment3D ToSegment()
    {
        return new Segment3D(start, end);
    }
}
