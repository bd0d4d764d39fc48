public enum InteractionKind
{
    Standard,
    Alternate
}
