public enum StripKind
{
    Secondary,
    Mid,
    Column
}
