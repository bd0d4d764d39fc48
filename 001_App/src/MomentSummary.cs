using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A section shape, as the value of a section's moment key (compared by the shape; the choices are every shape).</summary>
[Serializable]
internal sealed class MomentSummary : IEquatable<MomentSummary>
{
    internal MomentSummary(SectionShape value)
    {
        Shape = value;
    }

    internal SectionShape Shape { get; }

    internal static MomentSummary[] GetAll()
    {
        return Enum.GetValues(typeof(SectionShape)).Cast<SectionShape>().Select(v => new MomentSummary(v)).ToArray();
    }

    public bool Equals(MomentSummary other)
    {
        return other != null && EqualityComparer<SectionShape>.Default.Equals(Shape, other.Shape);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as MomentSummary);
    }

    public override int GetHashCode()
    {
        return Shape.GetHashCode();
    }

    public override string ToString()
    {
        return Shape.ToString();
    }
}
