public enum OneKind
{
    Standard
}
