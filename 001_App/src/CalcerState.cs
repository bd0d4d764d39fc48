using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The state of a calculated attribute (manual, standard ...), as a value of a key (compared by its code).</summary>
[Serializable]
internal sealed class CalcerState : IEquatable<CalcerState>
{
    internal CalcerState() : this(default(AttributeCode))
    {
    }

    internal CalcerState(AttributeCode value)
    {
        Code = value;
    }

    internal AttributeCode Code { get; }

    internal AttributeCode Attribute => Code;

    internal static IEnumerable<CalcerState> GetValues()
    {
        return Enum.GetValues(typeof(AttributeCode)).Cast<AttributeCode>().Select(v => new CalcerState(v)).ToArray();
    }

    /// <summary>The states a period kind offers: no modifier, or the two ways to modify the period.</summary>
    internal static IEnumerable<CalcerState> GetPeriodStates()
    {
        return new[] { new CalcerState(AttributeCode.NoModifier), new CalcerState(AttributeCode.ModifyDK1), new CalcerState(AttributeCode.ModifyK2) };
    }

    /// <summary>The states a kind with a hand-entered modifier offers: none, or manual.</summary>
    internal static IEnumerable<CalcerState> GetManualStates()
    {
        return new[] { new CalcerState(AttributeCode.NoModifier), new CalcerState(AttributeCode.Manual) };
    }

    /// <summary>The states a kind without modifier offers: none to choose.</summary>
    internal static IEnumerable<CalcerState> GetEmptyStates()
    {
        return Array.Empty<CalcerState>();
    }

    public bool Equals(CalcerState other)
    {
        return other != null && EqualityComparer<AttributeCode>.Default.Equals(Code, other.Code);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcerState);
    }

    public override int GetHashCode()
    {
        return Code.GetHashCode();
    }

    public override string ToString()
    {
        return Code.ToString();
    }
}
