using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The set of checks a design runs (an AnalysisMode, as DesignResultSet), as the value of a design parameter key (compared by the kind; the choices are every kind).</summary>
[Serializable]
internal sealed partial class CheckSet : IEquatable<CheckSet>
{
    internal CheckSet(AnalysisMode value)
    {
        Mode = value;
    }

    internal AnalysisMode Mode { get; }

    internal static CheckSet[] GetAll()
    {
        return Enum.GetValues(typeof(AnalysisMode)).Cast<AnalysisMode>().Select(v => new CheckSet(v)).ToArray();
    }

    internal static CheckSet[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(CheckSet other)
    {
        return other != null && EqualityComparer<AnalysisMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CheckSet);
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
