public enum DistributionMode
{
    Stepped,
    Custom,
    Linear,
    Parabolic
}
