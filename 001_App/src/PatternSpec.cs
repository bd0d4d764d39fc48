using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The fill pattern of a region or contour, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class PatternSpec : IEquatable<PatternSpec>
{
    internal PatternSpec(PatternKind value)
    {
        Kind = value;
    }

    internal PatternKind Kind { get; }

    internal static PatternSpec[] GetAll()
    {
        return Enum.GetValues(typeof(PatternKind)).Cast<PatternKind>().Select(v => new PatternSpec(v)).ToArray();
    }

    public bool Equals(PatternSpec other)
    {
        return other != null && EqualityComparer<PatternKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PatternSpec);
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
