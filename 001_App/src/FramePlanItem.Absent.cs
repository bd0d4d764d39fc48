using devDept.Geometry;

/// <summary>
/// Members of the frame member that its callers use and no other file holds.
/// </summary>
internal sealed partial class FramePlanItem
{
    /// <summary>The higher end of the member (the start point when both ends are level), as a point.</summary>
    internal Point3D TopPoint => EndPoint != null && StartPoint != null && EndPoint.Z > StartPoint.Z ? EndPoint : StartPoint;

    // The member tests and the section under the names WinMain's pier and spandrel filters call
    // them: a column (the filter skips the ETABS scan for frames that are not columns), a beam, and
    // the member's section (tested there for the column and beam design sections).
    internal bool pvc() => IsColumn();
    internal bool pve() => IsBeam();
    internal NamedItem3 pvn() => GetSection();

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
