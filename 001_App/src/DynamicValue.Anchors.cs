internal sealed partial class DynamicValue : StructuralMember {
    // Pairs a resolved anchor with whether the member is tilted (Offset not zero), as the links hold it.
    private (Anchor, bool) WrapWithOffsetFlag(Anchor anchor) => (anchor, System.Math.Abs(Offset) > 0d);
}
