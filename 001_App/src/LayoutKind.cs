public enum LayoutKind
{
    None,
    Default,
    Alternating,
    EveryBar,
    ControlCalc,
    Ex
}
