public enum StyleKind
{
    None,
    Default,
    Doubled
}
