using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How the design code writes its results (a LiteralKindE), as the value of the result key (compared by its kind; the choices are every kind).</summary>
[Serializable]
internal sealed class ResultWriter : IEquatable<ResultWriter>
{
    internal ResultWriter(LiteralKindE value)
    {
        Value = value;
    }

    internal LiteralKindE Value { get; }

    internal static ResultWriter[] GetAll()
    {
        return Enum.GetValues(typeof(LiteralKindE)).Cast<LiteralKindE>().Select(v => new ResultWriter(v)).ToArray();
    }

    internal static ResultWriter[] GetValues()
    {
        return GetAll();
    }

    public bool Equals(ResultWriter other)
    {
        return other != null && EqualityComparer<LiteralKindE>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ResultWriter);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
