using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind of a brace (single, X, chevron ...), as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class BraceTypeDefinition : IEquatable<BraceTypeDefinition>
{
    internal BraceTypeDefinition(BraceKind value)
    {
        Kind = value;
    }

    internal BraceKind Kind { get; }

    internal static BraceTypeDefinition[] GetAll()
    {
        return Enum.GetValues(typeof(BraceKind)).Cast<BraceKind>().Select(v => new BraceTypeDefinition(v)).ToArray();
    }

    public bool Equals(BraceTypeDefinition other)
    {
        return other != null && EqualityComparer<BraceKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BraceTypeDefinition);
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
