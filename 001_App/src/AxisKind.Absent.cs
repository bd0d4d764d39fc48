/// <summary>
/// The seismic settings' "from the base" switch that the power-law storey distribution reads (PowerLawLoad: when set, the
/// distribution starts at the first storey). It is the group's one shown bool that nothing else reads, IsVisibleProperty,
/// whose default true is the reader's own default for elements that carry no setting.
/// </summary>
internal sealed partial class AxisKind
{
    internal static PropertyKey ResetKey => IsVisibleProperty;
}
