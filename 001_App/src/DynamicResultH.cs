using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A result kind (envelope...), as the value of a mode key (compared by its kind; the choices are every kind).</summary>
[Serializable]
internal sealed class DynamicResultH : IEquatable<DynamicResultH>
{
    internal DynamicResultH(DynamicResultKind value)
    {
        Value = value;
    }

    internal DynamicResultKind Value { get; }

    internal static DynamicResultH[] GetAll()
    {
        return Enum.GetValues(typeof(DynamicResultKind)).Cast<DynamicResultKind>().Select(v => new DynamicResultH(v)).ToArray();
    }

    public bool Equals(DynamicResultH other)
    {
        return other != null && EqualityComparer<DynamicResultKind>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResultH);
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
