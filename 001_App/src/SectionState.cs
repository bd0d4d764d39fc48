using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind a section row or result cell shows, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class SectionState : IEquatable<SectionState>
{
    internal SectionState(SectionKind value)
    {
        Kind = value;
    }

    internal SectionKind Kind { get; }

    internal static SectionState[] GetOptions()
    {
        return Enum.GetValues(typeof(SectionKind)).Cast<SectionKind>().Select(v => new SectionState(v)).ToArray();
    }

    internal static SectionState[] GetAll()
    {
        return Enum.GetValues(typeof(SectionKind)).Cast<SectionKind>().Select(v => new SectionState(v)).ToArray();
    }

    internal static SectionState[] GetValues()
    {
        return Enum.GetValues(typeof(SectionKind)).Cast<SectionKind>().Select(v => new SectionState(v)).ToArray();
    }

    internal static SectionState CreateDefault()
    {
        return new SectionState(SectionKind.Standard);
    }

    public bool Equals(SectionState other)
    {
        return other != null && EqualityComparer<SectionKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SectionState);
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
