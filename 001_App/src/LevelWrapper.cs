using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A kind of level, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class LevelWrapper : IEquatable<LevelWrapper>
{
    internal LevelWrapper(LevelKind value)
    {
        Kind = value;
    }

    internal LevelKind Kind { get; }

    internal static LevelWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(LevelKind)).Cast<LevelKind>().Select(v => new LevelWrapper(v)).ToArray();
    }

    public bool Equals(LevelWrapper other)
    {
        return other != null && EqualityComparer<LevelKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LevelWrapper);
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
