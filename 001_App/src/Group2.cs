using System;
using System.Collections.Generic;

/// <summary>The construction phase of a bound child (BoundChildNode.GroupKey), as the value of a key (compared by its phase).</summary>
[Serializable]
internal sealed class Group2 : IEquatable<Group2>
{
    internal Group2(Phase value)
    {
        Phase = value;
    }

    internal Phase Phase { get; }

    internal string GetLabel() => Phase.ToString();

    public bool Equals(Group2 other)
    {
        return other != null && EqualityComparer<Phase>.Default.Equals(Phase, other.Phase);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Group2);
    }

    public override int GetHashCode()
    {
        return Phase.GetHashCode();
    }

    public override string ToString()
    {
        return Phase.ToString();
    }
}
