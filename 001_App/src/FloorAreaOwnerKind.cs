/// <summary>
/// The kind a floor area's owner setting holds (ColumnEntity.OwnerLiteral, through its value
/// wrapper). The code names no value of it but the default one, which every new floor
/// area starts with, so it declares none.
/// </summary>
internal enum FloorAreaOwnerKind
{
}
