using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The direction a tendon segment's body runs in (CursorKeys.PrimaryCalcer), as the value of a key (compared by its direction).</summary>
[Serializable]
internal sealed class BodyRegistry : IEquatable<BodyRegistry>
{
    internal BodyRegistry(FlowDirection2 value)
    {
        Direction = value;
    }

    internal FlowDirection2 Direction { get; }

    internal string GetLabel() => Direction.ToString();

    internal static BodyRegistry[] GetAll()
    {
        return Enum.GetValues(typeof(FlowDirection2)).Cast<FlowDirection2>().Select(v => new BodyRegistry(v)).ToArray();
    }

    internal static BodyRegistry[] GetDefaults() => GetAll();

    internal static BodyRegistry[] GetItems() => GetAll();

    public bool Equals(BodyRegistry other)
    {
        return other != null && EqualityComparer<FlowDirection2>.Default.Equals(Direction, other.Direction);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BodyRegistry);
    }

    public override int GetHashCode()
    {
        return Direction.GetHashCode();
    }

    public override string ToString()
    {
        return Direction.ToString();
    }
}
