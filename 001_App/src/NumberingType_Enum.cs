public enum NumberingType_Enum
{
    None,
    Number,
    Custom,
    Letter
}
