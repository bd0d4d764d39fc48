public enum DeckKind
{
    Filled,
    Custom
}
