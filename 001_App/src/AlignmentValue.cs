using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An alignment, as the value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class AlignmentValue : IEquatable<AlignmentValue>
{
    internal AlignmentValue(AlignmentMode value)
    {
        Mode = value;
    }

    internal AlignmentMode Mode { get; }

    internal static AlignmentValue[] GetAll()
    {
        return Enum.GetValues(typeof(AlignmentMode)).Cast<AlignmentMode>().Select(v => new AlignmentValue(v)).ToArray();
    }

    internal static AlignmentValue[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(AlignmentValue other)
    {
        return other != null && EqualityComparer<AlignmentMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AlignmentValue);
    }

    public override int GetHashCode()
    {
        return Mode.GetHashCode();
    }

    public override string ToString()
    {
        return Mode.ToString();
    }
}
