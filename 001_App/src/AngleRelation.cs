public enum AngleRelation
{
    Same,
    Reversed
}
