using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The state an edit command or comparison case works on (StateKind2) as the value of a key, compared by its kind.</summary>
[Serializable]
internal sealed class StateCalcer : IEquatable<StateCalcer>
{
    internal StateCalcer(StateKind2 value)
    {
        Kind = value;
    }

    internal StateKind2 Kind { get; }

    /// <summary>Every value, in the order the enum declares them (the choices of the property row).</summary>
    internal static StateCalcer[] GetOptions()
    {
        return Enum.GetValues(typeof(StateKind2)).Cast<StateKind2>().Select(v => new StateCalcer(v)).ToArray();
    }

    public bool Equals(StateCalcer other)
    {
        return other != null && EqualityComparer<StateKind2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StateCalcer);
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
