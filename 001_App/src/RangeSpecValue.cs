using System;
using System.Collections.Generic;

/// <summary>The range an equation applies to (RangeSpec), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class RangeSpecValue : IEquatable<RangeSpecValue>
{
    internal RangeSpecValue(RangeSpec value)
    {
        Kind = value;
    }

    internal RangeSpec Kind { get; }

    public bool Equals(RangeSpecValue other)
    {
        return other != null && EqualityComparer<RangeSpec>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RangeSpecValue);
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
