public enum NodeFlag
{
    void_extraZone_,
    Disabled,
    Aggregate,
    Auto,
    Outline,
    Lines,
    Bars,
    Standard,
    Simple,
    Extended,
    Custom
}
