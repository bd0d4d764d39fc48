using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind of reinforcement a zone is drawn and designed with, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class HatchMode : IEquatable<HatchMode>
{
    internal HatchMode(ReinfKind kind)
    {
        Kind = kind;
    }

    internal ReinfKind Kind { get; }

    internal string GetName() => Kind.ToString();

    internal static IEnumerable<HatchMode> GetValues()
    {
        return Enum.GetValues(typeof(ReinfKind)).Cast<ReinfKind>().Select(v => new HatchMode(v)).ToArray();
    }

    internal static IEnumerable<HatchMode> GetOptions() => GetValues();

    public bool Equals(HatchMode other)
    {
        return other != null && Kind == other.Kind;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as HatchMode);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return GetName();
    }
}
