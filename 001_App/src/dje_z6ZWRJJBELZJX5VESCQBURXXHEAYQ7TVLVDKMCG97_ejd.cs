using System;
using System.Collections.Generic;

/// <summary>
/// A floor area's owner setting as the value of a key (ColumnEntity.OwnerLiteral): its kind,
/// compared by kind, as the other value wrappers (FlagValue, LayoutInfo ...) are.
/// </summary>
[Serializable]
internal sealed class dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd : IEquatable<dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd>
{
    internal dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd(dje_zYJRPLR7K2T7CRMFHE9LKQ5LWFQ8RL4PKDPAP8BGDV9B2K8A_ejd value)
    {
        Kind = value;
    }

    internal dje_zYJRPLR7K2T7CRMFHE9LKQ5LWFQ8RL4PKDPAP8BGDV9B2K8A_ejd Kind { get; }

    public bool Equals(dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd other)
    {
        return other != null && EqualityComparer<dje_zYJRPLR7K2T7CRMFHE9LKQ5LWFQ8RL4PKDPAP8BGDV9B2K8A_ejd>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
