using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An offset reference of a range (RangeConfig.Offset), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ByteLiteral : IEquatable<ByteLiteral>
{
    internal ByteLiteral(ByteCode value)
    {
        Kind = value;
    }

    internal ByteCode Kind { get; }

    internal static ByteLiteral[] GetOptions()
    {
        return Enum.GetValues(typeof(ByteCode)).Cast<ByteCode>().Select(v => new ByteLiteral(v)).ToArray();
    }

    public bool Equals(ByteLiteral other)
    {
        return other != null && EqualityComparer<ByteCode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ByteLiteral);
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
