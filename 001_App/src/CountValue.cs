public enum CountValue
{
    Default
}
