using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Where an origin lies, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class OriginOption : IEquatable<OriginOption>
{
    internal OriginOption(IntegerCode value)
    {
        Kind = value;
    }

    internal IntegerCode Kind { get; }

    internal static OriginOption[] GetOptions()
    {
        return Enum.GetValues(typeof(IntegerCode)).Cast<IntegerCode>().Select(v => new OriginOption(v)).ToArray();
    }

    public bool Equals(OriginOption other)
    {
        return other != null && EqualityComparer<IntegerCode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as OriginOption);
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
