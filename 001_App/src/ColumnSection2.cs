using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The shape of a column section (rectangular, circular ...), as a value of a key (compared by its shape).</summary>
[Serializable]
internal sealed class ColumnSection2 : IEquatable<ColumnSection2>
{
    internal ColumnSection2(ColumnShape value)
    {
        Shape = value;
    }

    internal ColumnShape Shape { get; }

    internal ColumnShape StatusCode => Shape;

    internal static ColumnSection2[] GetValues()
    {
        return Enum.GetValues(typeof(ColumnShape)).Cast<ColumnShape>().Select(v => new ColumnSection2(v)).ToArray();
    }

    internal static ColumnSection2[] GetAll()
    {
        return Enum.GetValues(typeof(ColumnShape)).Cast<ColumnShape>().Select(v => new ColumnSection2(v)).ToArray();
    }

    internal ColumnShape GetShape()
    {
        return Shape;
    }

    public bool Equals(ColumnSection2 other)
    {
        return other != null && EqualityComparer<ColumnShape>.Default.Equals(Shape, other.Shape);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ColumnSection2);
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
