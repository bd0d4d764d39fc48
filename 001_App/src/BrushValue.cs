using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How an area is filled, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class BrushValue : IEquatable<BrushValue>
{
    internal BrushValue(BrushMode value)
    {
        Kind = value;
    }

    internal BrushMode Kind { get; }

    internal static BrushValue[] GetOptions()
    {
        return Enum.GetValues(typeof(BrushMode)).Cast<BrushMode>().Select(v => new BrushValue(v)).ToArray();
    }

    public bool Equals(BrushValue other)
    {
        return other != null && EqualityComparer<BrushMode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BrushValue);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
