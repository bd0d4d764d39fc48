using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The beam reinforcement choice of a design code (DesignCodeKind.BeamSectionKey), as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class BeamReinforcement : IEquatable<BeamReinforcement>
{
    internal BeamReinforcement(LiteralKindD value)
    {
        Kind = value;
    }

    internal LiteralKindD Kind { get; }

    internal LiteralKindD Reinforcement => Kind;

    internal static BeamReinforcement[] GetValues()
    {
        return Enum.GetValues(typeof(LiteralKindD)).Cast<LiteralKindD>().Select(v => new BeamReinforcement(v)).ToArray();
    }

    internal static BeamReinforcement[] GetAll()
    {
        return Enum.GetValues(typeof(LiteralKindD)).Cast<LiteralKindD>().Select(v => new BeamReinforcement(v)).ToArray();
    }

    public bool Equals(BeamReinforcement other)
    {
        return other != null && EqualityComparer<LiteralKindD>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BeamReinforcement);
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
