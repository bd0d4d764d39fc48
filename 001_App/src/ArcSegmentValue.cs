using System;

/// <summary>The length unit a drawing's arcs and sections are given in, as a value of a setting (compared by its unit).</summary>
[Serializable]
internal sealed class ArcSegmentValue : IEquatable<ArcSegmentValue>
{
    internal ArcSegmentValue(LengthUnit unit)
    {
        Unit = unit;
    }

    internal LengthUnit Unit { get; }

    public bool Equals(ArcSegmentValue other)
    {
        return other != null && Unit == other.Unit;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ArcSegmentValue);
    }

    public override int GetHashCode()
    {
        return Unit.GetHashCode();
    }

    public override string ToString()
    {
        return Unit.ToString();
    }
}
