using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind of analysis whose results a design reads, as the value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class DesignResultSet : IEquatable<DesignResultSet>
{
    internal DesignResultSet(AnalysisMode value)
    {
        Mode = value;
    }

    internal AnalysisMode Mode { get; }

    internal static DesignResultSet[] GetAll()
    {
        return Enum.GetValues(typeof(AnalysisMode)).Cast<AnalysisMode>().Select(v => new DesignResultSet(v)).ToArray();
    }

    internal static DesignResultSet[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(DesignResultSet other)
    {
        return other != null && EqualityComparer<AnalysisMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DesignResultSet);
    }

    public override int GetHashCode()
    {
        return Mode.GetHashCode();
    }

    public override string ToString()
    {
        return Mode.ToString();
    }
}
