public enum EndConditionKind
{
    Fixed
}
