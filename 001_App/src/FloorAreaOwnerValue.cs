using System;
using System.Collections.Generic;

/// <summary>
/// A floor area's owner setting as the value of a key (ColumnEntity.OwnerLiteral): its kind,
/// compared by kind, as the other value wrappers (FlagValue, LayoutInfo ...) are.
/// </summary>
[Serializable]
internal sealed class FloorAreaOwnerValue : IEquatable<FloorAreaOwnerValue>
{
    internal FloorAreaOwnerValue(FloorAreaOwnerKind value)
    {
        Kind = value;
    }

    internal FloorAreaOwnerKind Kind { get; }

    public bool Equals(FloorAreaOwnerValue other)
    {
        return other != null && EqualityComparer<FloorAreaOwnerKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FloorAreaOwnerValue);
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
