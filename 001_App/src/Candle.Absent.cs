/// <summary>
/// What the grid-line command calls on a line and no file holds.
/// </summary>
internal sealed partial class Candle
{
    /// <summary>Renames the line: the name is the literal the row's constructor stores it under.</summary>
    internal void SetName(string name)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name ?? string.Empty);
    }
}
