using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How a number is shown, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class NumberOption : IEquatable<NumberOption>
{
    internal NumberOption(NumberKind value)
    {
        Kind = value;
    }

    internal NumberKind Kind { get; }

    internal static NumberOption[] GetValues()
    {
        return Enum.GetValues(typeof(NumberKind)).Cast<NumberKind>().Select(v => new NumberOption(v)).ToArray();
    }

    public bool Equals(NumberOption other)
    {
        return other != null && EqualityComparer<NumberKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as NumberOption);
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
