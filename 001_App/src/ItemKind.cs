public enum ItemKind
{
    Section,
    ApplyLoadMode,
    AssignMemberMode,
    DividePMMembersMode,
    ManageMeshingMode,
    DivideVertMode,
    RebarByBeamsMode,
    RebarByColsMode,
    WindLoadGenMode,
    OtherMode
}
