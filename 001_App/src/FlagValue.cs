using System;
using System.Collections.Generic;

/// <summary>A flag option (none, named, default, centered), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class FlagValue : IEquatable<FlagValue>
{
    internal FlagValue(FlagOption value)
    {
        Kind = value;
    }

    internal FlagOption Kind { get; }

    public bool Equals(FlagValue other)
    {
        return other != null && EqualityComparer<FlagOption>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FlagValue);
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
