using System;

internal sealed partial class LiteralCalcer
{
    /// <summary>
    /// The item's flag: its IsDirty value, the manual flag RefreshCalcers copies from the host
    /// (CalcerItem.ManualFlag) when the item holds none of its own.
    /// </summary>
    internal bool IsFlagged()
    {
        return GetPropertyValue(IsDirtyProperty);
    }

    /// <summary>
    /// The rebar item the literal is linked to: the host it was made for (the set-up passes
    /// itself); ColumnDesignItem.RebarSetUp drops the literals that have none.
    /// </summary>
    internal CalcerItem LinkingRebar => GetHost();
}
