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

    internal static DeckKindValue GetDefaultValue()
    {
        return new DeckKindValue(default(DeckKind));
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
