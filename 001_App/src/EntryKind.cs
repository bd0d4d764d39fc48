public enum EntryKind
{
    Text,
    BoldText,
    StoryHeight,
    RangeValues
}
