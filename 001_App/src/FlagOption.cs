public enum FlagOption
{
    None,
    Named,
    Default
}
