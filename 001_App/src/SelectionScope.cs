/// <summary>
/// How far a section is from its limit (classifies items for selection).
/// </summary>
internal enum SelectionScope
{
    Low,
    Medium,
    High,
    Failing
}
