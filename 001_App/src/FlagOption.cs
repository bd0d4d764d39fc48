public enum FlagOption
{
    None,
    Named,
    Default,
    Centered
}
