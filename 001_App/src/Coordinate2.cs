using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Where a measure set takes its period from (start, end, free, custom ...), as a value of a key (compared by its anchor).</summary>
[Serializable]
internal sealed class Coordinate2 : IEquatable<Coordinate2>
{
    internal Coordinate2(AnchorPosition anchor)
    {
        Anchor = anchor;
    }

    internal AnchorPosition Anchor { get; }

    internal AnchorPosition Position => Anchor;

    internal static IEnumerable<Coordinate2> GetOptions()
    {
        return Enum.GetValues(typeof(AnchorPosition)).Cast<AnchorPosition>().Select(v => new Coordinate2(v)).ToArray();
    }

    public bool Equals(Coordinate2 other)
    {
        return other != null && Anchor == other.Anchor;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Coordinate2);
    }

    public override int GetHashCode()
    {
        return Anchor.GetHashCode();
    }

    public override string ToString()
    {
        return Anchor.ToString();
    }
}
