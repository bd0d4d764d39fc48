using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An axis or axis combination, as the value of a key (compared by its axis).</summary>
[Serializable]
internal sealed class AxisWrapper : IEquatable<AxisWrapper>
{
    internal AxisWrapper(AxisKind2 value)
    {
        Axis = value;
    }

    internal AxisKind2 Axis { get; }

    internal AxisKind2 Value => Axis;

    internal static AxisWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(AxisKind2)).Cast<AxisKind2>().Select(v => new AxisWrapper(v)).ToArray();
    }

    internal static AxisWrapper[] GetValues()
    {
        return GetOptions();
    }

    public bool Equals(AxisWrapper other)
    {
        return other != null && EqualityComparer<AxisKind2>.Default.Equals(Axis, other.Axis);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AxisWrapper);
    }

    public override int GetHashCode()
    {
        return Axis.GetHashCode();
    }

    public override string ToString()
    {
        return Axis.ToString();
    }
}
