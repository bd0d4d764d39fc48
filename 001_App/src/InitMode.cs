public enum InitMode
{
    Default
}
