public enum EndConditionKind
{
    Fixed,
    Smooth,
    Straight
}
