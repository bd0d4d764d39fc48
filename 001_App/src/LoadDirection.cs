/// <summary>
/// The direction a load acts in: the member's local axes, the global axes, gravity, their
/// projected forms (per plan length or area), lateral; and the roof slope classes the wind
/// coefficients are read by (Flat, Moderate, Steep).
/// </summary>
internal enum LoadDirection
{
    Local1,
    Local2,
    Local3,
    GlobalX,
    GlobalY,
    Gravity,
    ProjectedX,
    ProjectedY,
    ProjectedGravity,
    GravityProjected = ProjectedGravity,
    Lateral,
    LateralProjected,
    Flat,
    Moderate,
    Steep
}
