internal sealed partial class DynamicValue : StructuralMember {
}
