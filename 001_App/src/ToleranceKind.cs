public enum ToleranceKind
{
    Default
}
