/// <summary>
/// Members of the load case that its callers use and no other file holds.
/// </summary>
internal sealed partial class LoadCase
{
    /// <summary>
    /// The name the drift read asks the diaphragm displacements for: a case with a lateral
    /// direction (any direction flag set, the cases the drift dialog lists as tags) reads them
    /// under its own name; any other case has none (empty).
    /// </summary>
    internal string BoundDiaphragm => GetDirectionFlags().NoneSet() ? string.Empty : Name;

    /// <summary>
    /// Whether the pier dialog offers the case: a lateral case (a direction flag set), the cases
    /// the drift dialog lists as its tags (WinMain.CsiApiConnection's SetTagNamesDefault).
    /// </summary>
    internal bool IsAvailable() => !GetDirectionFlags().NoneSet();
}
