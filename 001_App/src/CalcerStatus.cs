public enum CalcerStatus
{
    Default,
    Resized
}
