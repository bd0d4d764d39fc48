/// <summary>
/// How a selection in the analysis program is applied.
/// </summary>
internal enum SelectMode
{
    Select,
    // The select button passes Select, and NamedGuid.SelectFramesAndAreas selects on Add: one mode.
    Add = Select,
    Deselect,
    Toggle
}
