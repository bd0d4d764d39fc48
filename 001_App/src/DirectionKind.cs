public enum DirectionKind
{
    Vertical
}
