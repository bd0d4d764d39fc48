/// <summary>
/// The marker item of the pickers: an object that is none of the source items. A picker compares
/// its SelectedItem with it by reference and, while it is selected, lists it in front of the items.
/// </summary>
internal static class SelectionSentinels
{
    internal static readonly object Marker = new object();

    /// <summary>The same marker, under the name StateSelector reads.</summary>
    internal static object None => Marker;
}
