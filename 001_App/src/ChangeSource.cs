public enum ChangeSource
{
    LoadCase,
    LoadCaseElement
}
