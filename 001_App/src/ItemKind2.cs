public enum ItemKind2
{
    Basic,
    Strict,
    Exceeded,
    Intermediate
}
