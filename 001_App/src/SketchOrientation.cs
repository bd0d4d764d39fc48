using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The kind of a design strip (column strip, middle strip ...), as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class SketchOrientation : IEquatable<SketchOrientation>
{
    internal SketchOrientation(StripKind strip)
    {
        Strip = strip;
    }

    internal StripKind Strip { get; }

    internal StripKind StripKind => Strip;

    internal StripKind Value => Strip;

    /// <summary>One value per strip kind, for a choice list.</summary>
    internal static IEnumerable<SketchOrientation> AddAll()
    {
        return Enum.GetValues(typeof(StripKind)).Cast<StripKind>().Select(v => new SketchOrientation(v)).ToArray();
    }

    public bool Equals(SketchOrientation other)
    {
        return other != null && Strip == other.Strip;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SketchOrientation);
    }

    public override int GetHashCode()
    {
        return Strip.GetHashCode();
    }

    public override string ToString()
    {
        return Strip.ToString();
    }
}
