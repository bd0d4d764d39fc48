using devDept.Geometry;

/// <summary>
/// Members of the frame member that its callers use and no other file holds.
/// </summary>
internal sealed partial class FramePlanItem
{
    /// <summary>The higher end of the member (the start point when both ends are level), as a point.</summary>
    internal Point3D TopPoint => EndPoint != null && StartPoint != null && EndPoint.Z > StartPoint.Z ? EndPoint : StartPoint;

    /// <summary>Where the member stands: its start point (the foot of a column), as SChord.GetLocation gives a frame's.</summary>
    internal Point3D GetLocation() => StartPoint;

    /// <summary>
    /// Whether the member's section gives it a depth (NamedItem3.DepthProperty, kept in
    /// LeftDepth); the builder's face filters tell such members from plain lines.
    /// </summary>
    internal bool HasDepth() => LeftDepth > 0d;

    /// <summary>The middle of the member, between its two ends.</summary>
    internal Point3D GetCenter() => new Point3D((StartPoint.X + EndPoint.X) / 2d, (StartPoint.Y + EndPoint.Y) / 2d, (StartPoint.Z + EndPoint.Z) / 2d);
}
