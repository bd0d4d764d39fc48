using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The zone kind a section is detailed for (an ItemKind2), as the value of its force key (compared by the kind; the choices are every kind).</summary>
[Serializable]
internal sealed class ForceSummary : IEquatable<ForceSummary>
{
    internal ForceSummary(ItemKind2 value)
    {
        Kind = value;
    }

    internal ItemKind2 Kind { get; }

    internal static ForceSummary[] GetAll()
    {
        return Enum.GetValues(typeof(ItemKind2)).Cast<ItemKind2>().Select(v => new ForceSummary(v)).ToArray();
    }

    public bool Equals(ForceSummary other)
    {
        return other != null && EqualityComparer<ItemKind2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ForceSummary);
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
