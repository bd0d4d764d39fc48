public enum ArgKind
{
    None,
    Default,
    Explicit,
    KN,
    Offset
}
