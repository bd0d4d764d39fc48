using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A mode (none, partial, full), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ModeValue : IEquatable<ModeValue>
{
    internal ModeValue(ModeKind value)
    {
        Kind = value;
    }

    internal ModeKind Kind { get; }

    internal static ModeValue[] GetValues()
    {
        return Enum.GetValues(typeof(ModeKind)).Cast<ModeKind>().Select(v => new ModeValue(v)).ToArray();
    }

    public bool Equals(ModeValue other)
    {
        return other != null && EqualityComparer<ModeKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ModeValue);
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
