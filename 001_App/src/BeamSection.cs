using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The beam section choice of a design code, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class BeamSection : IEquatable<BeamSection>
{
    internal BeamSection(LiteralKindD value)
    {
        Kind = value;
    }

    internal LiteralKindD Kind { get; }

    internal LiteralKindD Reinforcement => Kind;

    internal static BeamSection[] GetValues()
    {
        return Enum.GetValues(typeof(LiteralKindD)).Cast<LiteralKindD>().Select(v => new BeamSection(v)).ToArray();
    }

    internal static BeamSection[] GetAll()
    {
        return Enum.GetValues(typeof(LiteralKindD)).Cast<LiteralKindD>().Select(v => new BeamSection(v)).ToArray();
    }

    public bool Equals(BeamSection other)
    {
        return other != null && EqualityComparer<LiteralKindD>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BeamSection);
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
