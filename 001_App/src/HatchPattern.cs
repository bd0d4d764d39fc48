using System;
using System.Collections.Generic;

/// <summary>
/// How a foundation's hatch band lies against its node line (FoundationElement.Pattern, read by
/// HatchFill): centred on it, above it (bottom-aligned) or below it (top-aligned); compared by its
/// alignment.
/// </summary>
[Serializable]
internal sealed class HatchPattern : IEquatable<HatchPattern>
{
    internal HatchPattern(AlignmentMode alignment)
    {
        Alignment = alignment;
    }

    internal AlignmentMode Alignment { get; }

    public bool Equals(HatchPattern other)
    {
        return other != null && EqualityComparer<AlignmentMode>.Default.Equals(Alignment, other.Alignment);
    }

    public override bool Equals(object obj) => Equals(obj as HatchPattern);

    public override int GetHashCode() => Alignment.GetHashCode();

    public override string ToString() => Alignment.ToString();
}
