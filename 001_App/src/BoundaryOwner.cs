using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The element kind a boundary or label belongs to, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed partial class BoundaryOwner : IEquatable<BoundaryOwner>
{
    internal BoundaryOwner(ElementKind value)
    {
        Kind = value;
    }

    internal ElementKind Kind { get; }

    internal ElementKind Value => Kind;

    internal ElementKind Item => Kind;

    internal ElementKind ElementKind => Kind;

    internal static BoundaryOwner[] GetAll()
    {
        return Enum.GetValues(typeof(ElementKind)).Cast<ElementKind>().Select(v => new BoundaryOwner(v)).ToArray();
    }

    public bool Equals(BoundaryOwner other)
    {
        return other != null && EqualityComparer<ElementKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BoundaryOwner);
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
