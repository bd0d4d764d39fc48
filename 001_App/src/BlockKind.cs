public enum BlockKind
{
    Comment,
    Column,
    Basic,
    Detailed,
    Summary,
    Reference,
    Linear,
    Scalar
}
