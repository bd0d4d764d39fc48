using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The style of a member end or cap, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class EndStyleType : IEquatable<EndStyleType>
{
    internal EndStyleType(StyleKind value)
    {
        Kind = value;
    }

    internal StyleKind Kind { get; }

    internal StyleKind Style => Kind;

    internal static EndStyleType[] GetAll()
    {
        return Enum.GetValues(typeof(StyleKind)).Cast<StyleKind>().Select(v => new EndStyleType(v)).ToArray();
    }

    public bool Equals(EndStyleType other)
    {
        return other != null && EqualityComparer<StyleKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as EndStyleType);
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
