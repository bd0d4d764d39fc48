public enum PageSizeKind
{
    A3
}
