using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A line style (a StyleKind2), as the value of a result option's style key (compared by the kind; the choices are every kind).</summary>
[Serializable]
internal sealed class StyleValue : IEquatable<StyleValue>
{
    internal StyleValue(StyleKind2 value)
    {
        Kind = value;
    }

    internal StyleKind2 Kind { get; }

    internal static StyleValue[] GetAll()
    {
        return Enum.GetValues(typeof(StyleKind2)).Cast<StyleKind2>().Select(v => new StyleValue(v)).ToArray();
    }

    internal static StyleValue[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(StyleValue other)
    {
        return other != null && EqualityComparer<StyleKind2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StyleValue);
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
