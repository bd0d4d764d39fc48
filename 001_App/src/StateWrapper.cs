using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An on/off state, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class StateWrapper : IEquatable<StateWrapper>
{
    internal StateWrapper(ToggleState2 value)
    {
        Kind = value;
    }

    internal ToggleState2 Kind { get; }

    internal static StateWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(ToggleState2)).Cast<ToggleState2>().Select(v => new StateWrapper(v)).ToArray();
    }

    public bool Equals(StateWrapper other)
    {
        return other != null && EqualityComparer<ToggleState2>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StateWrapper);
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
