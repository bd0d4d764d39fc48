/// <summary>
/// Members of the command that its own input rows use and no other file holds.
/// </summary>
internal sealed partial class BraceCommand {
    /// <summary>When set, the input rows are shown read-only (highlighted); new commands start editable.</summary>
    internal bool isHighlighted;
}
