public enum CountKind
{
    Single,
    Total
}
