using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A sort direction, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class SortOrder : IEquatable<SortOrder>
{
    internal SortOrder(SortDirection value)
    {
        Kind = value;
    }

    internal SortDirection Kind { get; }

    internal static SortOrder[] GetAll()
    {
        return Enum.GetValues(typeof(SortDirection)).Cast<SortDirection>().Select(v => new SortOrder(v)).ToArray();
    }

    public bool Equals(SortOrder other)
    {
        return other != null && EqualityComparer<SortDirection>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SortOrder);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
