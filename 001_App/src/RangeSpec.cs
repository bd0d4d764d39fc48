/// <summary>The range an equation of a calculation sheet applies to (RangeSpecValue wraps it).</summary>
internal enum RangeSpec
{
    Default
}
