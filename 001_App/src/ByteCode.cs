public enum ByteCode
{
    Center
}
