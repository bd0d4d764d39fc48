using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A kind of text, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class TextValue : IEquatable<TextValue>
{
    internal TextValue(TextKind value)
    {
        Kind = value;
    }

    internal TextKind Kind { get; }

    internal static TextValue[] GetOptions()
    {
        return Enum.GetValues(typeof(TextKind)).Cast<TextKind>().Select(v => new TextValue(v)).ToArray();
    }

    public bool Equals(TextValue other)
    {
        return other != null && EqualityComparer<TextKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TextValue);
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
