using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The unit system values are given in, as a value of a key (compared by the system).</summary>
[Serializable]
internal sealed class CalcerUnitSystem : IEquatable<CalcerUnitSystem>
{
    internal CalcerUnitSystem(CalcerUnitSystemValue value)
    {
        Value = value;
    }

    internal CalcerUnitSystemValue Value { get; }

    internal static IEnumerable<CalcerUnitSystem> GetValues()
    {
        return Enum.GetValues(typeof(CalcerUnitSystemValue)).Cast<CalcerUnitSystemValue>().Select(v => new CalcerUnitSystem(v)).ToArray();
    }

    public bool Equals(CalcerUnitSystem other)
    {
        return other != null && EqualityComparer<CalcerUnitSystemValue>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcerUnitSystem);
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
