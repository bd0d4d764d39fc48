public enum FlagState
{
    Set
}
