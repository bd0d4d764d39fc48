public enum ParentMode2
{
    None,
    Named
}
