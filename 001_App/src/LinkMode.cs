public enum LinkMode
{
    Default
}
