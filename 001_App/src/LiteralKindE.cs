public enum LiteralKindE
{
    None
}
