/// <summary>
/// The two parts of a frame member that the text export (DynamicOperations.EmitSegmentCommands)
/// names a member's rows by: the line item it runs along and the story curve it is attached to.
/// </summary>
internal sealed partial class Link
{
    internal SegmentEntry wuk() => GetEntry();

    internal Curve wum() => GetCurve();
}
