public enum DisplayMode
{
    None,
    Default,
    Outline,
    Extended,
    Rendered
}
