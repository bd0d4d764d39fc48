public enum CurveKind
{
    Straight
}
