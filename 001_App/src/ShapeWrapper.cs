using System;
using System.Collections.Generic;

/// <summary>
/// The shape of a section or dimension layer, as the value of its shape keys (DimensionLayer.ShapeKey,
/// ShapeSpec): compared by its kind.
/// </summary>
[Serializable]
internal sealed class ShapeWrapper : IEquatable<ShapeWrapper>
{
    internal ShapeWrapper(ShapeKind value)
    {
        Kind = value;
    }

    internal ShapeKind Kind { get; }

    /// <summary>The same kind.</summary>
    internal ShapeKind Shape => Kind;

    /// <summary>The same kind.</summary>
    internal ShapeKind Value => Kind;

    public bool Equals(ShapeWrapper other)
    {
        return other != null && EqualityComparer<ShapeKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as ShapeWrapper);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
