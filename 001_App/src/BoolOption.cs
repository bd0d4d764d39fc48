using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A Boolean operation between regions, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class BoolOption : IEquatable<BoolOption>
{
    internal BoolOption(BoolKind value)
    {
        Kind = value;
    }

    internal BoolKind Kind { get; }

    internal static BoolOption[] GetAll()
    {
        return Enum.GetValues(typeof(BoolKind)).Cast<BoolKind>().Select(v => new BoolOption(v)).ToArray();
    }

    public bool Equals(BoolOption other)
    {
        return other != null && EqualityComparer<BoolKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BoolOption);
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
