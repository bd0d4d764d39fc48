using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A position on a box (corner, side or centre), as the value of a key (compared by it).</summary>
[Serializable]
internal sealed class PositionWrapper : IEquatable<PositionWrapper>
{
    internal PositionWrapper(PositionKind value)
    {
        StatusCode = value;
    }

    internal PositionKind StatusCode { get; }

    internal PositionKind Value => StatusCode;

    internal static PositionWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(PositionKind)).Cast<PositionKind>().Select(v => new PositionWrapper(v)).ToArray();
    }

    internal static PositionWrapper[] GetValues()
    {
        return GetOptions();
    }

    public bool Equals(PositionWrapper other)
    {
        return other != null && EqualityComparer<PositionKind>.Default.Equals(StatusCode, other.StatusCode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PositionWrapper);
    }

    public override int GetHashCode()
    {
        return StatusCode.GetHashCode();
    }

    public override string ToString()
    {
        return StatusCode.ToString();
    }
}
