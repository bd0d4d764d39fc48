using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The type of a value a calculation works with, as a value of a key (compared by its code).</summary>
[Serializable]
internal sealed class CalcerTypeCode : IEquatable<CalcerTypeCode>
{
    internal CalcerTypeCode(CalcerTypeCodeValue value)
    {
        Value = value;
    }

    internal CalcerTypeCodeValue Value { get; }

    internal static IEnumerable<CalcerTypeCode> GetValues()
    {
        return Enum.GetValues(typeof(CalcerTypeCodeValue)).Cast<CalcerTypeCodeValue>().Select(v => new CalcerTypeCode(v)).ToArray();
    }

    public bool Equals(CalcerTypeCode other)
    {
        return other != null && EqualityComparer<CalcerTypeCodeValue>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcerTypeCode);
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
