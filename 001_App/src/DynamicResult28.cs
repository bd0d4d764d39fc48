using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// How the rows of a load record taken from another load case are set (a RowKind2), as the value
/// of NodeLoadRecord's state key; compared by its kind.
/// </summary>
[Serializable]
internal sealed class DynamicResult28 : IEquatable<DynamicResult28>
{
    internal DynamicResult28(RowKind2 kind)
    {
        Kind = kind;
    }

    internal RowKind2 Kind { get; }

    internal static IEnumerable<DynamicResult28> GetValues()
    {
        return Enum.GetValues(typeof(RowKind2)).Cast<RowKind2>().Select(v => new DynamicResult28(v)).ToArray();
    }

    public bool Equals(DynamicResult28 other)
    {
        return other != null && Kind == other.Kind;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult28);
    }

    public override int GetHashCode()
    {
        return (int)Kind;
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
