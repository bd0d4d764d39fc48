using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A range kind, as the value of a range or limit key (compared by its kind; the choices are every kind).</summary>
[Serializable]
internal sealed class DynamicResult07 : IEquatable<DynamicResult07>
{
    internal DynamicResult07(RangeKind2 value)
    {
        Value = value;
    }

    internal RangeKind2 Value { get; }

    internal static DynamicResult07[] GetAll()
    {
        return Enum.GetValues(typeof(RangeKind2)).Cast<RangeKind2>().Select(v => new DynamicResult07(v)).ToArray();
    }

    internal static DynamicResult07[] GetValues()
    {
        return GetAll();
    }

    public bool Equals(DynamicResult07 other)
    {
        return other != null && EqualityComparer<RangeKind2>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult07);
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
