public enum StyleKind2
{
    Solid
}
