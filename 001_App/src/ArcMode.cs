/// <summary>
/// How an arc or a wall is laid: open, closed, horizontal or vertical.
/// </summary>
internal enum ArcMode
{
    None,
    Closed,
    Horizontal,
    Vertical
}
