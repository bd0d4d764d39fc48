public enum ReinfKind
{
    StairBars,
    ShearReinf
}
