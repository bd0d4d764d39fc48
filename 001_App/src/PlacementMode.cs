public enum PlacementMode
{
    Default,
    Centered
}
