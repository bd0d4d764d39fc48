/// <summary>The state of a layout (EntityState wraps it): the default state, or the one RegionBuilder2 tests for (rkqm).</summary>
internal enum StateKind
{
    Default,
    rkqm
}
