internal sealed partial class Annotation2
{
    /// <summary>
    /// Whether the two combinations are linked: one reaches the other through its entries (IsHiddenIn, the test that
    /// ReportDependency makes for a linked combination), in either direction. A reading from the name and the class's own
    /// link test; the builder's uniqueness filter asks it of every other candidate.
    /// </summary>
    internal bool IsRelatedTo(Annotation2 other)
    {
        return other != null && (IsHiddenIn(other) || other.IsHiddenIn(this));
    }
}
