using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The scale kind of a calc column (CalcColumn.DefaultScale: percent), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ScaleValue : IEquatable<ScaleValue>
{
    internal ScaleValue(ValueKind2 value)
    {
        Kind = value;
    }

    internal ValueKind2 Kind { get; }

    /// <summary>The choices of the scale editor: one value per kind.</summary>
    internal static ScaleValue[] GetOptions()
    {
        return Enum.GetValues(typeof(ValueKind2)).Cast<ValueKind2>().Select(v => new ScaleValue(v)).ToArray();
    }

    public bool Equals(ScaleValue other)
    {
        return other != null && EqualityComparer<ValueKind2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ScaleValue);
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
