/// <summary>The layer a region of a slab or a wall is drawn on: its primary or its secondary face.</summary>
internal sealed partial class RegionBuilder2
{
    internal enum LayerKey
    {
        Primary,
        Secondary
    }
}
