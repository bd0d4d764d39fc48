public enum AgeBand
{
    RC2,
    RC3,
    RC1,
    RC0
}
