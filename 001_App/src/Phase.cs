public enum Phase
{
    Stage0,
    Stage1,
    Stage2,
    Stage3
}
