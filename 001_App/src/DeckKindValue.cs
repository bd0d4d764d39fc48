using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind of a metal deck (filled, unfilled, solid), as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class DeckKindValue : IEquatable<DeckKindValue>
{
    internal DeckKindValue(DeckKind value)
    {
        Kind = value;
    }

    internal DeckKind Kind { get; }

    internal static DeckKindValue[] GetAll()
    {
        return Enum.GetValues(typeof(DeckKind)).Cast<DeckKind>().Select(v => new DeckKindValue(v)).ToArray();
    }

    /// <summary>The input F a deck of this kind is held to (a filled deck's F is 0, as a new one is made).</summary>
    internal double GetDefaultValue()
    {
        return 0d;
    }

    public bool Equals(DeckKindValue other)
    {
        return other != null && EqualityComparer<DeckKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DeckKindValue);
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
