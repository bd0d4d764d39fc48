using System;
using System.Collections.Generic;

/// <summary>
/// The side of the building a wind area load acts on (a SideFlag), as the value of an AreaLoadRecord key; compared by its Side.
/// </summary>
[Serializable]
internal sealed class ElementSupport : IEquatable<ElementSupport>
{
    internal ElementSupport(SideFlag value)
    {
        Side = value;
    }

    internal SideFlag Side { get; }

    public bool Equals(ElementSupport other)
    {
        return other != null && EqualityComparer<SideFlag>.Default.Equals(Side, other.Side);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ElementSupport);
    }

    public override int GetHashCode()
    {
        return Side.GetHashCode();
    }

    public override string ToString()
    {
        return Side.ToString();
    }
}
