public enum BraceKind
{
    firstSpan,
    X,
    V,
    InvertedV,
    Single,
    Knee,
    Diamond
}
