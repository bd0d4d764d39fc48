public enum AttributeCode
{
    None,
    Styled,
    Standard,
    Linked,
    Primary,
    Secondary,
    Manual,
    ModifyDK1,
    NoModifier,
    ModifyK2,
    Wind
}
