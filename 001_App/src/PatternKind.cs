public enum PatternKind
{
    Stiff,
    Drop,
    Footing,
    Solid,
    Outline,
    Single,
    Rectangular,
    Circular,
    Line
}
