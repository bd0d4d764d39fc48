public enum Orientation2
{
    Default,
    Vertical,
    Horizontal
}
