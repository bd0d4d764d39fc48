using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How a number is written, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class NumberFormat : IEquatable<NumberFormat>
{
    internal NumberFormat(NumberKind value)
    {
        Kind = value;
    }

    internal NumberKind Kind { get; }

    internal static NumberFormat[] GetAll()
    {
        return Enum.GetValues(typeof(NumberKind)).Cast<NumberKind>().Select(v => new NumberFormat(v)).ToArray();
    }

    public bool Equals(NumberFormat other)
    {
        return other != null && EqualityComparer<NumberKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as NumberFormat);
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
