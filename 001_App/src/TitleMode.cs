public enum TitleMode
{
    Tertiary,
    Primary,
    Secondary
}
