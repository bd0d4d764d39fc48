public enum NamedKind
{
    None,
    Default
}
