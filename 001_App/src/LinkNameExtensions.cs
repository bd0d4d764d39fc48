/// <summary>
/// The names a frame member's rows carry in the text export: the line item's label (the key its
/// ranked source was made with) and the story curve's title, in that order, as CodeFilters names a
/// member's story by the curve's title.
/// </summary>
internal static class LinkNameExtensions
{
    internal static string fyw(this SegmentEntry entry) => entry.GetName();

    internal static string ocx(this Curve curve) => curve.GetTitle();
}
