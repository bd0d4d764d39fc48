using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Where a story drift is measured (DriftOrigin: automatic, at the centre, at the corners) as the value of a key, compared by its origin.</summary>
[Serializable]
internal sealed class RunContext : IEquatable<RunContext>
{
    internal RunContext(DriftOrigin value)
    {
        Origin = value;
    }

    internal DriftOrigin Origin { get; }

    /// <summary>Every value, in the order the enum declares them (the choices of the property row).</summary>
    internal static RunContext[] GetOptions()
    {
        return Enum.GetValues(typeof(DriftOrigin)).Cast<DriftOrigin>().Select(v => new RunContext(v)).ToArray();
    }

    internal static RunContext[] GetChoices()
    {
        return GetOptions();
    }

    public bool Equals(RunContext other)
    {
        return other != null && EqualityComparer<DriftOrigin>.Default.Equals(Origin, other.Origin);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RunContext);
    }

    public override int GetHashCode()
    {
        return Origin.GetHashCode();
    }

    public override string ToString()
    {
        return Origin.ToString();
    }
}
