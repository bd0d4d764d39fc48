public enum ZeroCode
{
    Zero
}
