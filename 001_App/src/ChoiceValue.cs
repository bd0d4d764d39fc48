using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>One of the four choices, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ChoiceValue : IEquatable<ChoiceValue>
{
    internal ChoiceValue(ChoiceKind value)
    {
        Kind = value;
    }

    internal ChoiceKind Kind { get; }

    internal static ChoiceValue[] GetAll()
    {
        return Enum.GetValues(typeof(ChoiceKind)).Cast<ChoiceKind>().Select(v => new ChoiceValue(v)).ToArray();
    }

    internal static ChoiceValue[] GetOptions()
    {
        return GetAll();
    }

    internal static ChoiceValue[] GetChoices()
    {
        return GetAll();
    }

    public bool Equals(ChoiceValue other)
    {
        return other != null && EqualityComparer<ChoiceKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ChoiceValue);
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
