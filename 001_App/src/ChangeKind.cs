public enum ChangeKind
{
    None,
    Up,
    Down,
    Negative,
    Positive,
    Boost,
    Straight,
    Divide1,
    Divide2,
    Divide3
}
