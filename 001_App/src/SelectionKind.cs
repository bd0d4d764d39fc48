/// <summary>
/// How many objects a selection holds.
/// </summary>
internal enum SelectionKind
{
    Zero,
    One,
    Two,
    Three
}
