public enum ReinfKind
{
    StairBars,
    ShearReinf,
    Basic,
    Extended,
    Points,
    Grid
}
