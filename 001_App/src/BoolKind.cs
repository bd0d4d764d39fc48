/// <summary>
/// A Boolean operation between regions.
/// </summary>
internal enum BoolKind
{
    None,
    Union,
    Subtract,
    Intersect,
    Overlap,
    Cut
}
