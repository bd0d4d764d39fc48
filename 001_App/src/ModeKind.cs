public enum ModeKind
{
    None,
    Default,
    Full,
    Partial
}
