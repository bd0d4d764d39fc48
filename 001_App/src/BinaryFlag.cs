public enum BinaryFlag
{
    On,
    Off
}
