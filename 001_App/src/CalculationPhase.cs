public enum CalculationPhase
{
    Literal,
    Primary,
    Secondary,
    Manual,
    Calculated,
    Linked
}
