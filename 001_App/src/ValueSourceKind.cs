public enum ValueSourceKind
{
    Entered,
    Calculated
}
