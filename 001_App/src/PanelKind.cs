public enum PanelKind
{
    Default,
    Wall,
    Slab,
    Deck
}
