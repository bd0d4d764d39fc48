/// <summary>The support or bracing symbol drawn at a member end (roller, triangle, cross, box ...).</summary>
internal enum BracingKind
{
    None,
    Box,
    Circle,
    Cross,
    Middle,
    MiddleBoth,
    MiddleLeft,
    MiddleRight,
    Other,
    Roller,
    Triangle
}
