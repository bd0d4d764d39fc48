using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// How items are counted in a table, as a value of a key: where the numbering starts (Mode) and
/// whether one count or a total is shown (Kind). Compared by both.
/// </summary>
[Serializable]
internal sealed class CountRecord : IEquatable<CountRecord>
{
    internal CountRecord(IndexOrigin mode) : this(mode, default(CountKind))
    {
    }

    internal CountRecord(IndexOrigin mode, CountKind kind)
    {
        Mode = mode;
        Kind = kind;
    }

    internal IndexOrigin Mode { get; }

    internal CountKind Kind { get; }

    /// <summary>One value per numbering origin (the choices a table offers).</summary>
    internal static IEnumerable<CountRecord> GetValues()
    {
        return Enum.GetValues(typeof(IndexOrigin)).Cast<IndexOrigin>().Select(v => new CountRecord(v)).ToArray();
    }

    internal static IEnumerable<CountRecord> GetOptions() => GetValues();

    internal static IEnumerable<CountRecord> GetAll() => GetValues();

    public bool Equals(CountRecord other)
    {
        return other != null && Mode == other.Mode && Kind == other.Kind;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CountRecord);
    }

    public override int GetHashCode()
    {
        return ((int)Mode * 397) ^ (int)Kind;
    }

    public override string ToString()
    {
        return Mode.ToString();
    }
}
