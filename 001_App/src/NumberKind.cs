public enum NumberKind
{
    None,
    General
}
