public enum ValueKind2
{
    Percent
}
