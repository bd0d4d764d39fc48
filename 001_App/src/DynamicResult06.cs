using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A mode, as the value of a mode key (compared by its mode; the choices are every mode).</summary>
[Serializable]
internal sealed class DynamicResult06 : IEquatable<DynamicResult06>
{
    internal DynamicResult06(ModeKind value)
    {
        Value = value;
    }

    internal ModeKind Value { get; }

    internal static DynamicResult06[] GetAll()
    {
        return Enum.GetValues(typeof(ModeKind)).Cast<ModeKind>().Select(v => new DynamicResult06(v)).ToArray();
    }

    internal static DynamicResult06[] GetValues()
    {
        return GetAll();
    }

    public bool Equals(DynamicResult06 other)
    {
        return other != null && EqualityComparer<ModeKind>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult06);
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
