/// <summary>The direction a summary row's spec acts in (ReportRowBuilder: Y rows pair the magnitude with an offset item, X rows with a load case).</summary>
internal enum Direction
{
    None,
    X,
    Y
}
