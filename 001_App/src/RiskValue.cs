using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The shaking level (a SeismicFLevel), as the value of the seismic grid's key (compared by the level; the choices are every level).</summary>
[Serializable]
internal sealed class RiskValue : IEquatable<RiskValue>
{
    internal RiskValue(SeismicFLevel value)
    {
        ANM_ImpS = value;
    }

    internal SeismicFLevel ANM_ImpS { get; }

    internal static RiskValue[] GetAll()
    {
        return Enum.GetValues(typeof(SeismicFLevel)).Cast<SeismicFLevel>().Select(v => new RiskValue(v)).ToArray();
    }

    internal static RiskValue[] IOImplementationPos()
    {
        return GetAll();
    }

    public bool Equals(RiskValue other)
    {
        return other != null && EqualityComparer<SeismicFLevel>.Default.Equals(ANM_ImpS, other.ANM_ImpS);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RiskValue);
    }

    public override int GetHashCode()
    {
        return ANM_ImpS.GetHashCode();
    }

    public override string ToString()
    {
        return ANM_ImpS.ToString();
    }
}
