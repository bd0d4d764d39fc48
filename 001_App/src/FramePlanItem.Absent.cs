using devDept.Geometry;

/// <summary>
/// Members of the frame member that its callers use and no other file holds.
/// </summary>
internal sealed partial class FramePlanItem
{
    /// <summary>The higher end of the member (the start point when both ends are level), as a point.</summary>
    internal Point3D TopPoint => EndPoint != null && StartPoint != null && EndPoint.Z > StartPoint.Z ? EndPoint : StartPoint;
}
