public enum CalcerUnitSystemValue
{
    None,
    Default,
    Metric,
    Alternate,
    KgfCm
}
