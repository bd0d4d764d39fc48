internal sealed partial class BindingSiteCache
{
    /// <summary>
    /// The number of spans (the section report takes the section as single span when it is 1, as it
    /// reads BraceCommand.Count2): the value under topWidthKey, the section's one value of the
    /// Literal (count) unit, which its shape builders read as the count (SectionShapeBuilder,
    /// SegmentLayoutBuilder: countValue).
    /// </summary>
    internal static TypedValueNode akon => topWidthKey;
}
