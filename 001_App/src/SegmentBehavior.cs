using System.Collections.Generic;

/// <summary>
/// A vertex of a section profile or a sketch: its position, its label, the point objects attached
/// to it, the geometry it is linked to (if any), and six switches of how it behaves (which a
/// vertex without point objects and label needs at least one of to be kept).
/// </summary>
internal sealed class SegmentBehavior
{
    private readonly double x;
    private readonly double y;
    private readonly double z;

    internal readonly List<PointObjectRef> PointRefs = new List<PointObjectRef>();
    internal string Label;
    internal object LinkedGeometry;
    internal bool Flag1;
    internal bool Flag2;
    internal bool Flag3;
    internal bool Flag4;
    internal bool Flag5;
    internal bool Flag6;

    internal SegmentBehavior(double x, double y, double z, string label)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        Label = label;
    }

    internal double GetX() => x;

    internal double GetY() => y;

    internal double GetZ() => z;
}
