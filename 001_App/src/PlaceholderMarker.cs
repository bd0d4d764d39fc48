/// <summary>
/// Declares an empty sealed class with no fields or methods.
/// </summary>
internal sealed class PlaceholderMarker
{
}
