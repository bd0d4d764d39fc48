public enum StateKind2
{
    Default,
    Active
}
