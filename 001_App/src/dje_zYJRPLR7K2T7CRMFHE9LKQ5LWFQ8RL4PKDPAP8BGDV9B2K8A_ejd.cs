/// <summary>
/// The kind a floor area's owner setting holds (ColumnEntity.OwnerLiteral, through its value
/// wrapper). The code names no value of it but the default one, which every new floor
/// area starts with, so it declares none.
/// </summary>
internal enum dje_zYJRPLR7K2T7CRMFHE9LKQ5LWFQ8RL4PKDPAP8BGDV9B2K8A_ejd
{
}
