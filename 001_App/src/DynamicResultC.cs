using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A display mode, as the value of a material key (compared by its mode; the choices are every mode).</summary>
[Serializable]
internal sealed partial class DynamicResultC : IEquatable<DynamicResultC>
{
    internal DynamicResultC(DisplayMode value)
    {
        Value = value;
    }

    internal DisplayMode Value { get; }

    internal static DynamicResultC[] GetAll()
    {
        return Enum.GetValues(typeof(DisplayMode)).Cast<DisplayMode>().Select(v => new DynamicResultC(v)).ToArray();
    }

    internal static DynamicResultC[] GetItemSource()
    {
        return GetAll();
    }

    /// <summary>The value itself (it refers to nothing else).</summary>
    internal DynamicResultC Resolve()
    {
        return this;
    }

    internal DisplayMode GetResult()
    {
        return Value;
    }

    public bool Equals(DynamicResultC other)
    {
        return other != null && EqualityComparer<DisplayMode>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResultC);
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
