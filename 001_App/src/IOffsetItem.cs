using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A level of offset, as the value of a key (compared by its level). DefaultItem lists the levels
/// a row offers; GetAll the same list for lookups.
/// </summary>
[Serializable]
internal sealed class IOffsetItem : IEquatable<IOffsetItem>
{
    internal IOffsetItem(Level level)
    {
        Level = level;
    }

    internal Level Level { get; }

    internal static IOffsetItem[] DefaultItem()
    {
        return Enum.GetValues(typeof(Level)).Cast<Level>().Select(v => new IOffsetItem(v)).ToArray();
    }

    internal static IOffsetItem[] GetAll()
    {
        return DefaultItem();
    }

    /// <summary>
    /// The name of the level, which the table readers compare with the level named in a row.
    /// </summary>
    internal string GetLevelKey()
    {
        return Level.ToString();
    }

    internal string GetLabel()
    {
        return Level.ToString();
    }

    public bool Equals(IOffsetItem other)
    {
        return other != null && EqualityComparer<Level>.Default.Equals(Level, other.Level);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as IOffsetItem);
    }

    public override int GetHashCode()
    {
        return Level.GetHashCode();
    }

    public override string ToString()
    {
        return Level.ToString();
    }
}
