public enum OrientationKind
{
    Vertical
}
