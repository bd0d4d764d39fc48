using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The end condition of a ramp or blended edge, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class EndConditionType : IEquatable<EndConditionType>
{
    internal EndConditionType(EndConditionKind value)
    {
        Kind = value;
    }

    internal EndConditionKind Kind { get; }

    internal static EndConditionType[] GetAll()
    {
        return Enum.GetValues(typeof(EndConditionKind)).Cast<EndConditionKind>().Select(v => new EndConditionType(v)).ToArray();
    }

    public bool Equals(EndConditionType other)
    {
        return other != null && EqualityComparer<EndConditionKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as EndConditionType);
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
