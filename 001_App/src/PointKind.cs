public enum PointKind
{
    Basic,
    Extended
}
