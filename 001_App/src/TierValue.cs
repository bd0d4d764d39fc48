using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The seismic risk level of the site (a RateBand), as the value of the seismic grid's key (compared by the level; the choices are every level).</summary>
[Serializable]
internal sealed class TierValue : IEquatable<TierValue>
{
    internal TierValue(RateBand value)
    {
        ANM_SeismicRiskLevel = value;
    }

    internal RateBand ANM_SeismicRiskLevel { get; }

    internal static TierValue[] GetAll()
    {
        return Enum.GetValues(typeof(RateBand)).Cast<RateBand>().Select(v => new TierValue(v)).ToArray();
    }

    internal static TierValue[] CalcerImplementationPos()
    {
        return GetAll();
    }

    public bool Equals(TierValue other)
    {
        return other != null && EqualityComparer<RateBand>.Default.Equals(ANM_SeismicRiskLevel, other.ANM_SeismicRiskLevel);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TierValue);
    }

    public override int GetHashCode()
    {
        return ANM_SeismicRiskLevel.GetHashCode();
    }

    public override string ToString()
    {
        return ANM_SeismicRiskLevel.ToString();
    }
}
