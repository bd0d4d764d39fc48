public enum EdgeStyleKind
{
    Dimension,
    Leader
}
