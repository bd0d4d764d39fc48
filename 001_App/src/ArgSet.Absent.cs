/// <summary>
/// What the document's default load sets call on the set and no file holds.
/// </summary>
internal sealed partial class ArgSet
{
    /// <summary>Switches the set on or off (the active literal its rows and reports read).</summary>
    internal void SetEnabled(bool enabled)
    {
        SetCalcerLiteral(IsActiveProperty, false, enabled);
    }
}
