public enum EditTarget
{
    LoadCase,
    LoadCaseElement
}
