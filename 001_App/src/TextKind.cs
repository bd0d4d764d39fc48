public enum TextKind
{
    Plain,
    Text,
    BoldText,
    StoryHeight,
    RangeValues
}
