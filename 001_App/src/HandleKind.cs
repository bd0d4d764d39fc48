public enum HandleKind
{
    Linked,
    Grouped
}
