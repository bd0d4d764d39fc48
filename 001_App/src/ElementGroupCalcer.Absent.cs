/// <summary>The two loads of an area section that the builder's dead-load pass reads.</summary>
internal abstract partial class ElementGroupCalcer
{
    // The builder loads an area with the section's full value or, when asked for the reduced
    // one, its other value: the two sums a summary keeps, the total (its header) and the average
    // (its footer).
    internal static TypedValueNode aykc => TotalColumnInfo;
    internal static TypedValueNode aykd => AverageColumnInfo;
}
