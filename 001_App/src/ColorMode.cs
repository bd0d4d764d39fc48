public enum ColorMode
{
    Default
}
