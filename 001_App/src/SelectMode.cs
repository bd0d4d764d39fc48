/// <summary>
/// How a selection in the analysis program is applied.
/// </summary>
internal enum SelectMode
{
    Select,
    Add,
    Deselect,
    Toggle
}
