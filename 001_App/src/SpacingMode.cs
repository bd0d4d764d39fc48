public enum SpacingMode
{
    Uniform
}
