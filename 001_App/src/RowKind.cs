public enum RowKind
{
    Default,
    Normal,
    Primary,
    Secondary
}
