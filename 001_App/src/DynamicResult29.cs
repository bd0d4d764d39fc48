using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A title mode (primary, secondary...), as the value of a secondary model's mode key (compared by its mode).</summary>
[Serializable]
internal sealed class DynamicResult29 : IEquatable<DynamicResult29>
{
    internal DynamicResult29(TitleMode value)
    {
        Value = value;
    }

    internal TitleMode Value { get; }

    internal static DynamicResult29[] GetAll()
    {
        return Enum.GetValues(typeof(TitleMode)).Cast<TitleMode>().Select(v => new DynamicResult29(v)).ToArray();
    }

    public bool Equals(DynamicResult29 other)
    {
        return other != null && EqualityComparer<TitleMode>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult29);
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
