/// <summary>The range an equation of a calculation sheet applies to (RangeSpecValue wraps it): the
/// import names it ParentMode2 (no parent, or a named parent block), the new sheets take Default.</summary>
internal enum RangeSpec
{
    None,
    Named,
    Default
}
