using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The design case of a section (a DesignOption), as the value of its drift key (compared by the case; the choices are every case).</summary>
[Serializable]
internal sealed class DriftSummary : IEquatable<DriftSummary>
{
    internal DriftSummary(DesignOption value)
    {
        Option = value;
    }

    internal DesignOption Option { get; }

    internal static DriftSummary[] GetAll()
    {
        return Enum.GetValues(typeof(DesignOption)).Cast<DesignOption>().Select(v => new DriftSummary(v)).ToArray();
    }

    public bool Equals(DriftSummary other)
    {
        return other != null && EqualityComparer<DesignOption>.Default.Equals(Option, other.Option);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DriftSummary);
    }

    public override int GetHashCode()
    {
        return Option.GetHashCode();
    }

    public override string ToString()
    {
        return Option.ToString();
    }
}
