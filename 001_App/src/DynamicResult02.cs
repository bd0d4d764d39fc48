using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A value kind, as the value of a descriptor key (compared by its kind; the choices are every kind).</summary>
[Serializable]
internal sealed class DynamicResult02 : IEquatable<DynamicResult02>
{
    internal DynamicResult02(ValueKind3 value)
    {
        Value = value;
    }

    internal ValueKind3 Value { get; }

    internal static DynamicResult02[] GetAll()
    {
        return Enum.GetValues(typeof(ValueKind3)).Cast<ValueKind3>().Select(v => new DynamicResult02(v)).ToArray();
    }

    internal static DynamicResult02[] CreateDefault()
    {
        return GetAll();
    }

    public bool Equals(DynamicResult02 other)
    {
        return other != null && EqualityComparer<ValueKind3>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult02);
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
