public enum HatchKind
{
    Points,
    Grid
}
