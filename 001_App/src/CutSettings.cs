using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Which ends of a grid line carry its label, as a value of a key (compared by its side).</summary>
[Serializable]
internal sealed class CutSettings : IEquatable<CutSettings>
{
    internal CutSettings(AggregateMode side)
    {
        Side = side;
    }

    internal AggregateMode Side { get; }

    internal AggregateMode Mode => Side;

    internal static IEnumerable<CutSettings> GetOptions()
    {
        return new[] { AggregateMode.None, AggregateMode.Start, AggregateMode.End, AggregateMode.Both }.Select(v => new CutSettings(v)).ToArray();
    }

    public bool Equals(CutSettings other)
    {
        return other != null && Side == other.Side;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CutSettings);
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
