using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An angle reference, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class AngleOption : IEquatable<AngleOption>
{
    internal AngleOption(ZeroCode value)
    {
        Kind = value;
    }

    internal ZeroCode Kind { get; }

    internal static AngleOption[] GetOptions()
    {
        return Enum.GetValues(typeof(ZeroCode)).Cast<ZeroCode>().Select(v => new AngleOption(v)).ToArray();
    }

    public bool Equals(AngleOption other)
    {
        return other != null && EqualityComparer<ZeroCode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AngleOption);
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
