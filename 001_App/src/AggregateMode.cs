/// <summary>
/// Which ends or directions a row, a candle or a list applies to.
/// </summary>
internal enum AggregateMode
{
    None,
    Default,
    Start,
    End,
    Both,
    Alternate,
    Horizontal,
    Vertical,
    Series,
    Column
}
