public enum TextKind
{
    Plain
}
