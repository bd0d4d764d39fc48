/// <summary>
/// A ProfileBinding built only from a SegmentProfile, with other arguments null.
/// </summary>
internal sealed class HostedTool : ProfileBinding
{
    internal HostedTool(SegmentProfile b) : base(null, null, null, b)
    { }
}
