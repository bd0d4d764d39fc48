using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How a value is set (typed, linked or calculated), as the value of a key (compared by it).</summary>
[Serializable]
internal sealed class PhaseChoice : IEquatable<PhaseChoice>
{
    internal PhaseChoice(CalculationPhase value)
    {
        Phase = value;
    }

    internal CalculationPhase Phase { get; }

    internal static PhaseChoice[] GetChoices()
    {
        return Enum.GetValues(typeof(CalculationPhase)).Cast<CalculationPhase>().Select(v => new PhaseChoice(v)).ToArray();
    }

    public bool Equals(PhaseChoice other)
    {
        return other != null && EqualityComparer<CalculationPhase>.Default.Equals(Phase, other.Phase);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PhaseChoice);
    }

    public override int GetHashCode()
    {
        return Phase.GetHashCode();
    }

    public override string ToString()
    {
        return Phase.ToString();
    }
}
