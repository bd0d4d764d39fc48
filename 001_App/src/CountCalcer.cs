using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How an edit command counts (CountValue) as the value of a key, compared by its kind.</summary>
[Serializable]
internal sealed class CountCalcer : IEquatable<CountCalcer>
{
    internal CountCalcer(CountValue value)
    {
        Kind = value;
    }

    internal CountValue Kind { get; }

    /// <summary>Every value, in the order the enum declares them (the choices of the property row).</summary>
    internal static CountCalcer[] GetOptions()
    {
        return Enum.GetValues(typeof(CountValue)).Cast<CountValue>().Select(v => new CountCalcer(v)).ToArray();
    }

    public bool Equals(CountCalcer other)
    {
        return other != null && EqualityComparer<CountValue>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CountCalcer);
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
