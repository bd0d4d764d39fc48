/// <summary>
/// Where a segment, a series or a label is anchored.
/// </summary>
internal enum AnchorPosition
{
    Start,
    End,
    Free,
    Custom,
    IntelNominacion
}
