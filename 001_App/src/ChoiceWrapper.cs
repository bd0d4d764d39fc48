using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A choice of alignment, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ChoiceWrapper : IEquatable<ChoiceWrapper>
{
    internal ChoiceWrapper(ChoiceKind2 value)
    {
        Kind = value;
    }

    internal ChoiceKind2 Kind { get; }

    internal static ChoiceWrapper[] GetValues()
    {
        return Enum.GetValues(typeof(ChoiceKind2)).Cast<ChoiceKind2>().Select(v => new ChoiceWrapper(v)).ToArray();
    }

    public bool Equals(ChoiceWrapper other)
    {
        return other != null && EqualityComparer<ChoiceKind2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ChoiceWrapper);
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
