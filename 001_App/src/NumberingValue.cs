using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How a chapter numbers the chapters in it (none, numbers, letters, custom text), as the value of its numbering key (compared by the type; the choices are every type).</summary>
[Serializable]
internal sealed class NumberingValue : IEquatable<NumberingValue>
{
    internal NumberingValue(NumberingType_Enum value)
    {
        Value = value;
    }

    internal NumberingType_Enum Value { get; }

    internal static NumberingValue[] GetAll()
    {
        return Enum.GetValues(typeof(NumberingType_Enum)).Cast<NumberingType_Enum>().Select(v => new NumberingValue(v)).ToArray();
    }

    internal static NumberingValue[] GetAllValues()
    {
        return GetAll();
    }

    public bool Equals(NumberingValue other)
    {
        return other != null && EqualityComparer<NumberingType_Enum>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as NumberingValue);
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
