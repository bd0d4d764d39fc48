public enum CalcMode
{
    Default,
    Linear,
    Curved,
    Custom
}
