public enum SeismicFLevel
{
    Medium,
    Low
}
