internal abstract partial class AreaRef
{
    /// <summary>
    /// Sets the area's openings setting (OpeningsKey); the opening tool passes null to clear it.
    /// </summary>
    internal void SetOpening(object openings)
    {
        SetCalcerLiteral(OpeningsKey, false, openings);
    }
}
