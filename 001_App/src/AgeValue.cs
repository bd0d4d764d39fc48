using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The band of the structure (an AgeBand), as the value of the seismic grid's key (compared by the band; the choices are every band).</summary>
[Serializable]
internal sealed class AgeValue : IEquatable<AgeValue>
{
    internal AgeValue(AgeBand value)
    {
        Band = value;
    }

    internal AgeBand Band { get; }

    internal static AgeValue[] GetAll()
    {
        return Enum.GetValues(typeof(AgeBand)).Cast<AgeBand>().Select(v => new AgeValue(v)).ToArray();
    }

    internal static AgeValue[] IMImplementationPos()
    {
        return GetAll();
    }

    public bool Equals(AgeValue other)
    {
        return other != null && EqualityComparer<AgeBand>.Default.Equals(Band, other.Band);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AgeValue);
    }

    public override int GetHashCode()
    {
        return Band.GetHashCode();
    }

    public override string ToString()
    {
        return Band.ToString();
    }
}
