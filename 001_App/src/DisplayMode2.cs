public enum DisplayMode2
{
    Default,
    Scaled,
    Custom
}
