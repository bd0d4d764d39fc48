using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A flag of a calculation node, as a value of a key (compared by the flag).</summary>
[Serializable]
internal sealed class CalcerRecord : IEquatable<CalcerRecord>
{
    internal CalcerRecord(NodeFlag value)
    {
        Flag = value;
    }

    internal NodeFlag Flag { get; }

    internal static IEnumerable<CalcerRecord> GetValues()
    {
        return Enum.GetValues(typeof(NodeFlag)).Cast<NodeFlag>().Select(v => new CalcerRecord(v)).ToArray();
    }

    public bool Equals(CalcerRecord other)
    {
        return other != null && EqualityComparer<NodeFlag>.Default.Equals(Flag, other.Flag);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcerRecord);
    }

    public override int GetHashCode()
    {
        return Flag.GetHashCode();
    }

    public override string ToString()
    {
        return Flag.ToString();
    }
}
