public enum IntegerCode
{
    Center
}
