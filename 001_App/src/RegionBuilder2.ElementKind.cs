/// <summary>
/// Where a value of a DynamicValue's StyleCache came from: put there directly (the default), copied
/// over from an offset source, or copied over from a neighbouring one.
/// </summary>
internal sealed partial class RegionBuilder2
{
    internal enum ElementKind
    {
        Direct,
        Offset,
        Neighbor
    }
}
