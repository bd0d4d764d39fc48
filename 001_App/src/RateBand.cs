public enum RateBand
{
    Moderate,
    VeryLow,
    Low,
    High,
    VeryHigh,
    Extreme
}
