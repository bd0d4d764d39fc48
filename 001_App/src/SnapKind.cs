/// <summary>
/// The kind of point a snap found.
/// </summary>
internal enum SnapKind
{
    Point,
    EyeshotPoint,
    End,
    Endpoint,
    Mid,
    Intersection,
    Nearest,
    Perpendicular
}
