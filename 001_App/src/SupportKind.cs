public enum SupportKind
{
    None
}
