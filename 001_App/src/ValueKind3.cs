public enum ValueKind3
{
    None
}
