public enum StairQuickCase
{
    Stair,
    Slope,
    SplitStair
}
