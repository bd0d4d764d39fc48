using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A toggle setting, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ToggleWrapper : IEquatable<ToggleWrapper>
{
    internal ToggleWrapper(ToggleKind value)
    {
        Kind = value;
    }

    internal ToggleKind Kind { get; }

    internal static ToggleWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(ToggleKind)).Cast<ToggleKind>().Select(v => new ToggleWrapper(v)).ToArray();
    }

    public bool Equals(ToggleWrapper other)
    {
        return other != null && EqualityComparer<ToggleKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ToggleWrapper);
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
