using System;
using System.Collections.Generic;

/// <summary>
/// The roof class of a wind area load (Flat, Moderate or Steep, a LoadDirection), as the value of an AreaLoadRecord key; compared by its Direction.
/// </summary>
[Serializable]
internal sealed class ElementCoordinates : IEquatable<ElementCoordinates>
{
    internal ElementCoordinates(LoadDirection value)
    {
        Direction = value;
    }

    internal LoadDirection Direction { get; }

    public bool Equals(ElementCoordinates other)
    {
        return other != null && EqualityComparer<LoadDirection>.Default.Equals(Direction, other.Direction);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ElementCoordinates);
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
