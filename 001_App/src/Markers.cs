/// <summary>
/// The shared marker values of the bindings. Mixed is what a composite binding reports when its
/// children do not all hold the same value; it is one object, compared by reference.
/// </summary>
internal static class Markers
{
    internal static readonly object Mixed = new object();
}
